namespace QUAREVIA.Framework.Core.SystemMessageSenderContract
{
    /// <summary>
    /// Shows a message to the user in the application's system message log.
    /// </summary>
    public interface ISystemMessageSender
    {
        /// <summary>
        /// Sends a message; <paramref name="parameters"/> fill the placeholders of
        /// <paramref name="message"/>.
        /// </summary>
        void Send(string message, params object[] parameters);
    }
}
