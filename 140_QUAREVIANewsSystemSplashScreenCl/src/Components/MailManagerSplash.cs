using QUAREVIA.Framework.Service.MailManagerContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.News.System.SplashScreen.Client.Components
{
    /// <summary>
    /// Stub mail manager for the splash process: every send is silently dropped and every address
    /// and setting is reported as valid.
    /// </summary>
    public sealed class MailManagerSplash : IMailManager
    {
        #region IMailManager Members

        /// <summary>
        /// Ignores the specified message; the splash screen sends no mail
        /// </summary>
        public void Send(Framework.Service.MailManagerContract.MailMessage message)
        { }

        /// <summary>
        /// Ignores the specified message; the splash screen sends no mail
        /// </summary>
        void IMailManager.SendSmtp(MailMessage message)
        { }

        /// <summary>
        /// Gets SMTP settings for mail manager; always <c>null</c>
        /// </summary>
        QUAREVIA.Framework.Service.MailManagerContract.SmtpSettings IMailManager.SmtpSettings
        {
            // Callers reading SMTP settings get null even though IsSmtpSettingsValid reports true.
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether SMTP settings are valid; always true
        /// </summary>
        bool IMailManager.IsSmtpSettingsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Accepts any address as a correct email address
        /// </summary>
        /// <returns>always true</returns>
        bool IMailManager.CheckForValidMailAddress(string address)
        {
            return true;
        }

        /// <summary>
        /// Ignores the request to send a test SMTP message
        /// </summary>
        void IMailManager.SendTestSmtpMessage(string address)
        { }
        #endregion
    }
}
