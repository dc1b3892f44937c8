namespace QUAREVIA.Framework.UI.Utility.Clipboard.GridDataSchema {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd", IsNullable=false)]
    public partial class Grid {
        
        [System.Xml.Serialization.XmlElementAttribute("columnGroup")]
        public GridColumnGroup[] columnGroup;
        
        [System.Xml.Serialization.XmlElementAttribute("column", typeof(GridColumn))]
        [System.Xml.Serialization.XmlElementAttribute("columnStub", typeof(GridColumnStub))]
        public object[] Items;
        
        [System.Xml.Serialization.XmlElementAttribute("row")]
        public GridRow[] row;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("headersIntersectionElement", IsNullable=false)]
        public GridHeadersIntersectionElement[] headersIntersection;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string headerBackColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string headerForeColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string oddRowsColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string evenRowsColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string borderColor;
    }
}
