using System.Threading;

namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// One counter for the ids of all requests, whatever their data type, so that a reply's id
    /// names exactly one pending request.
    /// </summary>
    internal static class MessageIdGenerator
    {
        private static int _lastMessageId;

        public static uint Next()
        {
            return (uint)Interlocked.Increment(ref _lastMessageId);
        }
    }
}
