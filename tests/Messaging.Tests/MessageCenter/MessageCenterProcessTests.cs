namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility.Shell;
    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.Framework.UI.Branding;
    using QUAREVIA.Framework.UI.BrandingContract;
    using QUAREVIA.HostStandIn;
    using QUAREVIA.Messaging.Service.ClientContract;
    using QUAREVIA.Messaging.Service.Controller;

    using Constants = QUAREVIA.Messaging.Service.ControllerContract.Constants;

    /// <summary>
    /// The host (its stand-in's window for the message center) has the message center controller
    /// (044 over 057) start MessageCenter.exe (043) beside its assembly, reaches it over IPC with a
    /// notice, gets the unread statistic back and stops it.
    /// </summary>
    [TestFixture]
    public class MessageCenterProcessTests
    {
        [Test]
        public void HostStartsTheMessageCenterSendsANoticeAndStopsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msg-process-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(IExtAppController).Assembly.Location), Constants.ClientProcessName + ".exe");
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            var controller = new MessageCenterController();
            var statistics = new List<MessageStatistic>();
            using (var host = new MessageCenterHostWindow("MessageCenter", controller, new HostIniFile(Path.Combine(folder, "quarevia.ini")), folder, folder))
            {
                host.Callback.StatisticUpdated += statistic => { lock (statistics) statistics.Add(statistic); };
                try
                {
                    // NUnit's test context (a remote object) stays in this process: the host's
                    // IPC channel takes no remote objects from the message center.
                    using (ExecutionContext.SuppressFlow())
                    {
                        host.StartMessageCenter();
                        host.SendNotice(MessagePriority.Urgent, "Data server", "Connection lost.");
                    }

                    // The centre may report its empty list before the notice: wait for the report of the notice.
                    for (int i = 0; i < 600; i++)
                    {
                        lock (statistics)
                            if (statistics.Count > 0 && statistics[statistics.Count - 1].UrgentUnreadCount == 1)
                                break;
                        Thread.Sleep(100);
                    }

                    Assert.AreNotEqual(0u, ((IExtAppController)controller).GetProcessId(), "the message center runs");
                    lock (statistics)
                    {
                        Assert.AreEqual(1, statistics[statistics.Count - 1].UrgentUnreadCount, "the notice reached the centre, which reported it to the host");
                        Assert.AreEqual("Data server", statistics[statistics.Count - 1].LastMessage.Subject);
                    }
                }
                finally
                {
                    host.StopMessageCenter();
                }
            }

            Assert.IsFalse(ProcessUtil.IsExeRunning(exe), "the message center ends on Stop");
            Directory.Delete(folder, true);
        }
    }
}
