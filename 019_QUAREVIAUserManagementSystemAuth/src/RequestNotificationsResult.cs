/*
 * Carries a batch of server notifications, a database id string and the highest notification id.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class RequestNotificationsResult
    {
        public ServerNotification[] Notifications;
        public string DbId;
        public long MaxNotificationId;
    }
}
