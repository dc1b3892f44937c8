using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    /// <summary>
    /// View info of the board's text editor; makes the owner control public so
    /// <see cref="FxQuoteboardTextEditPainter"/> can find the enclosing FxQuoteboardControl.
    /// </summary>
    internal sealed class FxQuoteboardTextEditViewInfo : TextEditViewInfo
    {
        public FxQuoteboardTextEditViewInfo(RepositoryItem item) : base(item)
        {
        }

        public new BaseControl OwnerControl
        {
            get { return base.OwnerControl; }
        }
    }
}
