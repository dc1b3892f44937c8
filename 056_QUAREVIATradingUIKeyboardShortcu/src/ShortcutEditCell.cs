/*
 * A grid cell for editing a keyboard shortcut, hosting a ShortcutEditBox that is shown only while
 * the cell is being edited. The rest of the time the cell paints the box's text itself, using the
 * chosen font style, the grid's fore color and an alignment built from the cell and box settings.
 * DisplayControl switches between the two modes: DoEnter sets it true, while OnLeave and the
 * hosted box losing focus set it false. Value reads and writes the box's Shortcut, and the box's
 * ShortcutChanged event, subscribed in OnAdded and removed in OnRemoving, becomes OnValueChanged.
 * Focus and visibility changes on the box are posted with BeginInvoke, so they run after the
 * current message.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.UIshell;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    public class ShortcutEditCell : FocusableControlHostCell
    {
        public ShortcutEditCell()
            : base(new ShortcutEditBox())
        {
            // The cell starts in painted-text mode, and BottomCenter puts getTextContentAlignment
            // on its bottom row unless the alignment is changed.
            DisplayControl = false;
            ContentAlignment = ContentAlignment.BottomCenter;
        }

        // text font style
        private const FontStyle DEFAULT_FONT_STYLE = FontStyle.Regular;
        public FontStyle FontStyle
        {
            get => _fontStyle;
            set
            {
                // Same-value assignments return early, so no repaint is queued.
                if (_fontStyle == value)
                    return;

                _fontStyle = value;
                Invalidate();
            }
        }
        public void ResetFontStyle() { FontStyle = DEFAULT_FONT_STYLE; }
        private FontStyle _fontStyle;

        // Text label
        public string DisplayText
        {
            get => Control.Text;
            set
            {
                if (Control.Text == value)
                    return;

                Control.Text = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The constructor always hosts a ShortcutEditBox, so this cast holds for the cell's
        /// lifetime.
        /// </summary>
        protected ShortcutEditBox Control => (ShortcutEditBox)base.Control;

        protected override void OnHostedControlLostFocus()
        {
            DisplayControl = false;
            base.OnHostedControlLostFocus();
        }

        protected override void FocusHostedControl()
        {
            // Focus is posted rather than called directly and skipped when the box already has it,
            // so repeated requests don't queue redundant calls.
            if (!Control.Focused)
                Control.BeginInvoke(new MethodInvoker(() => Control.Focus()));
        }

        protected override Size GetControlSize()
        {
            Size controlSize = base.GetControlSize();
            // The control takes the cell's full width less horizontal padding but keeps the base
            // height; for example, width 200 with padding 4 on each side gives 192.
            return new Size(Bounds.Width - Padding.Horizontal, controlSize.Height);
        }

        protected override void OnControlHostingCore()
        {
            base.OnControlHostingCore();

            Control.IsTabInputKey = true;
        }

        protected override void AssignControlBackColor()
        {
            // An empty cell BackColor means the box goes back to its own default color instead of
            // copying an empty value.
            if (!BackColor.IsEmpty)
                Control.BackColor = BackColor;
            else
                Control.ResetBackColor();
        }

        protected override void OnDisplayControlChanged()
        {
            // A tooltip is hidden as soon as the control stops being visible, before the base
            // class reacts.
            if (!IsControlVisible())
                HideTooltip();

            base.OnDisplayControlChanged();
        }

        protected override void UpdateControlVisibility()
        {
            bool controlVisible = IsControlVisible();
            // The new visibility is captured in a local and posted only when it differs from the
            // current one.
            if (Control.Visible != controlVisible)
                Control.BeginInvoke(new MethodInvoker(() => Control.Visible = controlVisible));
        }

        public override object Value
        {
            get => Control.Shortcut;
            set
            {
                // The value must be a boxed Keys; null throws on unboxing.
                Keys shortcut = (Keys)value;
                if (Control.Shortcut == shortcut)
                    return;

                Control.Shortcut = shortcut;
                Invalidate();
            }
        }

        protected override void OnAdded(VerticalGridControl grid)
        {
            base.OnAdded(grid);
            // Pairs with the unsubscribe in OnRemoving, so a removed cell no longer raises value
            // changes.
            Control.ShortcutChanged += handleShortcutChanged;
        }

        protected override void OnRemoving(VerticalGridControl grid)
        {
            Control.ShortcutChanged -= handleShortcutChanged;
            base.OnRemoving(grid);
        }

        protected override Color PaintBackColor
        {
            get
            {
                // An explicit cell BackColor overrides the base class's paint color.
                if (!base.BackColor.IsEmpty)
                    return base.BackColor;

                return base.PaintBackColor;
            }
        }

        internal static readonly Padding TextPadding = new Padding(6, 2, 6, 5);

        protected override void OnPaint(PaintEventArgs e, Rectangle cellRect)
        {
            // While editing, the base class paints the hosted control and none of the text drawing
            // below runs.
            if (DisplayControl)
            {
                base.OnPaint(e, cellRect);
                return;
            }

            if (!e.ClipRectangle.IntersectsWith(cellRect))
                return;

            // The text box is the control bounds shrunk by TextPadding (6 left and right, 2 top, 5
            // bottom), drawn on one line with trimming and with prefix characters shown literally.
            Rectangle textRect = GetControlBounds().Contract(TextPadding);
            QUAREVIA.Framework.UI.Controls.Utility.ControlPaint.DrawTextGDI(e.Graphics
                , Control.Text
                , ParentRow.Grid.GetFontVariation(_fontStyle)
                , textRect
                , ParentRow.Grid.ForeColor
                , getTextContentAlignment()
                , false//multiline
                , true//trimming
                , true//noPrefix
                , false
                );
        }

        protected override void DoEnter()
        {
            // DisplayControl is set before base.DoEnter, so the base entry logic sees the control
            // as displayed.
            DisplayControl = true;
            base.DoEnter();
        }

        protected override void OnLeave()
        {
            DisplayControl = false;

            base.OnLeave();
        }

        private ContentAlignment getTextContentAlignment()
        {
            // The vertical part of the cell's ContentAlignment is combined with the box's
            // horizontal TextAlign; for example, MiddleRight with Center gives MiddleCenter.
            // Anything not Top or Middle falls through to the bottom row, so the default
            // BottomCenter with Left gives BottomLeft.
            if (ContentAlignment == ContentAlignment.TopLeft
                || ContentAlignment == ContentAlignment.TopCenter
                || ContentAlignment == ContentAlignment.TopRight)
            {
                switch (Control.TextAlign)
                {
                    case HorizontalAlignment.Left: return ContentAlignment.TopLeft;
                    case HorizontalAlignment.Center: return ContentAlignment.TopCenter;
                    case HorizontalAlignment.Right: return ContentAlignment.TopRight;
                }
            }
                
            if (ContentAlignment == ContentAlignment.MiddleLeft
                || ContentAlignment == ContentAlignment.MiddleCenter
                || ContentAlignment == ContentAlignment.MiddleRight)
            {
                switch (Control.TextAlign)
                {
                    case HorizontalAlignment.Left: return ContentAlignment.MiddleLeft;
                    case HorizontalAlignment.Center: return ContentAlignment.MiddleCenter;
                    case HorizontalAlignment.Right: return ContentAlignment.MiddleRight;
                }
            }
                
            switch (Control.TextAlign)
            {
                case HorizontalAlignment.Right: return ContentAlignment.BottomRight;
                case HorizontalAlignment.Center: return ContentAlignment.BottomCenter;
                default: return ContentAlignment.BottomLeft;
            }
        }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            // The cell takes focus first, so the base click handling runs on a focused cell.
            Focus();
            base.OnMouseClick(e);
        }

        private void handleShortcutChanged(object sender, System.EventArgs eventArgs)
        {
            // Edits in the box are reported as changes of the cell's Value.
            OnValueChanged();
        }
    }
}
