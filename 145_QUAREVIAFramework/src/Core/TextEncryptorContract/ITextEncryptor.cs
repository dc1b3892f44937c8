namespace QUAREVIA.Framework.Core.TextEncryptorContract
{
    /// <summary>
    /// The application's encryption of texts handed to web pages (e.g. the heat-map widget's URL
    /// parameters).
    /// </summary>
    public interface ITextEncryptor
    {
        /// <summary>
        /// The encrypted form of <paramref name="text"/>, as printable text that the receiving page
        /// decrypts with the application's key.
        /// </summary>
        string Encrypt(string text);
    }
}
