/*
 * Serializable configuration root, element default_configuration; XmlSerializer collects
 * attributes and elements that match no member into these arrays.
 */
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.UI.Charting.Config
{
    [XmlRoot(ElementName = "default_configuration")]
    public class XmlConfigBase
    {
        [XmlAnyAttribute]
        public XmlAttribute[] UnknownAttributes;
        
        [XmlAnyElement]
        public XmlElement[] UnknownElements;
    }
}
