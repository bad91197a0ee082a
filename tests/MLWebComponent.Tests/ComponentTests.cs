/*
 * Tests what a freshly created MLWebComponent does on its own: its version text, the safety
 * options of three COM classes, the settings file, licence refusals, print data rows and the
 * property setters' checks. The class belongs to the SettingsFile collection, which has parallel
 * runs turned off. One test writes MLWebComponentSettings.xml into the component's folder, and a
 * component created during that time reads it. The test deletes the file again in finally, so
 * later tests see default settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLWebComponent;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    // xunit runs this collection alone, after every other one: nothing else reads the settings file it writes.
    [CollectionDefinition("SettingsFile", DisableParallelization = true)]
    public class SettingsFileCollection { }

    /// <summary>
    /// J1, J3, J6 (rows) and J7: the component's own state, from new MLWebComponent().
    /// </summary>
    [Collection("SettingsFile")]
    public class ComponentTests
    {
        /// <summary>
        /// The folder the component assembly was loaded from. EscapedCodeBase is a file URI, so it
        /// goes through Uri.LocalPath to become a path; the settings file has to sit beside the
        /// component's dll.
        /// </summary>
        private static readonly string ComponentFolder = Path.GetDirectoryName(new Uri(typeof(MLWebComponent).Assembly.EscapedCodeBase).LocalPath);

        [Fact]
        public void Version_NamesTheComponentAndItsAssemblyVersion()
        {
            var oComponent = new MLWebComponent();
            Assert.EndsWith(" Web Component, Version " + typeof(MLWebComponent).Assembly.GetName().Version, oComponent.Version);
        }

        [Fact]
        public void SafetyOptions_AreTheOnesTheHostEnabled_AndAnUnknownOneIsRefused()
        {
            // riid only has to be some interface id, because GetInterfaceSafetyOptions does not
            // look at it.
            Guid riid = new Guid("00020400-0000-0000-C000-000000000046");   // IDispatch
            // The same checks run on each of the three COM classes, so they must all keep their
            // safety options in the same way.
            foreach (IObjectSafety oSafety in new IObjectSafety[] { new MLWebComponent(), new FileAccessComponent(), new MLWebComponentException(0, "") })
            {
                int nSupported = 0, nEnabled = -1;
                // Mask 4 has a bit outside the two supported options, so the call gives E_FAIL
                // (0x80004005); mask 1 with value 1 is then accepted with S_OK (0).
                Assert.Equal(0x80004005, oSafety.SetInterfaceSafetyOptions(ref riid, 4, 4));
                Assert.Equal(0u, oSafety.SetInterfaceSafetyOptions(ref riid, 1, 1));
                Assert.Equal(0u, oSafety.GetInterfaceSafetyOptions(ref riid, ref nSupported, ref nEnabled));
                // Supported is 3 (1 | 2). Enabled is 1 because each new object starts with none
                // and only bit 1 was set. nEnabled starts at -1 so the assert proves the value was
                // written.
                Assert.Equal(3, nSupported);
                Assert.Equal(1, nEnabled);
            }
        }

        [Fact]
        public void SettingsFile_IsLogWritesEachCallIntoTheLogFolder_AndABadFileFallsBackToDefaults()
        {
            string sSettingsFile = Path.Combine(ComponentFolder, "MLWebComponentSettings.xml");
            string sLogFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sLogFolder);
            try
            {
                // A new, empty log folder per run, so the first component with IsLog on should
                // leave exactly one MLWebComponent_*.log file there.
                System.IO.File.WriteAllText(sSettingsFile, "<MLWebComponentSettings><IsLog>true</IsLog><LogFolder>" + sLogFolder + "</LogFolder></MLWebComponentSettings>");
                var oComponent = new MLWebComponent();
                // There is no licence, so OpenPort gives 1002, and the log line still records the
                // call with that result.
                Assert.Equal(1002, oComponent.OpenPort(1));
                string sLog = System.IO.File.ReadAllText(Directory.GetFiles(sLogFolder, "MLWebComponent_*.log").Single());
                // The log entry is tab-separated: the method name, then the result code, then the
                // port and status settings that were in effect.
                Assert.Contains("\tOpenPort\t1002\tLAN:127.0.0.1\tStatus3\t3", sLog);

                // The XML is cut short and "yes" is not a bool; with this file the test expects
                // OpenPort to behave as before and the folder to still hold a single file.
                System.IO.File.WriteAllText(sSettingsFile, "<MLWebComponentSettings><IsLog>yes</IsLog>");
                Assert.Equal(1002, new MLWebComponent().OpenPort(1));
                Assert.Single(Directory.GetFiles(sLogFolder));
            }
            finally
            {
                // The settings file is removed even when an assert fails, so the components
                // created by the other tests get the default settings.
                System.IO.File.Delete(sSettingsFile);
                Directory.Delete(sLogFolder, true);
            }
        }

        [Fact]
        public void Authenticate_RefusesEveryLicenceAndOpenPortThenAsksForOne()
        {
            var oComponent = new MLWebComponent();
            string sFile = Path.GetTempFileName();
            try
            {
                Assert.Equal(1010, oComponent.Authenticate("KEY", sFile + ".none"));   // NotExistLicenseFile
                System.IO.File.WriteAllText(sFile, "not a licence");
                Assert.Equal(1025, oComponent.Authenticate("KEY", sFile));            // InvalidLicenseFile
                // A well-formed licence whose signature cannot be verified gives 1026 rather than
                // 1025, which is the result for unreadable content.
                System.IO.File.WriteAllText(sFile, "<License><Application>MLWebComponent</Application><Key>KEY</Key><ExpirationDate>2099-01-01</ExpirationDate><DocumentMode>true</DocumentMode><Signature>AAAA</Signature></License>");
                Assert.Equal(1026, oComponent.Authenticate("KEY", sFile));            // ChangedTampering: not verifiable
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
            // After the failed Authenticate calls, OpenPort still answers NoLicense. Once Setting
            // names another port it gives 1 instead, so the test expects the port setting to be
            // checked before the licence.
            Assert.Equal(1002, oComponent.OpenPort(1));                                // NoLicense
            oComponent.Setting = "XYZ:1";
            Assert.Equal(1, oComponent.OpenPort(1));
        }

        [Fact]
        public void PrnDataRows_AreAddedAndReadByIndex_AndClearedByPrnDataAndLayoutFile()
        {
            var oComponent = new MLWebComponent();
            // SetPrnDataRow returns the new row's index (0, then 1) and empties PrnData.
            oComponent.PrnData = "x";
            Assert.Equal(0, oComponent.SetPrnDataRow("a\tb"));
            Assert.Equal(1, oComponent.SetPrnDataRow("c\td"));
            Assert.Equal("", oComponent.PrnData);
            Assert.Equal(2, oComponent.GetPrnDataRowCount());
            Assert.Equal("c\td", oComponent.GetPrnDataRow(1));
            // An index past the last row gives an empty string, not an exception.
            Assert.Equal("", oComponent.GetPrnDataRow(2));
            // Setting PrnData drops every added row, and so does setting LayoutFile below.
            oComponent.PrnData = "y";
            Assert.Equal(0, oComponent.GetPrnDataRowCount());
            oComponent.SetPrnDataRow("e");
            oComponent.LayoutFile = "other.mllayx";
            Assert.Equal(0, oComponent.GetPrnDataRowCount());
            Assert.Equal("", oComponent.GetPrnDataRow(0));
        }

        /// <summary>
        /// Each row gives a property name, a value it must keep and a value it must refuse. For
        /// example, Timeout keeps 60 but refuses 0 and 61, and JobName keeps eight full-width
        /// letters but refuses nine.
        /// </summary>
        [Theory]
        [InlineData("Timeout", 60, 0)]
        [InlineData("Timeout", 1, 61)]
        [InlineData("StatusID", 99, 100)]
        [InlineData("StatusID", 0, -1)]
        [InlineData("JobName", "ＡＢＣＤＥＦＧＨ", "ＡＢＣＤＥＦＧＨＩ")]
        [InlineData("Offset", "-99.9,S", "100,0")]
        [InlineData("Offset", "1.5,2", "1")]
        [InlineData("Darkness", "5,A", "5,A,B")]
        [InlineData("Darkness", "S", "5,あ")]
        [InlineData("Speed", "3", "abc")]
        [InlineData("Speed", "S", "あ")]
        [InlineData("MultiCut", -2, 10000)]
        public void OptionSetters_KeepAValidValueAndRefuseAnInvalidOne(string sName, object oValid, object oInvalid)
        {
            var oComponent = new MLWebComponent();
            PropertyInfo oProperty = typeof(MLWebComponent).GetProperty(sName);
            oProperty.SetValue(oComponent, oValid);
            // The setter runs through reflection, so its exception comes wrapped in
            // TargetInvocationException. The inner exception may be ArgumentException or any type
            // derived from it.
            var ex = Assert.Throws<TargetInvocationException>(() => oProperty.SetValue(oComponent, oInvalid));
            Assert.IsAssignableFrom<ArgumentException>(ex.InnerException);
            // A refused value must leave the earlier valid one in place. Assert.Equal compares the
            // boxed values with Equals, so the int 60 matches the int the getter returns.
            Assert.Equal(oValid, oProperty.GetValue(oComponent));
        }
    }
}
