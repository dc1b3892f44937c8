// Stands in for the DevExpress grid: the paint data of a view.
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>The paint data of a view: the cache of the paint pass, the laid out view and the bounds.</summary>
    public class ViewDrawArgs : GraphicsInfoArgs
    {
        /// <summary>Creates the paint data.</summary>
        public ViewDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo, Rectangle bounds)
            : base(cache, bounds)
        {
            ViewInfo = viewInfo;
        }

        /// <summary>The laid out view.</summary>
        public BaseViewInfo ViewInfo { get; }
    }
}
