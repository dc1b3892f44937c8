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
    /// with a drop-down width that can follow its items, a hint text for the empty box, a clear
    /// mark, and a marker column in the list whose bullet shows the selected item.
    /// </summary>
    public class ComboBox : DropDownList
    {
        private const int MARKER_COLUMN_WIDTH = 14;
        private const int CLEAR_MARK_WIDTH = 14;
        private const int THUMB_WIDTH = 16;

        private bool _autoDropDownWidth = true;
        private int _maxAutoDropDownWidth;
        private bool _clearMarkVisible;
        private string _initialText;
        private bool _isMarkerColumnVisible;
        private bool _autoBullet;
        private AlgorythmicButtonStyle _textRegionStyle;
        private bool _forceFocusRectangle;

        /// <summary>
        /// Creates a combo box that takes typed text.
        /// </summary>
        public ComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Gets or sets whether the open list is as wide as its widest item (at least as wide as
        /// the box, at most <see cref="MaxAutoDropDownWidth"/>).
        /// </summary>
        [DefaultValue(true)]
        public bool AutoDropDownWidth
        {
            get { return _autoDropDownWidth; }
            set { _autoDropDownWidth = value; }
        }

        /// <summary>
        /// Gets or sets the largest width <see cref="AutoDropDownWidth"/> gives the list (0 for no limit).
        /// </summary>
        [DefaultValue(0)]
        public int MaxAutoDropDownWidth
        {
            get { return _maxAutoDropDownWidth; }
            set { _maxAutoDropDownWidth = Math.Max(0, value); }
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
        /// Gets or sets whether the list has a marker column at the left of its items.
        /// </summary>
        [DefaultValue(false)]
        public bool IsMarkerColumnVisible
        {
            get { return _isMarkerColumnVisible; }
            set { _isMarkerColumnVisible = value; }
        }

        /// <summary>
        /// Gets or sets whether the selected item shows a bullet in the marker column.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoBullet
        {
            get { return _autoBullet; }
            set { _autoBullet = value; }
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
        /// Widens the list to its items before it opens.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (!_autoDropDownWidth || Items.Count == 0)
            {
                return;
            }

            int widest = Items.Cast<object>()
                .Select(item => TextRenderer.MeasureText(GetItemText(item), Font).Width)
                .Max() + 8 + (_isMarkerColumnVisible ? MARKER_COLUMN_WIDTH : 0) + SystemInformation.VerticalScrollBarWidth;
            int width = Math.Max(Width, widest);
            if (_maxAutoDropDownWidth > 0)
            {
                width = Math.Min(width, Math.Max(Width, _maxAutoDropDownWidth));
            }
            DropDownWidth = width;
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

        /// <summary>
        /// Draws the marker column (with the bullet of the selected item) before the item.
        /// </summary>
        protected override void DrawDropDownItem(DrawItemEventArgs e, object item)
        {
            if (!_isMarkerColumnVisible)
            {
                base.DrawDropDownItem(e, item);
                return;
            }

            bool selected = (e.State & DrawItemState.Selected) != 0;
            using (var background = new SolidBrush(selected ? DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND : BackColor))
            {
                e.Graphics.FillRectangle(background, e.Bounds);
            }

            var comboBoxItem = item as ComboBoxItem;
            DrawSeparator(e.Graphics, e.Bounds, comboBoxItem != null ? comboBoxItem.Separator : SeparatorPosition.None);

            Color textColor = selected ? DefaultColors.TEXT_GLOBAL_COLOR_SELECTED : ForeColor;
            if (_autoBullet && e.Index == SelectedIndex)
            {
                int size = 5;
                using (var brush = new SolidBrush(textColor))
                {
                    e.Graphics.FillEllipse(brush, e.Bounds.X + (MARKER_COLUMN_WIDTH - size) / 2, e.Bounds.Y + (e.Bounds.Height - size) / 2, size, size);
                }
            }

            Rectangle textBounds = Rectangle.FromLTRB(e.Bounds.Left + MARKER_COLUMN_WIDTH, e.Bounds.Top, e.Bounds.Right - 2, e.Bounds.Bottom);
            TextRenderer.DrawText(e.Graphics, GetItemText(item), Font, textBounds, textColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        private Rectangle getClearMarkBounds()
        {
            Rectangle client = ClientRectangle;
            return new Rectangle(client.Right - THUMB_WIDTH - CLEAR_MARK_WIDTH, client.Top, CLEAR_MARK_WIDTH, client.Height);
        }
    }
}
