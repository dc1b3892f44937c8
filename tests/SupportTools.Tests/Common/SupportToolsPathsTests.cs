namespace SupportTools.Tests.Common
{
    using System;
    using System.IO;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.Common;

    /// <summary>
    /// Paths and quarevia.ini of the support tools. The client's bin folder is the tests' copy of
    /// bin/ (<see cref="InstallationSetUp"/>: the quarevia.exe placeholder and roaming.ini); the
    /// folders are found through the host's PathFinder (PFDll.dll, the stand-in stubs/PathFinder,
    /// which reads the copy's roaming.ini), and they are the host stand-in's (HostStandIn/ there).
    /// </summary>
    [TestFixture]
    public class SupportToolsPathsTests
    {
        [Test]
        public void ClientFoldersAndSettingsAreFoundThroughThePathFinder()
        {
            string hostFolder = Path.Combine(InstallationSetUp.BinDirectory, "HostStandIn");

            Assert.AreEqual(Path.GetFullPath(Path.Combine(hostFolder, "Log")), Path.GetFullPath(ICUtil.GetZallabexLogPath()).TrimEnd(Path.DirectorySeparatorChar));
            Assert.AreEqual(Path.GetFullPath(Path.Combine(hostFolder, "Private")), Path.GetFullPath(ICUtil.GetZallabexPrivatePath()).TrimEnd(Path.DirectorySeparatorChar));
            // quarevia.ini comes from the private folder the path finder names.
            Assert.AreEqual("4711", ICUtil.GetSerialNumber());
            Assert.AreEqual(Path.Combine(ICUtil.GetZallabexLogPath(), "x.log"),
                            new CustExpMacroInterpreter().EvaluateString("$(ZallabexPathFinder.log)x.log"));
        }

        [Test]
        public void UnknownPathValueIsAnErrorButExpandsToNothingInMacros()
        {
            ICUtil.GetZallabexBinPath();

            Assert.Throws<FindZallabexPathException>(() => ZallabexPathFinder.GetRegistryValue("nosuchfolder"));
            CollectionAssert.IsEmpty(new ZallabexPathFinder().GetMacroValues("nosuchfolder"));
            Assert.AreEqual("$(Unknown.log)", new CustExpMacroInterpreter().EvaluateString("$(Unknown.log)"));
        }

        [Test]
        public void UnknownMacroValuesAreRejected()
        {
            Assert.Throws<ArgumentException>(() => new ZallabexPropMacroInterpreter().GetMacroValues("QuareviaDataServerPort"));
            Assert.Throws<InvalidOperationException>(() => new QuareviaDataServerPathFinder().GetMacroValues("binroot"));
            Assert.Throws<ArgumentException>(() => new QuareviaDataServerPathFinder().GetMacroValues(string.Empty));
        }
    }
}
