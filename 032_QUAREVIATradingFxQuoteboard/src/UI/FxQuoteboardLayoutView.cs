/*
 * A layout view named FXQB that swaps in its own layout control implementor, and through it a
 * custom flat paint style, by writing a private base field via reflection. It exposes ScrollInfo
 * to FxQuoteboardLayoutViewInfo. Subscribers of ShowingEditorByMouse can veto opening an editor by
 * mouse; when there is no veto, an editor opens only if the cursor is over a field value.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraLayout;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    internal sealed class FxQuoteboardLayoutView : LayoutView
    {
        #region · Public Members ·

        public const string VIEW_NAME = "FXQB";
        
        public event EventHandler<CancelEventArgs> ShowingEditorByMouse;

        #endregion

        #region · Overridden Members ·

        /// <summary>
        /// Must match FxQuoteboardViewInfoRegistrator.ViewName so that the grid creates
        /// FxQuoteboardLayoutViewInfo for this view.
        /// </summary>
        protected override string ViewName
        {
            get { return VIEW_NAME; }
        }

        protected override void CreateILayoutControlImplementor()
        {
            // The private "implementorCore" field is looked up on LayoutView, where it is
            // declared, since private base-class fields are not returned for a derived type.
            var coreImplementorField = typeof(LayoutView).GetField(IMPLEMENTOR_LAYOUT_CONTROL_FIELD_NAME, BindingFlags.NonPublic | BindingFlags.Instance);
            if (coreImplementorField == null)
            {
                Log.Error($"[{nameof(FxQuoteboardLayoutView)}.{nameof(CreateILayoutControlImplementor)}] '{IMPLEMENTOR_LAYOUT_CONTROL_FIELD_NAME}' field was not found. Standard layout control implementor will be used.");
                // Without the field, the view falls back to the standard implementor and the
                // custom paint style is not used.
                base.CreateILayoutControlImplementor();
                return;
            }

            var implementor = new FxQuoteboardLayoutViewLayoutControlImplementor(this);
            // The base method is not called on this path, so the custom implementor is the only
            // one created.
            coreImplementorField.SetValue(this, implementor);
        }

        internal new ScrollInfo ScrollInfo
        {
            get { return base.ScrollInfo; }
        }

        #endregion

        #region · Public Methods ·

        public override void ShowEditorByMouse()
        {
            var args = new CancelEventArgs();
            EventsHelper.InvokeEventHandler(ShowingEditorByMouse, this, args);
            if (args.Cancel)
            {
                return;
            }

            // Uses the current cursor position, not the original click position, converted to the
            // view's client coordinates.
            var mousePosition = PointToClient(Control.MousePosition);
            var hitInfo = CalcHitInfo(mousePosition);
            if (hitInfo.InFieldValue)
            {
                base.ShowEditorByMouse();
            }
        }

        #endregion

        #region · Private Members ·

        private const string IMPLEMENTOR_LAYOUT_CONTROL_FIELD_NAME = "implementorCore";

        #endregion
    }
}
