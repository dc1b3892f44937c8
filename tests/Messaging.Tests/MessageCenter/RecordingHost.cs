namespace Messaging.Tests.MessageCenter
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Service.ApplicationControllerContract;
    using QUAREVIA.Messaging.Service.ClientContract;
    using QUAREVIA.Messaging.Service.ControllerContract;

    /// <summary>
    /// The host's callback: keeps the unread statistics and logins the message center reports. It is reached
    /// from the message center over IPC, so it is a remote object.
    /// </summary>
    public sealed class RecordingHost : MarshalByRefObject, IExtAppControllerCallback, IMessageCenterControllerCallback
    {
        private readonly List<MessageStatistic> _statistics = new List<MessageStatistic>();

        /// <summary>When set, reporting a statistic fails, as a host that is gone does.</summary>
        public bool Fails { get; set; }

        public List<MessageStatistic> Statistics
        {
            get { lock (_statistics) return new List<MessageStatistic>(_statistics); }
        }

        /// <summary>The logins reported: logged in (true) or not.</summary>
        public BlockingCollection<bool> Logins { get; } = new BlockingCollection<bool>();

        public MessageStatistic Last
        {
            get { lock (_statistics) return _statistics[_statistics.Count - 1]; }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void UpdateUnreadMessageStatistic(MessageStatistic statistic)
        {
            if (Fails)
                throw new InvalidOperationException("The host is gone.");

            lock (_statistics) _statistics.Add(statistic);
        }

        public void OnLogin(bool isLoggedIn) { Logins.Add(isLoggedIn); }
        public void OnExit() { }
        public void OnHelp(uint helpId) { }
    }
}
