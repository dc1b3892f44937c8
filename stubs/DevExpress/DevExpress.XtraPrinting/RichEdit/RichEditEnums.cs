// Stands in for the DevExpress library: the enumerations of the rich text control.
namespace DevExpress.XtraRichEdit
{
    /// <summary>Whether a document operation is allowed.</summary>
    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }

    /// <summary>Whether a ruler shows.</summary>
    public enum RichEditRulerVisibility { Auto, Visible, Hidden }

    /// <summary>Whether a scroll bar shows.</summary>
    public enum RichEditScrollbarVisibility { Auto, Visible, Hidden }

    /// <summary>How the document is laid out.</summary>
    public enum RichEditViewType { Simple, Draft, PrintLayout }
}
