using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// Turns the serializable objects that packets carry (messages, client requests, delayed packets)
    /// into text for an XML element and back: binary serialization written as Base64, or XML
    /// serialization for the rich text of a chat packet.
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

        /// <summary>
        /// <paramref name="value"/> written by the XML serializer of its type.
        /// </summary>
        public static string SerializeToXml(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Whether <paramref name="xml"/> is the XML form of a <typeparamref name="T"/>.
        /// </summary>
        public static bool CanBeDeserializedFromXml<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return false;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                    return new XmlSerializer(typeof(T)).CanDeserialize(reader);
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// The <typeparamref name="T"/> that <see cref="SerializeToXml"/> wrote as <paramref name="xml"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException"><paramref name="xml"/> is not the XML form of a <typeparamref name="T"/>.</exception>
        public static T DeserializeFromXml<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
