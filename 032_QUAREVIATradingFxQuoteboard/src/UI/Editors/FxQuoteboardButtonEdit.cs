/*
 * A DevExpress button editor whose editor type name ties it to
 * FxQuoteboardRepositoryItemButtonEdit, so its view info and painter come from that registration.
 * It claims Ctrl+A and the arrow keys as input keys. On a left mouse down inside its bounds it
 * asks its view info for a hit and presses the hit button directly.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    internal sealed class FxQuoteboardButtonEdit : ButtonEdit
    {
        #region · Constructor(s) ·

        /// <summary>
        /// Registration runs before the type is first used, so the name returned by EditorTypeName
        /// is already known to the editor registry.
        /// </summary>
        static FxQuoteboardButtonEdit()
        {
            FxQuoteboardRepositoryItemButtonEdit.Register();
        }

        public override string EditorTypeName
        {
            get { return FxQuoteboardRepositoryItemButtonEdit.CUSTOM_EDIT_NAME; }
        }

        public new FxQuoteboardRepositoryItemButtonEdit Properties
        {
            // Is null when the properties object is some other repository item type.
            get { return base.Properties as FxQuoteboardRepositoryItemButtonEdit; }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData.HasFlag(Keys.Control) && keyData.HasFlag(Keys.A)) || keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right)
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Parent == null)
            {
                return;
            }
            // Refreshes the view info state before hit testing. With
            // FxQuoteboardButtonEditViewInfo, any point inside Bounds hits the first right button,
            // so a left click anywhere in the editor presses it.
            UpdateViewInfoState();
            if (e.Button != MouseButtons.Left || !ViewInfo.Bounds.Contains(e.Location))
            {
                return;
            }

            var info = ViewInfo.CalcHitInfo(new Point(e.X, e.Y));
            if (AllowButtonPress && ViewInfo.CanPress(info))
            {
                ViewInfo.PressedInfo = info;
                RefreshVisualLayout();
                OnPressButton(info.HitObject as DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs);
            }
        }

        #endregion
    }
}
