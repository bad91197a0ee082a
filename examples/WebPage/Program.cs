/*
 * Drives the component from the command line through reflection. Main walks the steps in order,
 * and Run turns each step into a method call, a property set or a property read on the current
 * target. Convert builds parameter values from the step text, and Show formats what comes back.
 * After a FileAccess step, every later step goes to the file access component. Event handlers
 * print whenever the component raises them, so their lines can appear between step lines.
 */
using System;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLWebComponent;

namespace WebPage
{
    /// <summary>
    /// Does the web page's part: creates the component, hooks its events, then runs each step of the
    /// command line in order and prints what comes back. A step is "Name" (read a property),
    /// "Name=value" (set a property), "Name(arg,arg)" (call a method; the last argument takes the
    /// rest of the text, commas included; byte[] arguments are given in hex) or "sleep:ms".
    /// "FileAccess" creates the file access component and directs the following steps to it.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var oComponent = new MLWebComponent();
            oComponent.OutputStatus += (id, job, res) => Console.WriteLine("event OutputStatus({0},{1},{2})", id, job, res);
            oComponent.ExOutputStatus += res => Console.WriteLine("event ExOutputStatus({0})", res);
            oComponent.SendDataStatus += (res, data) => Console.WriteLine("event SendDataStatus({0},{1})", res, Show(data));
            oComponent.RecvStatus += (status, res) => Console.WriteLine("event RecvStatus({0},{1})", status, res);
            oComponent.CutStatus += res => Console.WriteLine("event CutStatus({0})", res);
            oComponent.CancelStatus += res => Console.WriteLine("event CancelStatus({0})", res);

            object oTarget = oComponent;
            // With no arguments, the run is a single read of the Version property.
            foreach (string sStep in args.Length > 0 ? args : new[] { "Version" })
            {
                // The text after the six-character prefix is the wait in milliseconds, so
                // "sleep:500" pauses for half a second.
                if (sStep.StartsWith("sleep:")) { System.Threading.Thread.Sleep(int.Parse(sStep.Substring(6))); continue; }
                if (sStep == "FileAccess") { oTarget = new FileAccessComponent(); continue; }
                // Only exceptions wrapped by reflection are caught here; any other exception, such
                // as one from a missing member or unparsable text, leaves Main.
                try { Console.WriteLine("{0} -> {1}", sStep, Show(Run(oTarget, sStep))); }
                catch (TargetInvocationException ex) { Console.WriteLine("{0} -> {1}: {2}", sStep, ex.InnerException.GetType().Name, ex.InnerException.Message); }
            }
            return 0;
        }

        private static object Run(object oTarget, string sStep)
        {
            Type oType = oTarget.GetType();
            int nParen = sStep.IndexOf('(');
            int nEqual = sStep.IndexOf('=');
            // A parenthesis before any '=' makes the step a call, so "Set(a=b)" invokes Set with
            // "a=b", while "Name=f(x)" sets Name to "f(x)".
            if (nParen > 0 && (nEqual < 0 || nParen < nEqual))
            {
                string sName = sStep.Substring(0, nParen);
                // Removes the name, the opening parenthesis and the last character, which is taken
                // to be the closing one.
                string sArgs = sStep.Substring(nParen + 1, sStep.Length - nParen - 2);
                MethodInfo oMethod = oType.GetMethod(sName);
                ParameterInfo[] aoParams = oMethod.GetParameters();
                // The split limit is the parameter count, so "Print(1,a,b)" with two parameters
                // gives "1" and "a,b".
                string[] asArgs = aoParams.Length == 1 ? new[] { sArgs } : sArgs.Split(new[] { ',' }, aoParams.Length);
                object[] aoArgs = aoParams.Select((p, i) => Convert(asArgs[i], p.ParameterType)).ToArray();
                object oResult = oMethod.Invoke(oTarget, aoArgs);
                // Reflection writes ref and out values back into aoArgs, and the string ones are
                // read from there after the call.
                var asOut = aoParams.Where(p => p.ParameterType.IsByRef && p.ParameterType.GetElementType() == typeof(string)).Select(p => Show(aoArgs[p.Position]));
                // For example, a false result with one string out value "abc" prints "False
                // (abc)".
                return asOut.Any() ? Show(oResult) + " (" + string.Join(",", asOut) + ")" : oResult;
            }
            if (nEqual > 0)
            {
                PropertyInfo oProperty = oType.GetProperty(sStep.Substring(0, nEqual));
                oProperty.SetValue(oTarget, Convert(sStep.Substring(nEqual + 1), oProperty.PropertyType));
                return oProperty.GetValue(oTarget);
            }
            return oType.GetProperty(sStep).GetValue(oTarget);
        }

        private static object Convert(string sValue, Type oType)
        {
            if (oType.IsByRef) { oType = oType.GetElementType(); }
            // Each byte takes two hex digits, so "0A1B" gives 0x0A and 0x1B; an odd last digit is
            // ignored.
            if (oType == typeof(byte[])) { return Enumerable.Range(0, sValue.Length / 2).Select(i => System.Convert.ToByte(sValue.Substring(i * 2, 2), 16)).ToArray(); }
            if (oType.IsEnum) { return Enum.Parse(oType, sValue); }
            return System.Convert.ChangeType(sValue, oType);
        }

        private static string Show(object oValue)
        {
            if (oValue is byte[]) { return BitConverter.ToString((byte[])oValue); }
            if (oValue is Array) { return "[" + string.Join(";", ((Array)oValue).Cast<object>().Select(Show)) + "]"; }
            return oValue == null ? "null" : oValue.ToString();
        }
    }
}
