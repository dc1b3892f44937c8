/*
 * Stores integer keys indexed by an information type and a storage level, where the Document entry
 * at a level acts as the fallback for every type at that level, and converts them to and from XML.
 * All entries live in one hashtable keyed by the nested Key class. Because Key compares by value,
 * each lookup can build a fresh Key. The indexer reads and writes that table. WriteXml emits each
 * entry as a key element with type and level attributes, and ReadXml parses that shape back into
 * the table.
 */
namespace QUAREVIA.Metadata.System.Provisioning.DB.Domain
{
    using global::System;
    using global::System.Collections;
    using global::System.Xml;
    using global::System.Xml.Schema;
    using global::System.Xml.Serialization;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Metadata.Service.ProvisioningContract.Login;

    public sealed class ProvisioningKeys : IXmlSerializable
    {
        /// <summary>
        /// Composite hashtable key. Equals and GetHashCode both use Level and Type, so two
        /// separately built instances with the same pair find the same entry.
        /// </summary>
        private class Key
        {
            public StorageLevel Level;
            public InformationType Type;

            public Key(InformationType type, StorageLevel level)
            {
                Level = level;
                Type = type;
            }

            public override bool Equals(object obj)
            {
                Key k2 = obj as Key;
                if (k2 == null)
                {
                    return false;
                }

                return Level == k2.Level && Type == k2.Type;
            }

            public override int GetHashCode()
            {
                return HashCodeUtility.hash(HashCodeUtility.hash(
                                                HashCodeUtility.SEED, Level),
                                            Type);
            }
        }

        /// <summary>
        /// Returns the shared static array itself rather than a copy.
        /// </summary>
        public static InformationType[] VersioningInformationTypes
        {
            get { return _versioningInformationTypes; }
        }

        /// <summary>
        /// A read falls back to the Document entry for the same level when the exact pair has no
        /// int stored. For example, with only (Document, L) = 5 stored, asking for (General, L)
        /// yields 5.
        /// </summary>
        public NullableInt32 this[InformationType type, StorageLevel level]
        {
            get
            {
                object key = _keys[new Key(type, level)];
                if (key is int)
                {
                    return (int) key;
                }

                key = _keys[new Key(InformationType.Document, level)];
                return NullableInt32.FromObjectReference(key);
            }
            set
            {
                // Setting a Document value first clears every type at that level, Document
                // included. All types at that level then resolve to the new document value through
                // the getter's fallback until they are set individually.
                if (type == InformationType.Document)
                {
                    foreach (InformationType keyType in Enum.GetValues(typeof (InformationType)))
                    {
                        _keys.Remove(new Key(keyType, level));
                    }
                }

                // A value without HasValue removes the entry instead of storing it, so the getter
                // then falls back to the Document entry.
                if (value.HasValue)
                {
                    _keys[new Key(type, level)] = value.Value;
                }
                else
                {
                    _keys.Remove(new Key(type, level));
                }
            }
        }

        #region IXmlSerializable implementation

        #region IXmlSerializable Members

        /// <summary>
        /// Describes a single provisioningKeys element typed as xs:string.
        /// </summary>
        public XmlSchema GetSchema()
        {
            const string xsNamespace = "http://www.w3.org/2001/XMLSchema";
            const string xsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
            XmlSchema schema = new XmlSchema();

            schema.Namespaces.Add("xs", xsNamespace);
            schema.Namespaces.Add("xsi", xsiNamespace);
            schema.Id = "provisioningKeysSchema";

            XmlSchemaElement element = new XmlSchemaElement();
            element.Name = "provisioningKeys";
            element.SchemaTypeName = new XmlQualifiedName("string", xsNamespace);
            schema.Items.Add(element);

            return schema;
        }

        public void ReadXml(XmlReader reader)
        {
            // The depth and name of the wrapper element are captured so the loop can recognise its
            // matching end tag and stop there.
            int parentDepth = reader.Depth;
            string parentLocalName = reader.LocalName;

            // An empty wrapper has no children or end tag, so this must be read before
            // ReadStartElement consumes it.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            while (reader.Read())
            {
                // Elements other than key are read past without effect.
                if (reader.LocalName == "key" && reader.NodeType == XmlNodeType.Element)
                {
                    string storageLevelAttribute = reader["level"];
                    string informationTypeAttribute = reader["type"];

                    // Steps onto the text node holding the number. int.Parse and Enum.Parse throw
                    // on non-numeric text or on unknown type or level names, and a repeated pair
                    // overwrites the earlier entry.
                    reader.Read();
                    int key = int.Parse(reader.Value);
                    StorageLevel storageLevel = (StorageLevel)Enum.Parse(typeof (StorageLevel), storageLevelAttribute);
                    InformationType informationType =
                        (InformationType) Enum.Parse(typeof (InformationType), informationTypeAttribute);

                    _keys[new Key(informationType, storageLevel)] = key;
                    reader.Read(); // Move past the end element
                }
                else if (reader.Depth == parentDepth && reader.LocalName == parentLocalName &&
                         reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("provisioningKeys");
            // Hashtable enumeration order is not defined, so key elements may come out in any
            // order. The cast is sound because the indexer and ReadXml store only ints.
            foreach (DictionaryEntry item in _keys)
            {
                Key key = (Key) item.Key;
                var value = (int) item.Value;
                writer.WriteStartElement("key");
                writer.WriteAttributeString("type", Enum.GetName(typeof (InformationType), key.Type));
                writer.WriteAttributeString("level", Enum.GetName(typeof (StorageLevel), key.Level));
                writer.WriteString(value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #endregion

        /// <summary>
        /// Maps Key to a boxed int. An absent entry reads as null, which the indexer's is-int test
        /// treats as missing.
        /// </summary>
        private Hashtable _keys = new Hashtable();

        private static InformationType[] _versioningInformationTypes = new[]{ InformationType.Legacy, InformationType.LongPeriodData, InformationType.General};
    }
}
