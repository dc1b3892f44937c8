namespace SupportTools.Tests.PacUpdater
{
    using System.Diagnostics;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility.Shell;

    /// <summary>
    /// The PAC updater runs while its parent (the host) runs: a process whose parent has ended
    /// (an orphan, handed to init) has no parent process.
    /// </summary>
    [TestFixture]
    public class PacUpdaterTests
    {
        [Test]
        public void OrphanHasNoParentProcess()
        {
            var shell = Process.Start(new ProcessStartInfo("sh", "-c \"sleep 5 & echo $!\"") { UseShellExecute = false, RedirectStandardOutput = true });
            int orphanId = int.Parse(shell.StandardOutput.ReadLine());
            shell.WaitForExit();

            Assert.IsNull(ProcessUtil.GetParentProcess(Process.GetProcessById(orphanId)));
        }
    }
}
