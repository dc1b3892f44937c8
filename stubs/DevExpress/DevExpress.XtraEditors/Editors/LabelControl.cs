// Stands in for the DevExpress library: a label painted with an appearance.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>A label: its text in the appearance's font, colour and text options, optionally followed by a line.</summary>
    public class LabelControl : BaseStyleControl
    {
        private bool _allowHtmlString;
        private bool _lineVisible;

        /// <summary>Creates a label without border or background.</summary>
        public LabelControl()
        {
            BorderStyle = BorderStyles.NoBorder;
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
            TabStop = false;
        }

        /// <summary>Whether the text may carry HTML tags; the tags are left out and &lt;br&gt; breaks the line.</summary>
        public bool AllowHtmlString { get => _allowHtmlString; set { _allowHtmlString = value; Invalidate(); } }

        /// <summary>Whether a line follows the text to the right edge.</summary>
        public bool LineVisible { get => _lineVisible; set { _lineVisible = value; Invalidate(); } }

        /// <summary>The text as drawn.</summary>
        internal string DisplayText
        {
            get
            {
                string text = Text ?? string.Empty;
                if (!_allowHtmlString)
                    return text;
                text = Regex.Replace(text, @"<br\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase);
                return Regex.Replace(text, @"<[^>]*>", string.Empty);
            }
        }

        /// <inheritdoc />
        public override Size GetPreferredSize(Size proposedSize)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                int width = proposedSize.Width > 0 && proposedSize.Width < int.MaxValue / 2 ? proposedSize.Width : int.MaxValue;
                SizeF size = g.MeasureString(DisplayText, Appearance.GetFont(), width, Appearance.GetStringFormat());
                return new Size((int)Math.Ceiling(size.Width) + Padding.Horizontal, (int)Math.Ceiling(size.Height) + Padding.Vertical);
            }
        }

        /// <inheritdoc />
        protected override BaseControlPainter CreatePainter()
        {
            return new LabelControlPainter();
        }

        /// <inheritdoc />
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (AutoSize)
                Size = GetPreferredSize(Size.Empty);
            Invalidate();
        }

        /// <summary>Paints a label.</summary>
        private sealed class LabelControlPainter : BaseControlPainter
        {
            protected override void DrawContent(ControlGraphicsInfoArgs info)
            {
                base.DrawContent(info);
                var label = (LabelControl)info.ViewInfo.OwnerControl;
                var appearance = info.ViewInfo.Appearance;
                Rectangle bounds = info.ViewInfo.ClientRect;
                string text = label.DisplayText;
                Color fore = label.Enabled ? appearance.GetForeColor() : SystemColors.GrayText;
                using (StringFormat format = appearance.GetStringFormat())
                    info.Graphics.DrawString(text, appearance.GetFont(), info.Cache.GetSolidBrush(fore), bounds, format);
                if (!label.LineVisible)
                    return;
                SizeF size = info.Graphics.MeasureString(text, appearance.GetFont());
                int x = bounds.X + (int)Math.Ceiling(size.Width) + 4;
                int y = bounds.Y + bounds.Height / 2;
                if (x < bounds.Right)
                    info.Graphics.DrawLine(info.Cache.GetPen(SystemColors.ControlDark), x, y, bounds.Right - 1, y);
            }
        }
    }
}
