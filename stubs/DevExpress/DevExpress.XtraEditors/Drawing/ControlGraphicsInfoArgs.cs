// Stands in for the DevExpress library: what a control painter draws from.
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>The paint data of a control or cell editor: its view info, the cache of the paint pass and the bounds.</summary>
    public class ControlGraphicsInfoArgs : GraphicsInfoArgs
    {
        /// <summary>Creates the paint data.</summary>
        public ControlGraphicsInfoArgs(BaseStyleControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
            : base(cache, bounds)
        {
            ViewInfo = viewInfo;
        }

        /// <summary>The laid out control or cell editor.</summary>
        public BaseStyleControlViewInfo ViewInfo { get; }
    }
}
