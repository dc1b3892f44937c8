using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// Implemented by the window a message came from.
    /// </summary>
    public interface IMessageSourceForm
    {
        /// <summary>
        /// Brings that window back for the given message.
        /// </summary>
        void RestoreWindow(IMessageCenterMessage m);

        void MarkMessageAsRead(IMessageCenterMessage m);
    }
}
