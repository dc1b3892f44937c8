/*
 * Registers the customized view under a name and gives it CustomizedGridHandler. Any view that is
 * not a CustomizedGridView is passed to the handler as null.
 */
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class CustomizedGridInfoRegistrator : GridInfoRegistrator
    {
        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new CustomizedGridHandler(view as CustomizedGridView);
        }

        public override string ViewName
        {
            // Must match the name CustomizedGridView reports.
            get { return "CustomizedGridView"; }
        }
    }
}
