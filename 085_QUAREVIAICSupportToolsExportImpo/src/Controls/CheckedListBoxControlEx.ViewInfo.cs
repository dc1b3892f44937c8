/*
 * View info for CheckedListBoxControlEx. It chooses highlight colors by whether the owner has
 * focus and builds each row as a CheckedItemInfoEx. GetItemByIndex returns that type so the
 * handler can hit-test a row's check glyph through CheckViewInfo.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Text;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.ICSupportTools.ExportImport.Controls
{
    internal sealed class CheckedListBoxViewInfoEx : DevExpress.XtraEditors.ViewInfo.CheckedListBoxViewInfo
    {
        public CheckedListBoxViewInfoEx(CheckedListBoxControl listBox) : base(listBox)
        {
        }

        /// <summary>
        /// The owner must be a CheckedListBoxControlEx. Otherwise this is null and the color and
        /// item overrides fail.
        /// </summary>
        internal new CheckedListBoxControlEx OwnerControl => base.OwnerControl as CheckedListBoxControlEx;

        protected override Color GetHighlightColor()
        {
            return OwnerControl.Focused ? OwnerControl.HighlightBackColor : OwnerControl.InactiveHighlightBackColor;
        }

        protected override Color GetHighlightTextColor()
        {
            return OwnerControl.Focused ? OwnerControl.HighlightForeColor : OwnerControl.InactiveHighlightForeColor;
        }

        protected override ItemInfo CreateItemInfo(Rectangle bounds, object item, string text, int index)
        {
            // The text area is offset right by FullMarkWidth, then Bounds is set back to the full
            // row. Check-mark bounds come from the full row too. Index -1 gets Unchecked and
            // enabled without querying the owner.
            var info = new CheckedItemInfoEx(
                OffsetBounds(bounds, FullMarkWidth),
                item,
                text,
                index,
                index == -1 ? CheckState.Unchecked : OwnerControl.GetItemCheckState(index),
                index == -1 || OwnerControl.GetItemEnabledCore(index))
            {
                Bounds = bounds
            };
            UpdateCheckMarkBounds(info.CheckArgs, bounds);
            return info;
        }

        public new CheckedItemInfoEx GetItemByIndex(int index)
        {
            return (CheckedItemInfoEx)base.GetItemByIndex(index);
        }

        public class CheckedItemInfoEx : CheckedListBoxViewInfo.CheckedItemInfo
        {
            public CheckedItemInfoEx(Rectangle rect, object item, string text, int index, CheckState checkState, bool enabled)
                : base(rect, item, text, index, checkState, enabled)
            {
            }

            /// <summary>
            /// Exposed internally so the handler can call HitTest on a row's check glyph.
            /// </summary>
            internal new DevExpress.XtraEditors.ViewInfo.CheckObjectViewInfo CheckViewInfo => base.CheckViewInfo;

            /// <summary>
            /// Every item reports Enabled as true, whatever enabled flag was passed to the
            /// constructor.
            /// </summary>
            public override bool Enabled => true;
        }
    }
}
