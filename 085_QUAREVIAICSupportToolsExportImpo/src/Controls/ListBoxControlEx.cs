/*
 * Plain list box counterpart of CheckedListBoxControlEx, with the same highlight colors and
 * ellipsis trimming. Its view info picks the blue and white pair while the owner has focus and the
 * gray and black pair otherwise.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Text;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.ICSupportTools.ExportImport.Controls
{
    internal sealed class ListBoxControlEx : DevExpress.XtraEditors.ListBoxControl
    {
        public readonly Color HighlightBackColor = Color.FromArgb(82, 108, 139);
        public readonly Color InactiveHighlightBackColor = Color.FromArgb(221, 221, 221);
        public readonly Color HighlightForeColor = Color.White;
        public readonly Color InactiveHighlightForeColor = Color.Black;

        public ListBoxControlEx()
        {
            Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
        }

        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new ListBoxViewInfoEx(this);
        }

        internal new ListBoxViewInfoEx ViewInfo
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return base.ViewInfo as ListBoxViewInfoEx; }
        }
    }

    internal sealed class ListBoxViewInfoEx : DevExpress.XtraEditors.ViewInfo.BaseListBoxViewInfo
    {
        public ListBoxViewInfoEx(BaseListBoxControl listBox) : base(listBox)
        {
        }

        /// <summary>
        /// The owner must be a ListBoxControlEx, or this is null and both color overrides fail.
        /// </summary>
        internal new ListBoxControlEx OwnerControl => base.OwnerControl as ListBoxControlEx;

        protected override Color GetHighlightColor()
        {
            return OwnerControl.Focused ? OwnerControl.HighlightBackColor : OwnerControl.InactiveHighlightBackColor;
        }

        protected override Color GetHighlightTextColor()
        {
            return OwnerControl.Focused ? OwnerControl.HighlightForeColor : OwnerControl.InactiveHighlightForeColor;
        }
    }
}
