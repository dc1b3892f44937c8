// Stands in for the DevExpress grid: the banded grid view, column headers grouped under band headers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.Handler;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>
    /// A grid view whose column headers are grouped under band headers. A column shows under its
    /// owner band, when the band and its parents show; the columns show band by band, in the
    /// order of the bands, and within a band in their shown order.
    /// </summary>
    public class BandedGridView : GridView
    {
        private List<GridBand> _restoredBands = new List<GridBand>();

        /// <summary>Creates a view.</summary>
        public BandedGridView()
        {
            Bands = new GridBandCollection(this, null);
            OptionsView.Changed += (sender, e) => LayoutChanged();
        }

        /// <summary>Creates a view of a grid.</summary>
        public BandedGridView(GridControl grid)
            : this()
        {
            GridControl = grid;
        }

        /// <summary>Raised when a band's width changes.</summary>
        public event BandEventHandler BandWidthChanged;

        /// <inheritdoc />
        protected override string ViewName => "BandedGridView";

        /// <summary>The top bands.</summary>
        public GridBandCollection Bands { get; }

        /// <summary>The columns.</summary>
        public new BandedGridColumnCollection Columns => (BandedGridColumnCollection)base.Columns;

        /// <summary>The appearances of the view's parts.</summary>
        public new BandedViewAppearances Appearance => (BandedViewAppearances)base.Appearance;

        /// <summary>The appearances the view paints with: its own over the defaults.</summary>
        public new BandedViewAppearances PaintAppearance => (BandedViewAppearances)base.PaintAppearance;

        /// <summary>What the view shows.</summary>
        public new BandedGridOptionsView OptionsView => (BandedGridOptionsView)base.OptionsView;

        /// <summary>What the user may change.</summary>
        public new BandedGridOptionsCustomization OptionsCustomization => (BandedGridOptionsCustomization)base.OptionsCustomization;

        /// <summary>What the mouse is doing.</summary>
        public BandedGridState State
        {
            get
            {
                if (IsEditing)
                    return BandedGridState.Editing;
                var handler = Handler as BandedGridHandler;
                return handler?.CurrentState ?? BandedGridState.Normal;
            }
        }

        /// <summary>What lies at a point of the grid.</summary>
        public new BandedGridHitInfo CalcHitInfo(Point pt)
        {
            var viewInfo = GetViewInfo() as BandedGridViewInfo;
            return viewInfo != null ? (BandedGridHitInfo)viewInfo.CalcHitInfo(pt) : new BandedGridHitInfo { HitPoint = pt };
        }

        /// <summary>Repaints a band's header, or the whole band panel for null.</summary>
        public void InvalidateBandHeader(GridBand band)
        {
            var viewInfo = ViewInfoCore as BandedGridViewInfo;
            if (viewInfo == null || !viewInfo.IsReady)
            {
                Invalidate();
                return;
            }
            GridBandInfoArgs info = band == null ? null : viewInfo.BandsInfo.FindBand(band);
            InvalidateRect(info != null ? info.Bounds : viewInfo.ViewRects.BandPanel);
        }

        /// <summary>The shown bands that have no shown children, left to right: the fixed-left top bands first.</summary>
        internal List<GridBand> GetVisibleLeafBands()
        {
            var leaves = new List<GridBand>();
            foreach (GridBand band in GetOrderedTopBands())
                collectLeaves(band, leaves);
            return leaves;
        }

        /// <summary>The shown top bands, the fixed-left ones first.</summary>
        internal List<GridBand> GetOrderedTopBands()
        {
            var shown = Bands.Where(band => band.Visible).ToList();
            return shown.Where(band => band.Fixed == FixedStyle.Left)
                .Concat(shown.Where(band => band.Fixed == FixedStyle.None))
                .Concat(shown.Where(band => band.Fixed == FixedStyle.Right))
                .ToList();
        }

        /// <summary>The shown columns of a band, in their shown order.</summary>
        internal List<GridColumn> GetBandVisibleColumns(GridBand band)
        {
            List<GridColumn> shown = ShownColumns;
            return band.Columns.Where(column => column.ColumnView == this && shown.Contains(column))
                .OrderBy(column => shown.IndexOf(column))
                .Cast<GridColumn>()
                .ToList();
        }

        /// <inheritdoc />
        internal override List<GridColumn> GetVisibleColumnsCore()
        {
            var columns = new List<GridColumn>();
            foreach (GridBand band in GetVisibleLeafBands())
                columns.AddRange(GetBandVisibleColumns(band));
            return columns;
        }

        /// <inheritdoc />
        internal override void NormalizeShownColumns()
        {
            List<GridColumn> ordered = GetVisibleColumnsCore();
            List<GridColumn> shown = ShownColumns;
            var rest = shown.Where(column => !ordered.Contains(column)).ToList();
            shown.Clear();
            shown.AddRange(ordered);
            shown.AddRange(rest);
        }

        /// <summary>Lays out again and raises <see cref="BandWidthChanged"/>.</summary>
        internal void OnBandWidthChanged(GridBand band)
        {
            LayoutChanged();
            BandWidthChanged?.Invoke(this, new BandEventArgs(band));
        }

        /// <inheritdoc />
        internal override GridColumnCollection CreateColumnCollection()
        {
            return new BandedGridColumnCollection(this);
        }

        /// <inheritdoc />
        internal override GridColumn CreateColumn()
        {
            return new BandedGridColumn();
        }

        /// <inheritdoc />
        internal override GridViewAppearances CreateAppearances()
        {
            return new BandedViewAppearances();
        }

        /// <inheritdoc />
        internal override GridOptionsView CreateOptionsView()
        {
            return new BandedGridOptionsView();
        }

        /// <inheritdoc />
        internal override GridOptionsCustomization CreateOptionsCustomization()
        {
            return new BandedGridOptionsCustomization();
        }

        /// <inheritdoc />
        internal override AppearanceObject[] GetDefaultAppearances(GridViewAppearances appearances)
        {
            AppearanceObject[] own = base.GetDefaultAppearances(appearances);
            var result = new AppearanceObject[own.Length + 1];
            own.CopyTo(result, 0);
            result[own.Length] = GridAppearanceDefaults.Header;
            return result;
        }

        /// <summary>The appearance of a band header.</summary>
        internal AppearanceObject GetBandAppearance(GridBand band)
        {
            AppearanceObject appearance = GridAppearanceDefaults.Layer(GridAppearanceDefaults.Header, Appearance.BandPanel);
            if (band != null)
                GridAppearanceDefaults.Combine(appearance, band.AppearanceHeader);
            return appearance;
        }

        /// <inheritdoc />
        internal override BaseInfoRegistrator CreateDefaultRegistrator()
        {
            return new BandedGridInfoRegistrator();
        }

        /// <inheritdoc />
        internal override ViewDrawArgs CreateDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo)
        {
            return new BandedGridViewDrawArgs(cache, viewInfo as Grid.ViewInfo.GridViewInfo, viewInfo.Bounds);
        }

        /// <inheritdoc />
        internal override void SaveColumnLayout(GridColumn column, XmlWriter writer)
        {
            var banded = column as BandedGridColumn;
            if (banded?.OwnerBand != null)
            {
                writer.WriteAttributeString("Band", bandKey(banded.OwnerBand));
                writer.WriteAttributeString("BandIndex", allBands(Bands).IndexOf(banded.OwnerBand).ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <inheritdoc />
        internal override void RestoreColumnLayout(GridColumn column, XmlElement element)
        {
            var banded = column as BandedGridColumn;
            if (banded == null)
                return;
            // The band the layout listed at that place owns the column; a layout without places names it by key.
            GridBand band = int.TryParse(element.GetAttribute("BandIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int index)
                && index >= 0 && index < _restoredBands.Count ? _restoredBands[index] : null;
            string key = element.GetAttribute("Band");
            if (band == null && !string.IsNullOrEmpty(key))
                band = findBand(Bands, key);
            if (band != null)
                banded.OwnerBand = band;
        }

        /// <inheritdoc />
        internal override void SaveViewLayout(XmlWriter writer)
        {
            writer.WriteStartElement("Bands");
            writeBands(writer, Bands);
            writer.WriteEndElement();
        }

        /// <inheritdoc />
        internal override void RestoreViewLayout(XmlElement root)
        {
            var bands = root.SelectSingleNode("Bands") as XmlElement;
            _restoredBands = new List<GridBand>();
            if (bands != null)
                readBands(bands, Bands);
        }

        private static void collectLeaves(GridBand band, List<GridBand> leaves)
        {
            if (!band.Visible)
                return;
            var children = band.Children.Where(child => child.Visible).ToList();
            if (children.Count == 0)
            {
                leaves.Add(band);
                return;
            }
            foreach (GridBand child in children)
                collectLeaves(child, leaves);
        }

        private static string bandKey(GridBand band)
        {
            return string.IsNullOrEmpty(band.Name) ? band.Caption : band.Name;
        }

        private static GridBand findBand(GridBandCollection bands, string key)
        {
            return allBands(bands).FirstOrDefault(band => bandKey(band) == key);
        }

        /// <summary>The bands and their children, each band before its children.</summary>
        private static List<GridBand> allBands(GridBandCollection bands)
        {
            var all = new List<GridBand>();
            foreach (GridBand band in bands)
            {
                all.Add(band);
                all.AddRange(allBands(band.Children));
            }
            return all;
        }

        private static void writeBands(XmlWriter writer, GridBandCollection bands)
        {
            foreach (GridBand band in bands)
            {
                writer.WriteStartElement("Band");
                writer.WriteAttributeString("Key", bandKey(band));
                writer.WriteAttributeString("Name", band.Name ?? string.Empty);
                writer.WriteAttributeString("Caption", band.Caption);
                writer.WriteAttributeString("Fixed", band.Fixed.ToString());
                writer.WriteAttributeString("Visible", band.Visible ? "true" : "false");
                writer.WriteAttributeString("Width", band.Width.ToString(CultureInfo.InvariantCulture));
                writeBands(writer, band.Children);
                writer.WriteEndElement();
            }
        }

        private void readBands(XmlElement element, GridBandCollection target)
        {
            int index = 0;
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>().Where(node => node.Name == "Band"))
            {
                // A listed band is the view's band of its key, else one of the view's bands without
                // a key when it had none, else a band added as it was saved.
                string key = child.GetAttribute("Key");
                GridBand band = string.IsNullOrEmpty(key)
                    ? target.FirstOrDefault(existing => string.IsNullOrEmpty(bandKey(existing)) && !_restoredBands.Contains(existing))
                    : allBands(Bands).FirstOrDefault(existing => bandKey(existing) == key && !_restoredBands.Contains(existing));
                if (band == null)
                {
                    band = new GridBand { Name = child.GetAttribute("Name"), Caption = child.GetAttribute("Caption") };
                    if (Enum.TryParse(child.GetAttribute("Fixed"), out FixedStyle fixedStyle))
                        band.Fixed = fixedStyle;
                }
                _restoredBands.Add(band);
                if (band.Collection != target || target.IndexOf(band) != index)
                    target.MoveTo(index, band);
                index++;
                band.Visible = child.GetAttribute("Visible") != "false";
                readBands(child, band.Children);
            }
        }
    }
}
