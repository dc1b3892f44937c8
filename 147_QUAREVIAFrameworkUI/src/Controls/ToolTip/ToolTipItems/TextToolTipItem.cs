using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems
{
    /// <summary>
    /// A text line (or wrapped paragraph) of a tooltip.
    /// </summary>
    public class TextToolTipItem : ToolTipItemBase
    {
        /// <summary>
        /// Colours of a text item.
        /// </summary>
        public enum ColorSchema
        {
            /// <summary>The tooltip's text colour on the tooltip's background.</summary>
            Default,

            /// <summary>The item's <see cref="TextColor"/>, or the tooltip's text colour when it is empty.</summary>
            Custom,

            /// <summary>The item's <see cref="TextColor"/> on the tooltip's background.</summary>
            NoncustomScheme,

            /// <summary>The tooltip's text colour on a white gradient.</summary>
            WhiteGradient
        }

        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
        private Color _textColor = Color.Empty;
        private ColorSchema _textColorSchema = ColorSchema.Default;
        private Padding _textPadding = new Padding(2);

        /// <summary>Creates an empty item.</summary>
        public TextToolTipItem()
        {
            AutoSize = true;
        }

        /// <summary>Creates an item showing <paramref name="text"/>.</summary>
        public TextToolTipItem(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>Gets or sets where the text sits in the item.</summary>
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set { _textAlign = value; Invalidate(); }
        }

        /// <summary>Gets or sets the text colour of the custom schemes.</summary>
        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; Invalidate(); }
        }

        /// <summary>Gets or sets the colours of the item.</summary>
        public ColorSchema TextColorSchema
        {
            get { return _textColorSchema; }
            set { _textColorSchema = value; Invalidate(); }
        }

        /// <summary>Gets or sets the space around the text.</summary>
        public Padding TextPadding
        {
            get { return _textPadding; }
            set { _textPadding = value; adjustSize(); }
        }

        /// <summary>
        /// Returns the size of the text (wrapped at <see cref="Control.MaximumSize"/>) plus the padding.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int maxWidth = MaximumSize.Width > 0 ? MaximumSize.Width - _textPadding.Horizontal : int.MaxValue;
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Math.Max(1, maxWidth), int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            return new Size(text.Width + _textPadding.Horizontal, text.Height + _textPadding.Vertical);
        }

        /// <inheritdoc/>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            adjustSize();
            Invalidate();
        }

        /// <inheritdoc/>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            adjustSize();
        }

        /// <summary>
        /// Paints the background of the scheme and the text.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_textColorSchema == ColorSchema.WhiteGradient && Width > 0 && Height > 0)
            {
                using (var brush = new LinearGradientBrush(ClientRectangle, Color.White, Color.FromArgb(228, 229, 240), LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }

            Color color;
            switch (_textColorSchema)
            {
                case ColorSchema.Custom:
                case ColorSchema.NoncustomScheme:
                    color = _textColor.IsEmpty ? ForeColor : _textColor;
                    break;
                default:
                    color = ForeColor;
                    break;
            }

            Rectangle bounds = Rectangle.FromLTRB(_textPadding.Left, _textPadding.Top,
                ClientSize.Width - _textPadding.Right, ClientSize.Height - _textPadding.Bottom);
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, color, getFlags(_textAlign));
        }

        private void adjustSize()
        {
            if (AutoSize)
            {
                Size = GetPreferredSize(Size.Empty);
            }
            Invalidate();
        }

        private static TextFormatFlags getFlags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix;
            switch (alignment)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleCenter: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                default: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
        }
    }
}
