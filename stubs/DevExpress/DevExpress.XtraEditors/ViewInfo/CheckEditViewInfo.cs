// Stands in for the DevExpress library: the layout of a check editor.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a check editor: the glyph and the caption beside it.</summary>
    public class CheckEditViewInfo : BaseEditViewInfo
    {
        internal const int GlyphSize = 13;

        /// <summary>Creates the layout of a check editor of the given settings.</summary>
        public CheckEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        /// <summary>The paint data of the glyph.</summary>
        public CheckObjectInfoArgs CheckInfo { get; } = new CheckObjectInfoArgs();

        /// <summary>Where the caption is drawn.</summary>
        internal Rectangle CaptionRect { get; private set; }

        /// <summary>The check state a value shows.</summary>
        internal static CheckState ToCheckState(object value, RepositoryItemCheckEdit item)
        {
            if (value is CheckState)
                return (CheckState)value;
            if (value is bool)
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            if (value == null || value is System.DBNull)
                return item != null && item.NullStyle == StyleIndeterminate.Unchecked ? CheckState.Unchecked : CheckState.Indeterminate;
            // Any other value shows as unchecked in this stub, because it ignores the repository
            // item's ValueChecked, ValueUnchecked and ValueGrayed. In DevExpress, a value equal to
            // one of those selects the matching state.
            return CheckState.Unchecked;
        }

        /// <inheritdoc />
        protected internal override void CalcViewInfo(Graphics g)
        {
            base.CalcViewInfo(g);
            var item = Item as RepositoryItemCheckEdit;
            Rectangle content = ContentRect;
            int glyphX;
            HorzAlignment alignment = item?.GlyphAlignment ?? HorzAlignment.Default;
            bool hasCaption = !string.IsNullOrEmpty(DisplayText);
            if (alignment == HorzAlignment.Center && !hasCaption)
                glyphX = content.X + (content.Width - GlyphSize) / 2;
            else if (alignment == HorzAlignment.Far)
                glyphX = content.Right - GlyphSize - 2;
            else
                glyphX = content.X + 2;
            var glyph = new Rectangle(glyphX, content.Y + (content.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
            CheckInfo.GlyphRect = glyph;
            CheckInfo.Bounds = content;
            CheckInfo.CheckState = ToCheckState(EditValue, item);
            CheckInfo.State = State;
            CheckInfo.Appearance = Appearance;
            CheckInfo.CheckStyle = item?.CheckStyle ?? CheckStyles.Standard;
            CheckInfo.PictureChecked = item?.PictureChecked;
            CheckInfo.PictureUnchecked = item?.PictureUnchecked;
            CaptionRect = alignment == HorzAlignment.Far
                ? new Rectangle(content.X, content.Y, glyph.X - content.X - 3, content.Height)
                : new Rectangle(glyph.Right + 3, content.Y, content.Right - glyph.Right - 3, content.Height);
        }

        /// <inheritdoc />
        public override void Offset(int x, int y)
        {
            base.Offset(x, y);
            CheckInfo.GlyphRect = move(CheckInfo.GlyphRect, x, y);
            CheckInfo.Bounds = move(CheckInfo.Bounds, x, y);
            CaptionRect = move(CaptionRect, x, y);
        }
    }

    /// <summary>The layout of a picture editor: the image, centred and shrunk to fit.</summary>
    internal class PictureEditViewInfo : BaseEditViewInfo
    {
        public PictureEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        internal Image Image => EditValue as Image;

        internal Rectangle ImageRect { get; private set; }

        protected internal override void CalcViewInfo(Graphics g)
        {
            base.CalcViewInfo(g);
            Image image = Image;
            if (image == null)
            {
                ImageRect = Rectangle.Empty;
                return;
            }
            Rectangle content = ContentRect;
            Size size = image.Size;
            // This stub always scales an image larger than the content area down to fit, keeping
            // its aspect ratio, and draws smaller images at full size. The DevExpress picture
            // editor picks the fit by the repository item's SizeMode instead.
            if (size.Width > content.Width || size.Height > content.Height)
            {
                float scale = System.Math.Min((float)content.Width / size.Width, (float)content.Height / size.Height);
                size = new Size((int)(size.Width * scale), (int)(size.Height * scale));
            }
            ImageRect = new Rectangle(content.X + (content.Width - size.Width) / 2, content.Y + (content.Height - size.Height) / 2, size.Width, size.Height);
        }

        public override void Offset(int x, int y)
        {
            base.Offset(x, y);
            ImageRect = move(ImageRect, x, y);
        }
    }

    /// <summary>Hit testing of a check glyph.</summary>
    public class CheckObjectViewInfo
    {
        private readonly CheckObjectInfoArgs _args;

        internal CheckObjectViewInfo(CheckObjectInfoArgs args)
        {
            _args = args;
        }

        /// <summary>Whether a point lies on the glyph.</summary>
        public bool HitTest(Point p)
        {
            return _args.GlyphRect.Contains(p);
        }
    }
}
