// Stand-in for Coversant.SoapBox.Core.Message.ChatStateNotificationsEnum (Coversant.SoapBox): the
// chat state a chat message carries (XEP-0085); anything but "composing" reads as None.

namespace Coversant.SoapBox.Core.Message
{
    /// <summary>
    /// Chat states.
    /// </summary>
    public enum ChatStateNotificationsEnum
    {
        /// <summary>Not typing (sent as "active").</summary>
        None,

        /// <summary>Typing.</summary>
        Composing
    }
}
