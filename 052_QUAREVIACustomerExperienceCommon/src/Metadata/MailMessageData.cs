using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents DTO of a mail message.
    /// </summary>
    public class MailMessageData
    {
        /// <summary>
        /// Only ID and SendingAttempt can change after construction; the message content is
        /// readonly.
        /// </summary>
        private int _id;
        private readonly string _from;
        private readonly string _to;
        private readonly string _subject;
        private readonly string _body;
        private readonly string _attachment;
        /// <summary>
        /// A byte, so the attempt count is limited to 0 through 255.
        /// </summary>
        private byte _sendingAttempt;

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        /// <param name="id">The message ID, from mail queue.</param>
        /// <param name="from">
        /// Specifies the address of the message sender. 
        /// Should not be empty.
        /// </param>
        /// <param name="to">
        /// Specifies the addresses of the message recipients. 
        /// Multiple recipients must be separated by semicolons (';').
        /// Should not be empty.
        /// </param>
        /// <param name="subject">
        /// Specifies the subject of the mail message. 
        /// </param>
        /// <param name="body">
        /// Specifies the body of the mail message.  
        /// </param>
        /// <param name="attachment">
        /// Specifies the attachment of the mail message.  
        /// </param>
        /// <param name="sendingAttempt">
        /// Specifies the number of sending mail message.  
        /// </param>
        /// <remarks>
        /// See <see cref="MailMessageData"/> class.
        /// </remarks>
        public MailMessageData(
            int id, string from, string to, string subject, string body, string attachment, byte sendingAttempt)
            : this(from, to, subject, body, attachment)
        {
            // Runs after the chained constructor has stored the message content.
            _id = id;
            _sendingAttempt = sendingAttempt;
        }

        /// <summary>
        /// Initializes an instance of the class for inserting into mail queue.
        /// </summary>
        /// <param name="from">
        /// Specifies the address of the message sender. 
        /// Should not be empty.
        /// </param>
        /// <param name="to">
        /// Specifies the addresses of the message recipients. 
        /// Multiple recipients must be separated by semicolons (';').
        /// Should not be empty.
        /// </param>
        /// <param name="subject">
        /// Specifies the subject of the mail message. 
        /// </param>
        /// <param name="body">
        /// Specifies the body of the mail message.  
        /// </param>
        /// <param name="attachment">
        /// Specifies the attachment of the mail message.  
        /// </param>
        /// <remarks>
        /// See <see cref="MailMessageData"/> class.
        /// </remarks>
        public MailMessageData(
            string from, string to, string subject, string body, string attachment)
        {
            // No validation is done here, although the comments ask for non-empty sender and
            // recipients.
            _from = from;
            _to = to;
            _subject = subject;
            _body = body;
            _attachment = attachment;
        }

        /// <summary>
        /// Gets or sets the ID of the message.
        /// </summary>
        public int ID
        {
            get { return _id;}
            set { _id = value; }
        }

        /// <summary>
        /// Gets the name of the sender.
        /// </summary>
        public string From
        {
            get { return _from; }
        }

        /// <summary>
        /// Gets the names of the recipients.
        /// </summary>
        public string To
        {
            get { return _to; }
        }

        /// <summary>
        /// Gets the subject of the message.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
        }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        public string Body
        {
            get { return _body; }
        }

        /// <summary>
        /// Gets the message attachment.
        /// </summary>
        public string Attachment
        {
            get { return _attachment; }
        }

        /// <summary>
        /// Gets number of sent messages.
        /// </summary>
        public byte SendingAttempt
        {
            get { return _sendingAttempt; }
            set { _sendingAttempt = value; }
        }
    }
}
