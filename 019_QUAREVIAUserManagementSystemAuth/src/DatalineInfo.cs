/*
 * Holds host names and ports for a subscription source and a dataline source, with a readable
 * ToString for logging.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class DatalineInfo
    {
        public string SubscriptionSource;

        public ushort SubscriptionPort;

        public string DatalineSource;

        public ushort DatalinePort;

        /// <summary>
        /// Formats all four fields in one bracketed line. Null sources appear as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[subscriptionSource = {0}, subscriptionPort = {1}, datalineSource = {2}, datalinePort = {3}]",
                SubscriptionSource, SubscriptionPort, DatalineSource, DatalinePort);
        }
    }
}
