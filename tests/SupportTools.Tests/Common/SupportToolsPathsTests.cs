namespace SupportTools.Tests.Common
{
    using System;
    using System.IO;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.Common;

    /// <summary>
    /// Paths and quarevia.ini of the support tools. The folders and the ini file are found through
    /// the host's PathFinder (its native PFDll.dll, from the installation beside quarevia.exe), which
    /// this machine does not have; what runs here is the macro expansion of the customer-experience
    /// paths and the refusal when no installation is found.
    /// </summary>
    [TestFixture]
    public class SupportToolsPathsTests
    {
        [Test]
        public void PathMacroOfAClientThatIsNotRunningExpandsToNothing()
        {
            CustExpMacroInterpreter interpreter = new CustExpMacroInterpreter();

            Assert.AreEqual("/logs/*.log", interpreter.EvaluateString("$(ZallabexPathFinder.log)/logs/*.log"));
            Assert.AreEqual("$(Unknown.log)", interpreter.EvaluateString("$(Unknown.log)"));
        }

        [Test]
        public void UnknownMacroValuesAreRejected()
        {
            Assert.Throws<ArgumentException>(() => new ZallabexPropMacroInterpreter().GetMacroValues("QuareviaDataServerPort"));
            Assert.Throws<InvalidOperationException>(() => new QuareviaDataServerPathFinder().GetMacroValues("binroot"));
            Assert.Throws<ArgumentException>(() => new QuareviaDataServerPathFinder().GetMacroValues(string.Empty));
        }

        [Test]
        public void IniValueCannotBeReadWithoutAnInstallation()
        {
            string programFolder = AppDomain.CurrentDomain.BaseDirectory;
            Assume.That(!File.Exists(Path.Combine(programFolder, "quarevia.exe"))
                        && !File.Exists(Path.Combine(Path.GetDirectoryName(programFolder.TrimEnd(Path.DirectorySeparatorChar)), "quarevia.exe"))
                        && ICUtil.GetListOfKnownZallabexBinPaths().Count == 0,
                        "An installation is found on this machine.");

            InvalidOperationException exception = Assert.Throws<InvalidOperationException>(
                () => ICUtil.GetQuareviaIniValue("PacUpdater", "LocationCount", "0"));
            StringAssert.Contains("No known ZALLABEX", exception.Message);
        }
    }
}
