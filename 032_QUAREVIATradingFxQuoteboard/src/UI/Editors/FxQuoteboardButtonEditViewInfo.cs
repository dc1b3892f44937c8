/*
 * Extends the button editor's view info so that any point inside the editor counts as a hit on its
 * first right button. It also exposes the owning control publicly so painters can walk up to the
 * hosting FxQuoteboardControl.
 */
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    internal sealed class FxQuoteboardButtonEditViewInfo : ButtonEditViewInfo
    {
        #region · Constructor(s) ·

        public FxQuoteboardButtonEditViewInfo(RepositoryItem item) : base(item)
        {
        }

        public new BaseControl OwnerControl
        {
            get { return base.OwnerControl; }
        }

        /// <summary>
        /// Points outside Bounds, and editors with no right buttons, keep the base result.
        /// </summary>
        public override EditHitInfo CalcHitInfo(Point p)
        {
            var result = base.CalcHitInfo(p);
            if (!Bounds.Contains(p))
            {
                return result;
            }
            var rightButtonInfo = RightButtons.Count > 0 ? RightButtons[0] : null;
            if (rightButtonInfo != null)
            {
                result = new FxQuoteboardEditHitInfo(EditHitTest.Button, p, rightButtonInfo);
            }
            return result;
        }

        #endregion

        #region · Private Members ·

        /// <summary>
        /// Replaces standard hit test result to enable cursor shape handling in <see cref="FxQuoteboardCell.OnMouseMove"/>.
        /// </summary>
        private sealed class FxQuoteboardEditHitInfo : EditHitInfo
        {
            public FxQuoteboardEditHitInfo(EditHitTest hitTest, Point hitPoint, object hitObject) : base(hitPoint)
            {
                // The hit object is the EditorButtonObjectInfoArgs from RightButtons, which
                // FxQuoteboardButtonEdit.OnMouseDown passes on to OnPressButton.
                SetHitTest(hitTest);
                SetHitObject(hitObject);
            }
        }

        #endregion
    }
}
