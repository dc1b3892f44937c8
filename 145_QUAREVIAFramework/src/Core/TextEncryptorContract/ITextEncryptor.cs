namespace QUAREVIA.Framework.Core.TextEncryptorContract
{
    /// <summary>
    /// The application's encryption of texts handed to web pages (e.g. the heat-map widget's URL
    /// parameters).
    /// </summary>
    public interface ITextEncryptor
    {
    }
}
