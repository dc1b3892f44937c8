namespace QUAREVIA.Framework.UI.Utility.Clipboard.GridDataSchema {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd")]
    public partial class GridRow {
        
        [System.Xml.Serialization.XmlElementAttribute("cell")]
        public GridRowCell[] cell;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string caption;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isCaptionItalic;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isCaptionItalicSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fontStyle;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string textColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fontFamily;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double fontSize;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fontSizeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string headerBackgroundColor;
    }
}
