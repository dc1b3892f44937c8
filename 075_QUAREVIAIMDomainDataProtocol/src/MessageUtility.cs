using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// Turns the serializable objects that packets carry (messages, client requests, delayed packets)
    /// into text for an XML element and back: binary serialization written as Base64.
    /// </summary>
    public static class MessageUtility
    {
        /// <summary>
        /// <paramref name="value"/> as Base64 text; an empty string for null.
        /// </summary>
        public static string Serialize(object value)
        {
            if (value == null)
                return string.Empty;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// The object that <see cref="Serialize"/> wrote as <paramref name="text"/>; null for an empty text.
        /// </summary>
        /// <exception cref="FormatException"><paramref name="text"/> is not Base64.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException"><paramref name="text"/> holds no serialized object.</exception>
        public static object Deserialize(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            using (var stream = new MemoryStream(Convert.FromBase64String(text)))
                return new BinaryFormatter().Deserialize(stream);
        }
    }
}
