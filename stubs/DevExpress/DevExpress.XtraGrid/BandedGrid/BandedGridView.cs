// Stands in for the DevExpress grid: the banded grid view (column headers grouped under band headers).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>A grid view whose column headers are grouped under band headers.</summary>
    public class BandedGridView : GridView
    {
        public BandedGridView() { }

        public BandedGridView(GridControl grid) : base(grid) { }

        /// <inheritdoc />
        protected override string ViewName => "BandedGridView";

        public GridBandCollection Bands { get; } = new GridBandCollection();
        public new BandedGridColumnCollection Columns { get; } = new BandedGridColumnCollection();
        public new BandedViewAppearances Appearance { get; } = new BandedViewAppearances();
        public new BandedViewAppearances PaintAppearance => Appearance;
        public new BandedGridOptionsView OptionsView { get; } = new BandedGridOptionsView();
        public new BandedGridOptionsCustomization OptionsCustomization { get; } = new BandedGridOptionsCustomization();

        public new BandedGridHitInfo CalcHitInfo(Point pt) { throw new NotImplementedException(); }
        public void InvalidateBandHeader(GridBand band) { throw new NotImplementedException(); }
    }

    public enum BandedGridState { Normal, BandDown, BandDragging, BandSizing }

    public class BandedGridColumn : GridColumn
    {
        public GridBand OwnerBand { get; set; }
    }

    public class BandedGridColumnCollection : Collection<BandedGridColumn>
    {
        public BandedGridColumn this[string fieldName] => ColumnByFieldName(fieldName);
        public BandedGridColumn Add() { throw new NotImplementedException(); }
        public void AddRange(BandedGridColumn[] columns) { throw new NotImplementedException(); }
        public BandedGridColumn Insert(int index) { throw new NotImplementedException(); }

        public BandedGridColumn ColumnByFieldName(string fieldName)
        {
            foreach (BandedGridColumn column in this)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }
    }

    public class GridBand
    {
        public GridBand()
        {
            Children = new GridBandCollection { OwnerBand = this };
        }

        public string Caption { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 75;
        public FixedStyle Fixed { get; set; }
        public object Tag { get; set; }
        public GridBand ParentBand { get; internal set; }
        public GridBandCollection Children { get; }
        public bool HasChildren => Children.Count > 0;
        public GridBandColumnCollection Columns { get; } = new GridBandColumnCollection();
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();
        public OptionsBand OptionsBand { get; } = new OptionsBand();
        public int BandLevel => ParentBand == null ? 0 : ParentBand.BandLevel + 1;
        public int VisibleIndex { get; internal set; } = -1;
    }

    public class GridBandColumnCollection : Collection<BandedGridColumn>
    {
    }

    public class GridBandCollection : Collection<GridBand>
    {
        /// <summary>The band whose children these are; null for the top-level bands.</summary>
        public GridBand OwnerBand { get; internal set; }

        public GridBand this[string name]
        {
            get
            {
                foreach (GridBand band in this)
                {
                    if (band.Name == name)
                        return band;
                }
                return null;
            }
        }

        public int VisibleBandCount => throw new NotImplementedException();
        public GridBand Add() { throw new NotImplementedException(); }
        public void AddRange(GridBand[] bands) { throw new NotImplementedException(); }
        public GridBand GetVisibleBand(int index) { throw new NotImplementedException(); }
        public void MoveTo(int newIndex, GridBand band) { throw new NotImplementedException(); }
    }

    public class OptionsBand
    {
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
    }

    public class BandedGridOptionsView : GridOptionsView
    {
        public bool ShowBands { get; set; } = true;
        public bool ShowRowHeaderCustomButtons { get; set; }
        public bool AllowHtmlDrawHeaders { get; set; }
        public bool SlimRowAutoHeight { get; set; }
        public bool UseSlimRowAutoHeight => SlimRowAutoHeight;
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    public class BandedGridOptionsCustomization : GridOptionsCustomization
    {
        public bool AllowChangeBandParent { get; set; }
    }

    public class BandedViewAppearances : GridViewAppearances
    {
        public AppearanceObject BandPanel { get; } = new AppearanceObject();
    }

    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(GridBand band) { Band = band; }

        public GridBand Band { get; }
    }

    public delegate void BandEventHandler(object sender, BandEventArgs e);
}

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    using DevExpress.XtraGrid.Drawing;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    public enum BandedGridHitTest { None, RowCell, Band, BandEdge, BandPanel, Column, ColumnEdge, Empty, EmptyRow, RowIndicator }

    /// <summary>The layout of a banded grid view.</summary>
    public class BandedGridViewInfo : GridViewInfo
    {
        public BandedGridViewInfo(BandedGridView view) : base(view) { }

        public GridBandInfoCollection BandsInfo { get; } = new GridBandInfoCollection();
        public new BandedGridHitInfo CalcHitInfo(Point pt) { throw new NotImplementedException(); }
        public void CalcRects(Rectangle bounds, bool partial) { throw new NotImplementedException(); }
    }

    public class BandedGridHitInfo : GridHitInfo
    {
        public GridBand Band { get; set; }
        public new BandedGridHitTest HitTest { get; set; }
        public new BandedGridColumn Column { get => (BandedGridColumn)base.Column; set => base.Column = value; }
    }

    public class GridBandInfoCollection : Collection<GridBandInfoArgs>
    {
        public GridBandInfoArgs this[GridBand band] => FindBand(band);

        public GridBandInfoArgs FindBand(GridBand band)
        {
            foreach (GridBandInfoArgs info in this)
            {
                if (info.Band == band)
                    return info;
                GridBandInfoArgs child = info.Children.FindBand(band);
                if (child != null)
                    return child;
            }
            return null;
        }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.Drawing
{
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraGrid.Drawing;
    using DevExpress.XtraGrid.Views.Grid.Drawing;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    /// <summary>The paint data of a banded grid view.</summary>
    public class BandedGridViewDrawArgs : GridViewDrawArgs
    {
        public BandedGridViewDrawArgs(GraphicsCache cache, GridViewInfo viewInfo, Rectangle bounds)
            : base(cache, viewInfo, bounds)
        {
        }
    }

    /// <summary>Draws a banded grid view.</summary>
    public class BandedGridPainter : GridPainter
    {
        public BandedGridPainter(BandedGridView view) : base(view) { }

        protected bool sizerLineVisible;

        protected virtual void DrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi) { throw new NotImplementedException(); }
        protected virtual void DrawCellEdit(GridViewDrawArgs e, BaseEditViewInfo editInfo, GridCellInfo cell, AppearanceObject appearance, bool isSelectedCell) { throw new NotImplementedException(); }
        public virtual void DrawSizerLine() { throw new NotImplementedException(); }
        protected void CalcSizingPoints(ref Point start, ref Point end) { throw new NotImplementedException(); }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.Helpers
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
