namespace QUAREVIA.Framework.UI.Utility.Clipboard.GridDataSchema {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd")]
    public partial class GridColumnStub {
    }
}
