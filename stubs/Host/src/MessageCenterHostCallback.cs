// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// callback that it hands the message center controller (044) on Start; the message center process
// calls it back over IPC.

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ControllerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of the message center: what it reports (login, exit, help, its unread
    /// messages) raises an event of the host.
    /// </summary>
    public sealed class MessageCenterHostCallback : MarshalByRefObject, IExtAppControllerCallback, IMessageCenterControllerCallback
    {
        /// <summary>The message center logged in (true) or out.</summary>
        public event Action<bool> LoggedIn;

        /// <summary>The message center's process ends.</summary>
        public event Action Exited;

        /// <summary>The message center reports its unread messages.</summary>
        public event Action<MessageStatistic> StatisticUpdated;

        /// <summary>
        /// The host keeps its callback for as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <inheritdoc />
        public void OnLogin(bool isLoggedIn)
        {
            Log.Info("[MessageCenterHostCallback.OnLogin] Logged in: {0}.", isLoggedIn);
            LoggedIn?.Invoke(isLoggedIn);
        }

        /// <inheritdoc />
        public void OnExit()
        {
            Log.Info("[MessageCenterHostCallback.OnExit] The message center exits.");
            Exited?.Invoke();
        }

        /// <inheritdoc />
        public void OnHelp(uint helpId)
        {
            Log.Info("[MessageCenterHostCallback.OnHelp] Help topic {0} asked for; the stand-in has no help.", helpId);
        }

        /// <inheritdoc />
        public void UpdateUnreadMessageStatistic(MessageStatistic statistic)
        {
            Log.Info("[MessageCenterHostCallback.UpdateUnreadMessageStatistic] Unread {0}, urgent {1}.", statistic.UnreadCount, statistic.UrgentUnreadCount);
            StatisticUpdated?.Invoke(statistic);
        }
    }
}
