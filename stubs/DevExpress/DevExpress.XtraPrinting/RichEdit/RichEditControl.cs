// Stands in for the DevExpress library: a read-mostly rich text control.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraRichEdit.API.Native;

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

    /// <summary>A rich text control that shows a document built from HTML and raises clicks on its links.</summary>
    public class RichEditControl : System.Windows.Forms.Control
    {
        /// <summary>Raised when a link is clicked.</summary>
        public event HyperlinkClickEventHandler HyperlinkClick;

        /// <summary>The document shown.</summary>
        public Document Document { get; } = new Document();

        /// <summary>The options.</summary>
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();

        /// <summary>The views and their settings.</summary>
        public RichEditViews Views { get; } = new RichEditViews();

        /// <summary>The view the document is laid out in.</summary>
        public RichEditViewType ActiveViewType { get; set; }

        /// <summary>The border.</summary>
        public BorderStyles BorderStyle { get; set; }

        /// <summary>Whether the document can be edited.</summary>
        public bool ReadOnly { get; set; }

        internal void OnHyperlinkClick(HyperlinkClickEventArgs e)
        {
            HyperlinkClick?.Invoke(this, e);
        }
    }

    /// <summary>The options of a rich text control.</summary>
    public class RichEditControlOptions
    {
        /// <summary>Automatic corrections while typing.</summary>
        public AutoCorrectOptions AutoCorrect { get; } = new AutoCorrectOptions();

        /// <summary>Which operations are allowed.</summary>
        public BehaviorOptions Behavior { get; } = new BehaviorOptions();

        /// <summary>The horizontal ruler.</summary>
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();

        /// <summary>The vertical ruler.</summary>
        public RulerOptions VerticalRuler { get; } = new RulerOptions();

        /// <summary>The horizontal scroll bar.</summary>
        public ScrollbarOptions HorizontalScrollbar { get; } = new ScrollbarOptions();

        /// <summary>The vertical scroll bar.</summary>
        public ScrollbarOptions VerticalScrollbar { get; } = new ScrollbarOptions();

        /// <summary>How links react.</summary>
        public HyperlinkOptions Hyperlinks { get; } = new HyperlinkOptions();

        /// <summary>Automatic corrections while typing.</summary>
        public class AutoCorrectOptions
        {
            /// <summary>Whether typed addresses become links.</summary>
            public bool DetectUrls { get; set; } = true;

            /// <summary>Whether text is replaced while typing.</summary>
            public bool ReplaceTextAsYouType { get; set; } = true;
        }

        /// <summary>Which operations are allowed.</summary>
        public class BehaviorOptions
        {
            public DocumentCapability CreateNew { get; set; }
            public DocumentCapability Drag { get; set; }
            public DocumentCapability Drop { get; set; }
            public DocumentCapability Open { get; set; }
            public DocumentCapability Paste { get; set; }
            public DocumentCapability Printing { get; set; }
            public DocumentCapability Save { get; set; }
            public DocumentCapability SaveAs { get; set; }
            public DocumentCapability ShowPopupMenu { get; set; }
            public DocumentCapability Zooming { get; set; }
        }

        /// <summary>A ruler.</summary>
        public class RulerOptions
        {
            /// <summary>Whether it shows.</summary>
            public RichEditRulerVisibility Visibility { get; set; }
        }

        /// <summary>A scroll bar.</summary>
        public class ScrollbarOptions
        {
            /// <summary>Whether it shows.</summary>
            public RichEditScrollbarVisibility Visibility { get; set; }
        }

        /// <summary>How links react.</summary>
        public class HyperlinkOptions
        {
            /// <summary>The keys to hold for a click to follow a link.</summary>
            public Keys ModifierKeys { get; set; } = Keys.Control;

            /// <summary>Whether a link shows its target as a tooltip.</summary>
            public bool ShowToolTip { get; set; } = true;
        }
    }

    /// <summary>The views of a rich text control.</summary>
    public class RichEditViews
    {
        /// <summary>The simple view.</summary>
        public SimpleView SimpleView { get; } = new SimpleView();
    }

    /// <summary>The simple view: the document without pages.</summary>
    public class SimpleView
    {
        /// <summary>The background colour.</summary>
        public System.Drawing.Color BackColor { get; set; } = System.Drawing.SystemColors.Window;

        /// <summary>The space around the text.</summary>
        public Padding Padding { get; set; }
    }
}
