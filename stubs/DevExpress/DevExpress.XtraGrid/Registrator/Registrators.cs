// Stands in for the DevExpress grid: the registrations of view kinds (view, view info, handler, painter).
using System;
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>Creates the parts of a view kind; the grid finds a kind by its <see cref="ViewName"/>.</summary>
    public abstract class BaseInfoRegistrator
    {
        /// <summary>The name of the view kind.</summary>
        public abstract string ViewName { get; }

        /// <summary>Creates a view of the kind.</summary>
        public virtual BaseView CreateView(GridControl grid) { throw new NotImplementedException(); }

        /// <summary>Creates the layout of a view.</summary>
        public virtual BaseViewInfo CreateViewInfo(BaseView view) { throw new NotImplementedException(); }

        /// <summary>Creates the mouse and key handler of a view.</summary>
        public virtual BaseViewHandler CreateHandler(BaseView view) { throw new NotImplementedException(); }

        /// <summary>Creates the painter of a view.</summary>
        public virtual BaseViewPainter CreatePainter(BaseView view) { throw new NotImplementedException(); }
    }

    /// <summary>The grid view kind.</summary>
    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "GridView";
    }

    /// <summary>The banded grid view kind.</summary>
    public class BandedGridInfoRegistrator : GridInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "BandedGridView";
    }

    /// <summary>The card layout view kind.</summary>
    public class LayoutViewInfoRegistrator : BaseInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "LayoutView";
    }

    /// <summary>The view kinds a grid knows.</summary>
    public class InfoCollection : Collection<BaseInfoRegistrator>
    {
    }
}
