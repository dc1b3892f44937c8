/*
 * Pairs an ID with a string of XML, which is either supplied directly or produced by serializing
 * an object.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Serialization;
using QUAREVIA.Framework.Core.Utility.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// A container for XML-serialized objects.
    /// </summary>
    public class XmlDataDbRow
    {
        public XmlDataDbRow() {}
        public XmlDataDbRow(int id, object obj)
        {
            // A null object is rejected before serialization; the string constructor below makes
            // no such check, so XmlData may be null there.
            QUAREVIAUtils.VerifyArgumentNotNull(obj, "obj");
            ID = id;
            XmlData = XmlUtility.SerializeObject(obj, null);
        }
        public XmlDataDbRow(int id, string xmlData)
        {
            ID = id;
            XmlData = xmlData;
        }
        [XmlIgnore] public int ID { get; set; }
        [XmlIgnore] public string XmlData { get; set; }
    } // end of class XmlDataDbRow
}
