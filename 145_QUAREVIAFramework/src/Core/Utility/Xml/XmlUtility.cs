using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.Core.Utility.Xml
{
    /// <summary>
    /// XML serialization of objects (with <see cref="XmlSerializer"/>) to strings and files. The
    /// deserializing methods either throw on failure or log it and return null, as the caller asks.
    /// </summary>
    public static class XmlUtility
    {
        /// <summary>The XML of <paramref name="value"/>.</summary>
        public static string SerializeObject(object value)
        {
            return SerializeObject(value, null);
        }

        /// <summary>The XML of <paramref name="value"/>, written with <paramref name="settings"/> (null for the defaults).</summary>
        public static string SerializeObject(object value, XmlWriterSettings settings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");

            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                serialize(value, writer);
            }
            return text.ToString();
        }

        /// <summary>Writes the XML of <paramref name="value"/> (UTF-8) to <paramref name="filePath"/>, creating its folder when needed.</summary>
        public static void SerializeObjectToFile(object value, string filePath)
        {
            SerializeObjectToFile(value, filePath, null);
        }

        /// <summary>
        /// Writes the XML of <paramref name="value"/> to <paramref name="filePath"/> with
        /// <paramref name="settings"/> (null for the defaults), creating its folder when needed.
        /// </summary>
        public static void SerializeObjectToFile(object value, string filePath, XmlWriterSettings settings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(filePath, "filePath");

            string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            DirectoryUtil.EnsureDirectoryExists(directory);
            using (XmlWriter writer = XmlWriter.Create(filePath, settings ?? new XmlWriterSettings { Encoding = Encoding.UTF8 }))
            {
                serialize(value, writer);
            }
        }

        /// <summary>
        /// Reads an object of <paramref name="type"/> from <paramref name="xml"/>. On failure it throws
        /// when <paramref name="throwOnError"/> is set, otherwise logs and returns null.
        /// </summary>
        public static object DeserializeObject(Type type, string xml, bool throwOnError)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(type, "type");
            try
            {
                using (var reader = new StringReader(xml ?? string.Empty))
                {
                    return new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                return handleError(ex, throwOnError, "[XmlUtility.DeserializeObject] Failed to read {0} from XML.", type);
            }
        }

        /// <summary>Reads a <typeparamref name="T"/> from <paramref name="xml"/> (see <see cref="DeserializeObject(Type, string, bool)"/>).</summary>
        public static T DeserializeObject<T>(string xml, bool throwOnError)
        {
            object result = DeserializeObject(typeof(T), xml, throwOnError);
            return result == null ? default(T) : (T)result;
        }

        /// <summary>
        /// Reads a <typeparamref name="T"/> from the file. On failure, a missing file included, it
        /// throws when <paramref name="throwOnError"/> is set, otherwise logs and returns null.
        /// </summary>
        public static T DeserializeObjectFromFile<T>(string filePath, bool throwOnError)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(filePath, "filePath");
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                handleError(ex, throwOnError, "[XmlUtility.DeserializeObjectFromFile] Failed to read {0} from {1}.", typeof(T), filePath);
                return default(T);
            }
        }

        /// <summary>Adds the attribute <paramref name="name"/> with <paramref name="value"/> to <paramref name="element"/>.</summary>
        public static XmlAttribute AddAttribute(XmlElement element, string name, string value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(element, "element");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");

            XmlAttribute attribute = element.OwnerDocument.CreateAttribute(name);
            attribute.Value = value;
            element.Attributes.Append(attribute);
            return attribute;
        }

        private static void serialize(object value, XmlWriter writer)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
        }

        private static object handleError(Exception exception, bool throwOnError, string messageFormat, params object[] args)
        {
            QUAREVIAUtils.RethrowIfFatal(exception);
            if (throwOnError)
            {
                throw new InvalidOperationException(SafeFormatter.SafeFormat(messageFormat, args), exception);
            }

            Log.Warn(exception, messageFormat, args);
            return null;
        }
    }
}
