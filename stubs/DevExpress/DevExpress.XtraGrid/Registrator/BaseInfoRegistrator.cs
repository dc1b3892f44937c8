// Stands in for the DevExpress grid: the registration of a view kind, which makes a view and its parts.
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>
    /// A view kind: it makes views of the kind and each view's layout, mouse and key handler and
    /// painter. A grid finds the kind of a view by the view's name, so that a derived view with
    /// its own name and a derived registration get derived parts.
    /// </summary>
    public abstract class BaseInfoRegistrator
    {
        /// <summary>The name of the view kind.</summary>
        public abstract string ViewName { get; }

        /// <summary>Makes a view of the kind for a grid.</summary>
        public abstract BaseView CreateView(GridControl grid);

        /// <summary>Makes the layout of a view.</summary>
        public abstract BaseViewInfo CreateViewInfo(BaseView view);

        /// <summary>Makes the mouse and key handler of a view.</summary>
        public abstract BaseViewHandler CreateHandler(BaseView view);

        /// <summary>Makes the painter of a view.</summary>
        public abstract BaseViewPainter CreatePainter(BaseView view);
    }
}
