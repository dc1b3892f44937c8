namespace QUAREVIA.Framework.UI.Utility.Clipboard.GridDataSchema {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd")]
    public partial class GridColumnGroup {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string caption;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int columnCount;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool columnCountSpecified;
    }
}
