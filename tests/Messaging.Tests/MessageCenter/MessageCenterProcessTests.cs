namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Threading;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility.Shell;
    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.Messaging.Service.ClientContract;
    using QUAREVIA.Messaging.Service.Controller;
    using QUAREVIA.Messaging.Service.ControllerContract;

    using Constants = QUAREVIA.Messaging.Service.ControllerContract.Constants;

    /// <summary>
    /// The host's message center controller (044 over 057) starts MessageCenter.exe (043) beside its
    /// assembly, reaches it over IPC and stops it.
    /// </summary>
    [TestFixture]
    public class MessageCenterProcessTests
    {
        [Test]
        [Platform(Exclude = "Mono", Reason = "Under Mono a named event is seen only in its own process, so the started process cannot signal "
            + "that its IPC server is up, and a started .NET program's process is the Mono runtime's, so ProcessUtil does not find it by its path.")]
        public void ControllerStartsTheMessageCenterReachesItOverIpcAndStopsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msg-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(IExtAppController).Assembly.Location), Constants.ClientProcessName + ".exe");
            var client = new IpcClientChannel(new Hashtable { { "name", "msg-process-client" } }, new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(client, false);
            var host = new RecordingHost();
            var controller = new MessageCenterController();
            var app = (IExtAppController)controller;
            try
            {
                app.SetPath(new PathInfo { ConfigPath = folder, LogPath = folder });
                app.Start(host);
                ((IMessageCenterController)controller).NewMessage(MessagePriority.Urgent, "Data server", "Connection lost.");

                var watch = Stopwatch.StartNew();
                while (host.Statistics.Count == 0 && watch.Elapsed < TimeSpan.FromSeconds(60))
                    Thread.Sleep(100);

                Assert.AreNotEqual(0u, app.GetProcessId(), "the message center runs");
                Assert.AreEqual(1, host.Last.UnreadCount, "the notice reached the centre, which reported it to the host");
                Assert.AreEqual("Data server", host.Last.LastMessage.Subject);
            }
            finally
            {
                app.Stop();
                ChannelServices.UnregisterChannel(client);
            }

            Assert.IsFalse(ProcessUtil.IsExeRunning(exe), "the message center ends on Stop");
            Directory.Delete(folder, true);
        }
    }
}
