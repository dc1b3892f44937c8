// Stands in for the DevExpress grid: what a grid view shows.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>What a grid view shows: headers, indicator, grid lines, row colours, and whether columns stretch to its width.</summary>
    public class GridOptionsView
    {
        /// <summary>Whether the columns stretch or shrink to fill the view's width.</summary>
        public bool ColumnAutoWidth { get; set; } = true;

        /// <summary>Whether the group panel shows.</summary>
        public bool ShowGroupPanel { get; set; } = true;

        /// <summary>Whether the column headers show.</summary>
        public bool ShowColumnHeaders { get; set; } = true;

        /// <summary>Whether detail buttons show.</summary>
        public bool ShowDetailButtons { get; set; } = true;

        /// <summary>Whether the row indicator shows at the left.</summary>
        public bool ShowIndicator { get; set; } = true;

        /// <summary>Whether even rows get the EvenRow appearance.</summary>
        public bool EnableAppearanceEvenRow { get; set; }

        /// <summary>Whether odd rows get the OddRow appearance.</summary>
        public bool EnableAppearanceOddRow { get; set; }

        /// <summary>Whether each row is as high as its highest cell's wrapped text.</summary>
        public bool RowAutoHeight { get; set; }

        /// <summary>Whether lines are drawn between rows; Default draws them.</summary>
        public DefaultBoolean ShowHorizontalLines { get; set; }

        /// <summary>Whether lines are drawn between columns; Default draws them.</summary>
        public DefaultBoolean ShowVerticalLines { get; set; }

        /// <summary>Whether lines are drawn in preview rows.</summary>
        public DefaultBoolean ShowPreviewRowLines { get; set; }
    }
}
