using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TELRIVIA.MLV5.Common.Component;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8: the variables of Layouts/Variables.mllayx (a QR code bound to each), computed as their
    /// settings say and printed through Output() on a FILE port by the program's own controller,
    /// built for an MLComponent (no licence asked on FILE).
    /// </summary>
    public class PrintVariableTests
    {
        private static readonly string Layout = System.IO.File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(PrintVariableTests).Assembly.EscapedCodeBase).LocalPath), "Layouts", "Variables.mllayx"));
        private static readonly string[] Rows = { "490123456789\t1980\t2", "123456789012\t0980\t1", "000000000000\t0100\t1" };

        static PrintVariableTests()
        {
            new MLWebComponent();   // loads the process's common settings
        }

        /// <summary>
        /// The layout printed with TaxRate 10 and LayoutNameCaption "Shelf": the three Rows in
        /// one Output, then one row in a second; the QR codes' data of each label job.
        /// </summary>
        private static readonly Lazy<Tuple<List<string[]>, DateTime>> Printed = new Lazy<Tuple<List<string[]>, DateTime>>(() =>
        {
            List<string[]> oLabels;
            DateTime dtBase;
            Assert.Equal(0, Print(Layout, "10", out oLabels, out dtBase, Rows, new[] { "111111111111\t0050\t1" }));
            return Tuple.Create(oLabels, dtBase);
        });

        private static int Print(string sLayoutText, string sTaxRate, out List<string[]> oLabels, out DateTime dtBase, params string[][] aasOutputs)
        {
            string sFile = Path.GetTempFileName();
            string sLayout = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mllayx");
            try
            {
                System.IO.File.WriteAllText(sLayout, sLayoutText);
                var oController = new ComponentController(EnumComponentType.MLComponent, new MLComponentSettings(), new ComponentException());
                oController.Setting = "FILE:" + sFile + ",0";
                oController.LayoutFile = sLayout;
                oController.TaxRate = sTaxRate;
                oController.LayoutNameCaption = "Shelf";
                Assert.Equal(0, oController.OpenPort(1));
                int nResult = 0;
                foreach (string[] asRows in aasOutputs.TakeWhile(asRows => nResult == 0))
                {
                    oController.PrnData = string.Empty;
                    foreach (string sRow in asRows)
                    {
                        oController.SetPrnDataRow(sRow);
                    }
                    nResult = oController.Output();
                }
                oController.ClosePort();
                dtBase = oController.LastPrintedBaseDateTime ?? DateTime.MinValue;
                string sJobs = Encoding.GetEncoding("Shift_JIS").GetString(System.IO.File.ReadAllBytes(sFile));
                oLabels = sJobs.Split('\u0002').Skip(1).Select(sJob => Regex.Matches(sJob, "\u001bDS2,([^\u001b]*)").Cast<Match>().Select(oMatch => oMatch.Groups[1].Value).ToArray()).ToList();
                return nResult;
            }
            finally
            {
                System.IO.File.Delete(sFile);
                System.IO.File.Delete(sLayout);
            }
        }

        /// <summary>The QR code of a variable: one for each of the variables 3 to 22 but 21.</summary>
        private static string Data(int nLabel, int nVariable)
        {
            return Printed.Value.Item1[nLabel][nVariable - (nVariable > 21 ? 4 : 3)];
        }

        [Theory]
        [InlineData(3, "ABC  |ABC  |ABC  ")]                                      // Fix
        [InlineData(4, "490123456789|123456789012|000000000000")]                 // Copy of the input Code
        [InlineData(5, "  X 1980-|  X 0980-|  X 0100-")]                          // Join: a fix on the right, a copy of Price on the right, a character
        [InlineData(6, "FE|FF|00")]                                               // Sequence in base 16, round past FF
        [InlineData(7, "0098|0100|0101")]                                         // Printer sequence: counts each label
        [InlineData(8, "+3|+3|+3")]                                               // DateTime: the base date 3 days on
        [InlineData(9, "2|1|1")]                                                  // System: the record's labels
        [InlineData(10, "4 |4 |4 ")]                                              // System: the labels of the print
        [InlineData(11, "Shelf|Shelf|Shelf")]                                     // System: LayoutNameCaption
        [InlineData(12, "HIGH|LOW |LOW ")]                                        // Condition: Price >= 1000
        [InlineData(13, "3960|1960|200 ")]                                        // Calculate: [Price]*2
        [InlineData(14, "4|8|0")]                                                 // check digit (modulus 10 weight 3) of Code
        [InlineData(15, "9|3|6")]                                                 // price check digit of Price
        [InlineData(16, "2000|1000|100 ")]                                        // price round up to hundreds
        [InlineData(17, "2178|1078|110 ")]                                        // tax at the user rate (TaxRate 10)
        [InlineData(18, "2138|1058|108 ")]                                        // tax at the common settings' second rate (8)
        [InlineData(19, "  $1,980|    $980|    $100")]                            // edits: commas, price symbol, on the right
        [InlineData(20, "XAB|1AB|1AB")]                                           // cross check: the join "2AB" equals the fix "2AB"
        [InlineData(22, "\u000701490123456789     |\u000701123456789012     |\u000701000000000000     ")]   // Symbol: the AI 01 and Code
        public void Output_PrintsEachKindOfVariable_AsItsSettingsSay(int nVariable, string sValues)
        {
            string sDate = Printed.Value.Item2.AddDays(3).ToString("yyyyMMdd");
            Assert.Equal(sValues.Replace("+3", sDate).Split('|'), Enumerable.Range(0, 3).Select(nLabel => Data(nLabel, nVariable)));
        }

        [Fact]
        public void Output_Again_GoesOnFromTheKeptCountOfASequence_AndStartsOneThatKeepsNone()
        {
            Assert.Equal("01", Data(3, 6));
            Assert.Equal("0098", Data(3, 7));
        }

        [Theory]
        [InlineData("<InitialValue>FE<", "<InitialValue>FG<", "1980", "10", 800)]                 // a sequence value that is not base 16
        [InlineData("<OriginalVariableNumber><Number>1<", "<OriginalVariableNumber><Number>99<", "1980", "10", 320)]   // a copy of no variable
        [InlineData("<ErrorSettings />", "<ErrorSettings><IsNumericalExpression>true</IsNumericalExpression></ErrorSettings>", "12x", "10", 406)]   // a calculation of no number
        [InlineData("<ErrorSettings />", "<ErrorSettings />", "1980", "", 413)]                    // no user tax rate
        public void Output_GivesTheCodeOfAVariableItCannotCompute(string sFind, string sReplace, string sPrice, string sTaxRate, int nExpected)
        {
            List<string[]> oLabels;
            DateTime dtBase;
            Assert.Equal(nExpected, Print(Layout.Replace(sFind, sReplace), sTaxRate, out oLabels, out dtBase, new[] { "490123456789\t" + sPrice + "\t1" }));
            Assert.Empty(oLabels);
        }
    }
}
