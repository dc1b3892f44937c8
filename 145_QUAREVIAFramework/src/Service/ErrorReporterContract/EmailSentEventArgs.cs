namespace QUAREVIA.Framework.Service.ErrorReporterContract
{
    using System;
    using System.Net.Mail;

    /// <summary>
    /// An e-mail that was sent.
    /// </summary>
    public class EmailSentEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public EmailSentEventArgs(string message, MailPriority priority, string messageTo, string subject)
        {
            Message = message;
            Priority = priority;
            MessageTo = messageTo;
            Subject = subject;
        }

        /// <summary>Text of the e-mail.</summary>
        public string Message { get; private set; }

        /// <summary>Priority of the e-mail.</summary>
        public MailPriority Priority { get; private set; }

        /// <summary>Recipients.</summary>
        public string MessageTo { get; private set; }

        /// <summary>Subject.</summary>
        public string Subject { get; private set; }
    }
}
