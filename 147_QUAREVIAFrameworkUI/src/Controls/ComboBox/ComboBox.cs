using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Styles;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// The client's combo box: a <see cref="DropDownList"/> that by default also takes typed text,
    /// with a hint text for the empty box, a clear mark, its own text region colours and a
    /// read-only mode.
    /// </summary>
    public class ComboBox : DropDownList
    {
        private const int CLEAR_MARK_WIDTH = 14;
        private const int THUMB_WIDTH = 16;

        private bool _clearMarkVisible;
        private string _initialText;
        private AlgorythmicButtonStyle _textRegionStyle;
        private bool _forceFocusRectangle;
        private bool _readOnly;

        /// <summary>
        /// Creates a combo box that takes typed text.
        /// </summary>
        public ComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Gets or sets whether a clear mark is shown in a box with a selection; clicking it clears
        /// the selection.
        /// </summary>
        [DefaultValue(false)]
        public bool ClearMarkVisible
        {
            get { return _clearMarkVisible; }
            set { _clearMarkVisible = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the grey hint shown while the box is empty.
        /// </summary>
        [DefaultValue(null)]
        public string InitialText
        {
            get { return _initialText; }
            set { _initialText = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the colours of the text region (the box face); the box gradients are used
        /// when null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlgorythmicButtonStyle TextRegionStyle
        {
            get { return _textRegionStyle; }
            set { _textRegionStyle = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets whether the focus rectangle is drawn even when the system hides focus cues.
        /// </summary>
        [DefaultValue(false)]
        public bool ForceFocusRectangle
        {
            get { return _forceFocusRectangle; }
            set { _forceFocusRectangle = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets whether the user cannot change the text or open the list.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; Invalidate(); }
        }

        /// <summary>
        /// A read-only box does not open its list.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (_readOnly)
            {
                BeginInvoke(new MethodInvoker(CloseDropDown));
            }
        }

        /// <summary>
        /// A read-only box ignores typed characters.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_readOnly)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// A read-only box ignores the keys that change the text or the selection.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_readOnly && (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down
                              || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.F4))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <inheritdoc/>
        protected override bool ForcesFocusRectangle
        {
            get { return _forceFocusRectangle; }
        }

        /// <summary>
        /// Uses the text region colours when they are set.
        /// </summary>
        protected override DoubleColor GetFaceGradient()
        {
            if (_textRegionStyle == null || !Enabled)
            {
                return base.GetFaceGradient();
            }

            Color color = DroppedDown ? _textRegionStyle.PressedBackColor
                : (IsMouseOver ? _textRegionStyle.MouseOverBackColor : _textRegionStyle.BackColor);
            return new DoubleColor(color, color);
        }

        /// <summary>
        /// Shows the hint while the box is empty.
        /// </summary>
        protected override string GetBoxText()
        {
            string text = base.GetBoxText();
            return string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(_initialText) ? _initialText : text;
        }

        /// <summary>
        /// Paints the box, then the hint colour and the clear mark.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_clearMarkVisible && SelectedIndex >= 0 && Enabled)
            {
                Rectangle mark = getClearMarkBounds();
                using (var pen = new Pen(ForeColor, 1.5f))
                {
                    int size = 6;
                    int left = mark.X + (mark.Width - size) / 2;
                    int top = mark.Y + (mark.Height - size) / 2;
                    e.Graphics.DrawLine(pen, left, top, left + size, top + size);
                    e.Graphics.DrawLine(pen, left, top + size, left + size, top);
                }
            }
        }

        /// <summary>
        /// A click on the clear mark clears the selection instead of opening the list.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_clearMarkVisible && SelectedIndex >= 0 && e.Button == MouseButtons.Left && getClearMarkBounds().Contains(e.Location))
            {
                SelectedIndex = -1;
                OnSelectionChangeCommitted(EventArgs.Empty);
                return;
            }
            base.OnMouseDown(e);
        }

        private Rectangle getClearMarkBounds()
        {
            Rectangle client = ClientRectangle;
            return new Rectangle(client.Right - THUMB_WIDTH - CLEAR_MARK_WIDTH, client.Top, CLEAR_MARK_WIDTH, client.Height);
        }
    }
}
