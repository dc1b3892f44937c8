/*
 * Writes each key-value pair as an item element holding key and value elements, each filled by an
 * XmlSerializer, and reads the pairs back in document order. Read expects the reader on the
 * enclosing element and leaves it just past that element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.Core.Utility.Xml
{
    /// <summary>
    /// Writes and reads key-value pairs as <c>&lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;</c>
    /// for <see cref="SerializableDictionary{TKey, TValue}"/> and <see cref="SerializableSortedList{TKey, TValue}"/>.
    /// </summary>
    internal static class XmlItemSerializer<TKey, TValue>
    {
        private const string ITEM = "item";
        private const string KEY = "key";
        private const string VALUE = "value";

        /// <summary>
        /// Static fields of a generic class exist once per TKey and TValue pair, so each pair
        /// builds its serializers once.
        /// </summary>
        private static readonly XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey));
        private static readonly XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue));

        public static void Write(XmlWriter writer, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                writer.WriteStartElement(ITEM);
                writer.WriteStartElement(KEY);
                _keySerializer.Serialize(writer, item.Key);
                writer.WriteEndElement();
                writer.WriteStartElement(VALUE);
                _valueSerializer.Serialize(writer, item.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        public static List<KeyValuePair<TKey, TValue>> Read(XmlReader reader)
        {
            var items = new List<KeyValuePair<TKey, TValue>>();
            // IsEmptyElement has to be read before Read moves off the start tag; an empty element
            // has no end tag, so returning early keeps ReadEndElement from failing.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return items;
            }

            reader.MoveToContent();
            // MoveToContent skips white space between items, so the loop stops at the enclosing
            // end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ITEM);
                reader.ReadStartElement(KEY);
                var key = (TKey)_keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(VALUE);
                var value = (TValue)_valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                items.Add(new KeyValuePair<TKey, TValue>(key, value));
                reader.MoveToContent();
            }
            // Consumes the enclosing end tag, so the caller's reader goes on at the next node.
            reader.ReadEndElement();
            return items;
        }
    }
}
