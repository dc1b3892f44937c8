using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.Service.ControllerContract
{
    /// <summary>
    /// The host's callback for the message center, beside its <c>IExtAppControllerCallback</c>:
    /// the message center reports its unread messages through it.
    /// </summary>
    public interface IMessageCenterControllerCallback
    {
        void UpdateUnreadMessageStatistic(MessageStatistic statistic);
    }
}
