// Stands in for the DevExpress library: the layout of a checked list box.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a checked list box: each item has a check glyph in a column at the left.</summary>
    public class CheckedListBoxViewInfo : BaseListBoxViewInfo
    {
        private const int GlyphSize = 13;
        private const int GlyphMargin = 3;
        private readonly CheckedListBoxControl _listBox;

        /// <summary>Creates the layout of a checked list box.</summary>
        public CheckedListBoxViewInfo(CheckedListBoxControl listBox)
            : base(listBox)
        {
            _listBox = listBox;
        }

        /// <summary>The checked list box laid out.</summary>
        protected internal new CheckedListBoxControl OwnerControl => _listBox;

        /// <summary>The width of the check column.</summary>
        public int FullMarkWidth => GlyphSize + 2 * GlyphMargin;

        /// <summary>Places the check glyph in the check column of an item's row.</summary>
        protected void UpdateCheckMarkBounds(CheckObjectInfoArgs args, Rectangle bounds)
        {
            args.Bounds = new Rectangle(bounds.X, bounds.Y, FullMarkWidth, bounds.Height);
            args.GlyphRect = new Rectangle(bounds.X + GlyphMargin, bounds.Y + (bounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
        }

        /// <inheritdoc />
        protected override ItemInfo CreateItemInfo(Rectangle bounds, object item, string text, int index)
        {
            var info = new CheckedItemInfo(OffsetBounds(bounds, FullMarkWidth), item, text, index,
                index == -1 ? CheckState.Unchecked : _listBox.GetItemCheckState(index),
                index == -1 || _listBox.GetItemEnabledCore(index))
            {
                Bounds = bounds
            };
            UpdateCheckMarkBounds(info.CheckArgs, bounds);
            return info;
        }

        /// <summary>The layout of one item with its check glyph.</summary>
        public class CheckedItemInfo : ItemInfo
        {
            /// <summary>Creates the layout of an item; <paramref name="rect"/> is where its text goes.</summary>
            public CheckedItemInfo(Rectangle rect, object item, string text, int index, CheckState checkState, bool enabled)
                : base(rect, item, text, index, enabled)
            {
                CheckArgs = new CheckObjectInfoArgs
                {
                    CheckState = checkState,
                    State = enabled ? ObjectState.Normal : ObjectState.Disabled
                };
                CheckViewInfo = new CheckObjectViewInfo(CheckArgs);
            }

            /// <summary>The paint data of the check glyph.</summary>
            public CheckObjectInfoArgs CheckArgs { get; }

            /// <summary>Hit testing of the check glyph.</summary>
            protected internal CheckObjectViewInfo CheckViewInfo { get; }
        }
    }
}
