namespace QUAREVIA.Framework.Service.MailManagerContract
{
    /// <summary>
    /// An e-mail message with an optional attached file.
    /// </summary>
    public class MailMessage
    {
        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="to">Recipient address; empty to let the user choose.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="body">Body text.</param>
        /// <param name="attachmentPath">Path of the attached file, or null.</param>
        public MailMessage(string to, string subject, string body, string attachmentPath)
        {
            To = to;
            Subject = subject;
            Body = body;
            AttachmentPath = attachmentPath;
        }

        /// <summary>Recipient address.</summary>
        public string To { get; private set; }

        /// <summary>Subject.</summary>
        public string Subject { get; private set; }

        /// <summary>Body text.</summary>
        public string Body { get; private set; }

        /// <summary>Path of the attached file, or null.</summary>
        public string AttachmentPath { get; private set; }
    }
}
