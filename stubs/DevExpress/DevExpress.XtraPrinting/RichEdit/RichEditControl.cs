// Stands in for the DevExpress library: a rich text control over a Windows Forms RichTextBox.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    /// <summary>
    /// A rich text control: its document shows in a <see cref="RichTextBox"/> that fills it, inside
    /// the padding of the simple view. A click on a link raises <see cref="HyperlinkClick"/>
    /// when the modifier keys of the link options are held.
    /// </summary>
    public class RichEditControl : System.Windows.Forms.Control
    {
        private readonly RichTextBox _textBox;
        private BorderStyles _borderStyle;

        /// <summary>Creates an empty control.</summary>
        public RichEditControl()
        {
            _textBox = new RichTextBox
            {
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                DetectUrls = false,
                HideSelection = true
            };
            _textBox.MouseUp += onTextBoxMouseUp;
            _textBox.MouseMove += onTextBoxMouseMove;
            Controls.Add(_textBox);
            Document = new Document(_textBox);
            // The text box drops the formatting of earlier text while its window is made, so the
            // document is built again once that is done.
            _textBox.HandleCreated += (sender, e) => _textBox.BeginInvoke(new MethodInvoker(Document.Render));
            Views = new RichEditViews(this);
        }

        /// <summary>Raised when a link is clicked.</summary>
        public event HyperlinkClickEventHandler HyperlinkClick;

        /// <summary>The document shown.</summary>
        public Document Document { get; }

        /// <summary>The options.</summary>
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();

        /// <summary>The views and their settings.</summary>
        public RichEditViews Views { get; }

        /// <summary>The view the document is laid out in; every view shows the text without pages.</summary>
        public RichEditViewType ActiveViewType { get; set; }

        /// <summary>The border.</summary>
        public BorderStyles BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                _textBox.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None
                    : value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        /// <summary>Whether the document can be edited.</summary>
        public bool ReadOnly
        {
            get => _textBox.ReadOnly;
            set => _textBox.ReadOnly = value;
        }

        /// <summary>The text of the document.</summary>
        public override string Text
        {
            get => _textBox.Text;
            set => _textBox.Text = value;
        }

        /// <summary>Applies the view and options before the control shows.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyOptions();
        }

        /// <summary>Sets the text box from the view and the options.</summary>
        internal void ApplyOptions()
        {
            SimpleView view = Views.SimpleView;
            _textBox.BackColor = view.BackColor;
            BackColor = view.BackColor;
            PerformLayout();
            bool vertical = Options.VerticalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
            bool horizontal = Options.HorizontalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
            _textBox.ScrollBars = vertical && horizontal ? RichTextBoxScrollBars.Both
                : vertical ? RichTextBoxScrollBars.Vertical : horizontal ? RichTextBoxScrollBars.Horizontal : RichTextBoxScrollBars.None;
            _textBox.WordWrap = !horizontal;
            _textBox.DetectUrls = Options.AutoCorrect.DetectUrls;
            _textBox.AllowDrop = Options.Behavior.Drop != DocumentCapability.Disabled;
            _textBox.EnableAutoDragDrop = Options.Behavior.Drag != DocumentCapability.Disabled;
        }

        /// <summary>Places the text box inside the padding of the simple view.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Views == null)
                return;
            Padding padding = Views.SimpleView.Padding;
            Rectangle client = ClientRectangle;
            _textBox.Bounds = new Rectangle(client.X + padding.Left, client.Y + padding.Top,
                Math.Max(0, client.Width - padding.Horizontal), Math.Max(0, client.Height - padding.Vertical));
        }

        private void onTextBoxMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || ModifierKeys != Options.Hyperlinks.ModifierKeys)
                return;
            Hyperlink hyperlink = hyperlinkAt(e.Location);
            if (hyperlink != null)
                HyperlinkClick?.Invoke(this, new HyperlinkClickEventArgs(hyperlink));
        }

        private void onTextBoxMouseMove(object sender, MouseEventArgs e)
        {
            _textBox.Cursor = hyperlinkAt(e.Location) != null ? Cursors.Hand : Cursors.IBeam;
        }

        private Hyperlink hyperlinkAt(Point location)
        {
            if (Document.Hyperlinks.Count == 0 || _textBox.TextLength == 0)
                return null;
            int index = _textBox.GetCharIndexFromPosition(location);
            Point start = _textBox.GetPositionFromCharIndex(index);
            // The text box gives the nearest character boundary; the character under the point starts at or before it.
            if (start.X > location.X && index > 0)
            {
                index--;
                start = _textBox.GetPositionFromCharIndex(index);
            }
            if (location.X < start.X || location.Y < start.Y)
                return null;
            return Document.FindHyperlink(index);
        }
    }
}
