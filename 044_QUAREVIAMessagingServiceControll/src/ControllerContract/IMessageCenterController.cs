using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.Service.ControllerContract
{
    /// <summary>
    /// What the host asks of the message center beside starting and showing it: the object the
    /// message center process serves over IPC implements this and <c>IExtAppController</c>.
    /// </summary>
    public interface IMessageCenterController
    {
        /// <summary>
        /// Posts a notice of the host to the message center's system log.
        /// </summary>
        void NewMessage(MessagePriority messagePriority, string messageSubject, string messageBody);

        void SetProperties(MessageCenterProperties properties);

        /// <summary>
        /// Asks the message center to report its unread messages to the host again
        /// (<see cref="IMessageCenterControllerCallback.UpdateUnreadMessageStatistic"/>).
        /// </summary>
        void UpdateStatistics();
    }
}
