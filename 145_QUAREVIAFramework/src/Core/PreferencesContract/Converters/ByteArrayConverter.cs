namespace QUAREVIA.Framework.Core.PreferencesContract.Converters
{
    using System;

    /// <summary>
    /// Stores binary preference values as Base64 text.
    /// </summary>
    public static class ByteArrayConverter
    {
        /// <summary>
        /// The Base64 text of the bytes; empty for null.
        /// </summary>
        public static string Serialize(byte[] value)
        {
            return value == null ? string.Empty : Convert.ToBase64String(value);
        }

        /// <summary>
        /// The bytes of a Base64 text; empty for null or empty text.
        /// </summary>
        public static byte[] Deserialize(string value)
        {
            return string.IsNullOrEmpty(value) ? new byte[0] : Convert.FromBase64String(value);
        }
    }
}
