// Stands in for the DevExpress library: the options of the rich text control.
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit
{
    /// <summary>The options of a rich text control.</summary>
    public class RichEditControlOptions
    {
        /// <summary>Automatic corrections while typing.</summary>
        public AutoCorrectOptions AutoCorrect { get; } = new AutoCorrectOptions();

        /// <summary>Which operations are allowed.</summary>
        public BehaviorOptions Behavior { get; } = new BehaviorOptions();

        /// <summary>The horizontal ruler; the control shows none.</summary>
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();

        /// <summary>The vertical ruler; the control shows none.</summary>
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
}
