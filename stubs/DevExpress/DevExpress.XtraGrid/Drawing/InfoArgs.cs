// Stands in for the DevExpress grid: the paint data of views, column headers and bands.
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>What a header stands for.</summary>
    public enum GridColumnInfoType { Column, EmptyColumn, Indicator, ColumnBody, RowHeader, BehindColumn }

    /// <summary>The paint data of a view.</summary>
    public class ViewDrawArgs : GraphicsInfoArgs
    {
        public ViewDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo, Rectangle bounds)
            : base(cache, bounds)
        {
            ViewInfo = viewInfo;
        }

        public BaseViewInfo ViewInfo { get; }
    }

    /// <summary>The paint data of a column header.</summary>
    public class GridColumnInfoArgs : HeaderObjectInfoArgs
    {
        public GridColumnInfoArgs(GridColumn column) { Column = column; }

        public GridColumn Column { get; }
        public GridColumnInfoType Type { get; set; }
    }

    /// <summary>The paint data of a band header.</summary>
    public class GridBandInfoArgs : HeaderObjectInfoArgs
    {
        public GridBandInfoArgs(GridBand band) { Band = band; }

        public GridBand Band { get; }
        public GridColumnInfoType Type { get; set; }
        public FixedStyle Fixed => Band?.Fixed ?? FixedStyle.None;
        public Views.BandedGrid.ViewInfo.GridBandInfoCollection Children { get; } = new Views.BandedGrid.ViewInfo.GridBandInfoCollection();
        public bool HasChildren => Children.Count > 0;
        public Views.Grid.ViewInfo.GridColumnsInfo Columns { get; } = new Views.Grid.ViewInfo.GridColumnsInfo();
    }
}
