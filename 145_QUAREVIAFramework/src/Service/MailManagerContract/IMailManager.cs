namespace QUAREVIA.Framework.Service.MailManagerContract
{
    /// <summary>
    /// Sends e-mail for the application, through the user's mail client or SMTP.
    /// </summary>
    public interface IMailManager
    {
        /// <summary>
        /// The SMTP settings.
        /// </summary>
        SmtpSettings SmtpSettings { get; }

        /// <summary>
        /// Whether the SMTP settings are complete.
        /// </summary>
        bool IsSmtpSettingsValid { get; }

        /// <summary>
        /// Sends a message through the user's mail client.
        /// </summary>
        void Send(MailMessage message);

        /// <summary>
        /// Sends a message through SMTP.
        /// </summary>
        void SendSmtp(MailMessage message);

        /// <summary>
        /// Whether a text is a valid e-mail address.
        /// </summary>
        bool CheckForValidMailAddress(string address);

        /// <summary>
        /// Sends a test message through SMTP.
        /// </summary>
        void SendTestSmtpMessage(string address);
    }
}
