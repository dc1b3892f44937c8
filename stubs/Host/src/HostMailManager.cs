// Stand-in for the native host application (not part of this code and not rebuilt): the host's mail
// service. The stand-in has no mail client: a message handed to "the user's mail client" is left as
// a MIME file (.eml, which any mail client opens) in the outbox folder; it has no SMTP settings.

using System;
using System.Globalization;
using System.IO;
using System.Text;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.MailManagerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Hands the components' messages to the stand-in's mail client: its outbox folder.
    /// </summary>
    public sealed class HostMailManager : IMailManager
    {
        private readonly string _outboxDirectory;
        private readonly SmtpSettings _smtpSettings = new SmtpSettings();

        /// <summary>
        /// Creates the mail service writing the messages to <paramref name="outboxDirectory"/>.
        /// </summary>
        public HostMailManager(string outboxDirectory)
        {
            _outboxDirectory = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(outboxDirectory, "outboxDirectory");
        }

        /// <inheritdoc />
        public SmtpSettings SmtpSettings
        {
            get { return _smtpSettings; }
        }

        /// <inheritdoc />
        public bool IsSmtpSettingsValid
        {
            get { return false; }
        }

        /// <inheritdoc />
        public void Send(MailMessage message)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");

            string boundary = "=_" + Guid.NewGuid().ToString("N");
            var mime = new StringBuilder();
            mime.Append("To: ").Append(message.To).Append("\r\n");
            mime.Append("Subject: ").Append(message.Subject).Append("\r\n");
            mime.Append("Date: ").Append(DateTime.Now.ToString("r", CultureInfo.InvariantCulture)).Append("\r\n");
            mime.Append("X-Unsent: 1\r\nMIME-Version: 1.0\r\n");
            mime.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
            mime.Append("--").Append(boundary).Append("\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n");
            mime.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(message.Body ?? string.Empty), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            if (!string.IsNullOrEmpty(message.AttachmentPath))
            {
                string name = Path.GetFileName(message.AttachmentPath);
                mime.Append("--").Append(boundary).Append("\r\nContent-Type: application/octet-stream; name=\"").Append(name).Append("\"\r\n");
                mime.Append("Content-Transfer-Encoding: base64\r\nContent-Disposition: attachment; filename=\"").Append(name).Append("\"\r\n\r\n");
                mime.Append(Convert.ToBase64String(File.ReadAllBytes(message.AttachmentPath), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            }

            mime.Append("--").Append(boundary).Append("--\r\n");

            Directory.CreateDirectory(_outboxDirectory);
            string fileName = Path.Combine(_outboxDirectory, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + ".eml");
            File.WriteAllText(fileName, mime.ToString(), new UTF8Encoding(false));
            Log.Info("[HostMailManager.Send] Message '{0}' left in '{1}'.", message.Subject, fileName);
        }

        /// <inheritdoc />
        public void SendSmtp(MailMessage message)
        {
            throw new InvalidOperationException("The host stand-in has no SMTP settings.");
        }

        /// <inheritdoc />
        public bool CheckForValidMailAddress(string address)
        {
            try
            {
                return !string.IsNullOrEmpty(address) && new System.Net.Mail.MailAddress(address).Address == address;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public void SendTestSmtpMessage(string address)
        {
            throw new InvalidOperationException("The host stand-in has no SMTP settings.");
        }
    }
}
