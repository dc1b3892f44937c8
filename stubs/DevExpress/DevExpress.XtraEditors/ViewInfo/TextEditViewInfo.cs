// Stands in for the DevExpress library: the layout of a text editor.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a text editor: where the text is drawn, or where its text box goes while editing.</summary>
    public class TextEditViewInfo : BaseEditViewInfo
    {
        private static readonly TextOptions TextDefaults = new TextOptions(HorzAlignment.Near, VertAlignment.Center, WordWrap.NoWrap, Trimming.Default);

        /// <summary>Creates the layout of a text editor of the given settings.</summary>
        public TextEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        /// <summary>Whether the text is drawn, which it is unless the editor's text box shows it.</summary>
        public bool AllowDrawText
        {
            get
            {
                var edit = OwnerControl as TextEdit;
                return edit == null || !edit.IsMaskBoxVisible;
            }
        }

        /// <summary>Whether the editor's text box may show.</summary>
        public bool AllowMaskBox
        {
            get
            {
                var buttonItem = Item as RepositoryItemButtonEdit;
                return buttonItem == null || buttonItem.TextEditStyle != TextEditStyles.HideTextEditor;
            }
        }

        /// <summary>The text options a text editor uses where its appearance leaves the default: near, centred, unwrapped.</summary>
        public TextOptions DefaultTextOptions => TextDefaults;

        /// <summary>Where the text box goes.</summary>
        internal Rectangle MaskBoxRect
        {
            get
            {
                Rectangle r = GetTextBounds();
                int height = Appearance.GetFont().Height + 1;
                if (r.Height > height)
                    r = new Rectangle(r.X, r.Y + (r.Height - height) / 2, r.Width, height);
                return r;
            }
        }

        /// <summary>Measures text in the editor's font and text options; 0 or less is no width limit.</summary>
        protected virtual Size CalcTextSizeCore(GraphicsCache cache, string text, int maxWidth)
        {
            StringFormat format = Appearance.GetTextOptions().GetStringFormat(DefaultTextOptions);
            return Size.Ceiling(XPaint.Graphics.CalcTextSize(cache.Graphics, text, Appearance.GetFont(), format, maxWidth));
        }

        /// <inheritdoc />
        protected internal override int CalcMinHeight(GraphicsCache cache)
        {
            return CalcTextSizeCore(cache, "Wg", 0).Height + 2 * BorderWidth + 4;
        }

        /// <inheritdoc />
        protected internal override int CalcBestFitWidth(GraphicsCache cache)
        {
            return CalcTextSizeCore(cache, DisplayText, 0).Width + 2 * BorderWidth + 6 + (Bounds.Width - ContentRect.Width - 2 * BorderWidth);
        }

        /// <inheritdoc />
        public override EditHitInfo CalcHitInfo(Point p)
        {
            var info = base.CalcHitInfo(p);
            if (AllowMaskBox && ContentRect.Contains(p))
                info.SetHitTest(EditHitTest.MaskBox);
            return info;
        }
    }
}
