using System;
using System.IO;
using System.Threading;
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
            HostApplication host = null;
            ZallabexInterTaskMessenger messenger = null;
            var ready = new ManualResetEvent(false);
            // The host and the messenger live on a thread with a message loop, as in their processes.
            var thread = new Thread(() =>
            {
                host = new HostApplication(dataDirectory);
                host.Start();
                messenger = new ZallabexInterTaskMessenger();
                ready.Set();
                Application.Run();
                messenger.Dispose();
                host.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.IsTrue(ready.WaitOne(TimeSpan.FromSeconds(60)), "host started");
            try
            {
                Assert.IsTrue(messenger.SendWait(ZallabexInterTaskMessage.CQGPC_IT_PREPARE_TO_RESTORE,
                    ZallabexInterTaskMessage.CQGPC_IT_READY_TO_RESTORE, TimeSpan.FromSeconds(20)));
            }
            finally
            {
                messenger.BeginInvoke(new MethodInvoker(Application.ExitThread));
                thread.Join(TimeSpan.FromSeconds(30));
                Directory.Delete(dataDirectory, true);
            }
        }
    }
}
