using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.HostStandIn;
using QUAREVIA.ICSupportTools.Common;

namespace Host.Tests.InterTask
{
    /// <summary>
    /// The file manager's restore asks the running host to release its settings (045's messenger
    /// broadcasts PREPARE_TO_RESTORE and waits for READY_TO_RESTORE, as 013's BackupManager does);
    /// the host stand-in answers.
    /// </summary>
    [TestFixture]
    public class RestoreAnswerTests
    {
        [Test]
        public void HostAnswersPrepareToRestoreWithReadyToRestore()
        {
            string dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            var host = new HostApplication(dataDirectory);
            var messenger = new ZallabexInterTaskMessenger();
            bool ready = false;
            messenger.QuareviaIntertaskMessageRecieved += (sender, args) => ready |= args.WParam == ZallabexInterTaskMessage.CQGPC_IT_READY_TO_RESTORE;
            try
            {
                host.Start();
                messenger.Send(ZallabexInterTaskMessage.CQGPC_IT_PREPARE_TO_RESTORE);
                // The messages come through this thread's message loop, as in both processes.
                DateTime deadline = DateTime.Now.AddSeconds(20);
                while (!ready && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }

                Assert.IsTrue(ready);
            }
            finally
            {
                messenger.Dispose();
                host.Dispose();
                Directory.Delete(dataDirectory, true);
            }
        }
    }
}
