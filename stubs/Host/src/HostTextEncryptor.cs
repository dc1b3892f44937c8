// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// encryption of texts handed to web pages.

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using QUAREVIA.Framework.Core.TextEncryptorContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Encrypts texts with AES (CBC, PKCS7) under a key derived from a pass phrase of the host's
    /// settings; the result is the Base64 text of a fresh initialization vector followed by the
    /// cipher text. <see cref="Decrypt"/> is what the receiving page's server does with it.
    /// </summary>
    public sealed class HostTextEncryptor : ITextEncryptor
    {
        private const int KEY_SIZE = 32;
        private const int KEY_DERIVATION_ITERATIONS = 10000;
        private static readonly byte[] _salt = Encoding.ASCII.GetBytes("QUAREVIA.HostStandIn.TextEncryptor");

        private readonly byte[] _key;

        /// <summary>
        /// Creates the encryptor with the key derived from <paramref name="passPhrase"/>.
        /// </summary>
        public HostTextEncryptor(string passPhrase)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(passPhrase, "passPhrase");
            using (var derivation = new Rfc2898DeriveBytes(passPhrase, _salt, KEY_DERIVATION_ITERATIONS))
            {
                _key = derivation.GetBytes(KEY_SIZE);
            }
        }

        /// <inheritdoc />
        public string Encrypt(string text)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(text, "text");
            using (Aes aes = createAes())
            {
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// The text that <see cref="Encrypt"/> encrypted to <paramref name="encryptedText"/> under the
        /// same pass phrase; <see cref="CryptographicException"/> for another key or a damaged text.
        /// </summary>
        public string Decrypt(string encryptedText)
        {
            byte[] data = Convert.FromBase64String(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(encryptedText, "encryptedText"));
            using (Aes aes = createAes())
            {
                int ivLength = aes.BlockSize / 8;
                if (data.Length < ivLength)
                {
                    throw new CryptographicException("The encrypted text is too short.");
                }
                var iv = new byte[ivLength];
                Array.Copy(data, iv, ivLength);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private Aes createAes()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = _key;
            return aes;
        }
    }
}
