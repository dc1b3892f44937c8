namespace QUAREVIA.Framework.Service.MailManagerContract
{
    /// <summary>
    /// The user's SMTP settings.
    /// </summary>
    public class SmtpSettings
    {
    }
}
