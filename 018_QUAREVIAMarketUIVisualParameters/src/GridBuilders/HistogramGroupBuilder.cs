/*
 * Builds and drives the histogram section of the visual-parameters grid. It has a title row over
 * two color columns, a row with the positive and negative bar colors, a bar-thickness drop-down, a
 * four-button axis-location strip and a bars-only check box. The base class calls
 * InitializeGridRows to create the rows and subscribe to their cell changes, InitializeGridCells
 * to label them and set defaults, and DestroyGridRows to unsubscribe and release them.
 * DoAttachToData copies the histogram group into the cells and DoUpdateDataFromGrid copies the
 * cells back, converting thickness through the metadata's caption map and axis location through a
 * static index map. The two bar colors take part in color-conflict checks only while data is
 * applied and thick bars are selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Helpers;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using Metadata = QUAREVIA.Market.Service.VisualParametersContract.Histogram.IHistogramGroupMetadata;

    public sealed class HistogramGroupBuilder : SuperGroupBuilderBase<Service.VisualParametersContract.Histogram.HistogramGroup, Metadata, Service.VisualParametersContract.Histogram.HistogramGroupParameters>
    {
        /// <summary>
        /// Two-way map between a button index in the axis-location strip and an axis location.
        /// Indexes 0 to 3 must match the image order in createAxisAlignmentImages and the button
        /// metadata order in InitializeGridCells.
        /// </summary>
        private static readonly IReadOnlyDualMap<int, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation> _axisAlignmentMap = createAxisAlignmentMap();
        /// <summary>
        /// Manifest resource names for the strip's button images, read from the assembly that holds
        /// this class.
        /// </summary>
        private const string AXIS_ALIGNMENT_RIGHT_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.histogram_axis_right.png";
        private const string AXIS_ALIGNMENT_LEFT_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.histogram_axis_left.png";
        private const string AXIS_ALIGNMENT_CENTER_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.histogram_axis_center.png";
        private const string AXIS_ALIGNMENT_LEFT_RIGHT_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.histogram_axis_left_right.png";
        private Row _coloringTitleRow;
        private Row _coloringRow;
        private Row _barThicknessRow;
        private Row _axisAlignmentRow;
        private Row _displayModeRow;
        /// <summary>
        /// Owned by this builder: created in InitializeGridRows for the button-strip factory and
        /// disposed in DestroyGridRows.
        /// </summary>
        private ImageList _axisAlignmentImages;
        /// <summary>
        /// These accessors read the current row fields, so they only work between
        /// InitializeGridRows and DestroyGridRows.
        /// </summary>
        private ButtonStripCell AxisAlignmentCell { get { return GetDataCell<ButtonStripCell>(_axisAlignmentRow, 0); } }
        private CheckBoxCell DisplayModeCell { get { return GetDataCell<CheckBoxCell>(_displayModeRow, 0); } }
        private DropDownCell BarThicknessCell { get { return GetDataCell<DropDownCell>(_barThicknessRow, 0); } }
        /// <summary>
        /// The coloring row holds the positive color at data index 0 and the negative color at data
        /// index 1.
        /// </summary>
        private ColorCell NegativeColorCell { get { return GetDataCell<ColorCell>(_coloringRow, 1); } }
        private ColorCell PositiveColorCell { get { return GetDataCell<ColorCell>(_coloringRow, 0); } }
        /// <summary>
        /// Builds a new array from the row fields on each call. The title row is left out, so only
        /// these four rows get value-change subscriptions.
        /// </summary>
        private Row[] DataRows { get { return new[] { _coloringRow, _barThicknessRow, _axisAlignmentRow, _displayModeRow }; } }
        /// <summary>
        /// Looks up the drop-down's caption in the metadata map to get a thickness value and
        /// compares it with Thick. For example, when the drop-down shows the caption mapped to
        /// Medium, this is false and the bar colors drop out of conflict checks.
        /// </summary>
        private bool IsThickHistogramApplied { get { return Metadata.BarsThicknessCaptions[(String)BarThicknessCell.Value].Equals(Service.VisualParametersContract.Histogram.HistogramBarsThickness.Thick); } }
        /// <summary>
        /// Reports both bar colors for cross-group conflict checks only when data is applied and
        /// thick bars are selected; otherwise the list comes back empty.
        /// </summary>
        protected override IEnumerable<BasicColors> GetUsedColors()
        {
            var usedColors = new List<BasicColors>();
            if (IsDataApplied && IsThickHistogramApplied)
            {
                VisualParametersGridBuilder.CollectUsedColors(null, NegativeColorCell, usedColors);
                VisualParametersGridBuilder.CollectUsedColors(null, PositiveColorCell, usedColors);
            }
            return usedColors;
        }

        protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
        {
            // Uses the same condition as GetUsedColors, so the flag passed for each cell agrees
            // with whether its color was reported.
            MarkConflictedCell(NegativeColorCell, duplicatedColors, String.Empty, IsDataApplied && IsThickHistogramApplied);
            MarkConflictedCell(PositiveColorCell, duplicatedColors, String.Empty, IsDataApplied && IsThickHistogramApplied);
            base.ProcessColorsConflict(duplicatedColors);
        }

        protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            // InitializeGridCells uses the title row's hard-coded Cells[1] and Cells[2], which
            // assume the first data column is 1, so any other layout is rejected here.
            QUAREVIAUtils.Verify(parentGridBuilderInfo.FirstDataCellIndex == 1, "Not supported index of first data column");
            VisualParametersGridBulderInfo result = base.InitializeGridRows(parentGridBuilderInfo);

            _coloringTitleRow = RowBuilder.CreatePropertyGridRow(String.Empty, new TextCellFactory(ContentAlignment.MiddleCenter), false);
            _coloringTitleRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

            _coloringRow = RowBuilder.CreatePropertyGridRow(String.Empty, ColorCellFactory.Instance, false);
            _coloringRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

            // The drop-down options are the caption strings of the metadata's thickness map. The
            // map is read both ways: by caption when reading the cell, and by thickness value when
            // setting it.
            object[] thicknessOptions = CollectionsUtil.ListDynamicCast<String, Object>(Metadata.BarsThicknessCaptions.Keys).ToArray();
            _barThicknessRow = RowBuilder.CreatePropertyGridRow(String.Empty, new DropDownCellFactory(thicknessOptions), true);
            _barThicknessRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

            // The image list must exist before the button-strip factory is built, because the
            // factory is given it.
            _axisAlignmentImages = createAxisAlignmentImages();
            _axisAlignmentRow = RowBuilder.CreatePropertyGridRow(String.Empty, new ButtonStripCellFactory(_axisAlignmentImages), true);
            _axisAlignmentRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

            _displayModeRow = RowBuilder.CreatePropertyGridRow(String.Empty, new CheckBoxCellFactory(), true);
            _displayModeRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

            // The title row is added first so it sits above the data rows.
            result.ChildRows.Add(_coloringTitleRow);
            Row[] rows = DataRows;
            result.ChildRows.AddRange(rows);
            AdjustSubscriptionToCellValueChanged(true, rows);
            return result;
        }

        protected override void DestroyGridRows()
        {
            base.DestroyGridRows();
            // DataRows is read before the fields below are cleared; read afterwards, it would hold
            // only nulls.
            AdjustSubscriptionToCellValueChanged(false, DataRows);
            _coloringTitleRow = null;
            _coloringRow = null;
            _barThicknessRow = null;
            _displayModeRow = null;
            _axisAlignmentRow = null;
            DisposeUtility.Dispose(ref _axisAlignmentImages);
        }

        protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            base.InitializeGridCells(parentGridBuilderInfo);

            // These title cells at columns 1 and 2 sit over the positive and negative color cells.
            // Their left and right padding is narrowed to 1, while top and bottom keep the
            // existing values.
            Cell coloringTitlePositiveCell = _coloringTitleRow.Cells[1];
            Cell coloringTitleNegativeCell = _coloringTitleRow.Cells[2];

            Padding cellPadding = coloringTitlePositiveCell.Padding;
            cellPadding.Left = 1;
            cellPadding.Right = 1;
            coloringTitlePositiveCell.Padding = cellPadding;
            coloringTitleNegativeCell.Padding = cellPadding;

            ApplyCellMetadata(coloringTitlePositiveCell, Service.VisualParametersContract.Histogram.HistogramGroupParameters.PositiveColor);
            ApplyCellMetadata(coloringTitleNegativeCell, Service.VisualParametersContract.Histogram.HistogramGroupParameters.NegativeColor);
            ApplyCellMetadata(_coloringRow.Cells[0], Service.VisualParametersContract.Histogram.HistogramGroupParameters.ColorLabel);
            ApplyCellMetadata(_barThicknessRow.Cells[0], Service.VisualParametersContract.Histogram.HistogramGroupParameters.ThicknessOfBars);
            // These defaults show until data is attached: Medium thickness, and the left-right
            // axis location, which the map turns into button index 2.
            BarThicknessCell.Value = Metadata.BarsThicknessCaptions[Service.VisualParametersContract.Histogram.HistogramBarsThickness.Medium];
            ApplyCellMetadata(_axisAlignmentRow.Cells[0], Service.VisualParametersContract.Histogram.HistogramGroupParameters.LocationOfAxis);
            // The user cannot toggle the selected axis button off, which keeps a value available
            // for the int cast in DoUpdateDataFromGrid.
            AxisAlignmentCell.CanBeToggledOffByUser = false;
            AxisAlignmentCell.Value = _axisAlignmentMap[Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation.LeftRight];
            ApplyCellMetadata(_displayModeRow.Cells[0], Service.VisualParametersContract.Histogram.HistogramGroupParameters.ShowBarsOnly);
            ApplyCellMetadata(_displayModeRow.Cells[1], Service.VisualParametersContract.Histogram.HistogramGroupParameters.ShowBarsOnly);
            // Button metadata follows the same 0 to 3 order as the images and the index map.
            ApplyCellMetadata(AxisAlignmentCell.Buttons[0], Service.VisualParametersContract.Histogram.HistogramGroupParameters.LocationOfAxisAllLeft);
            ApplyCellMetadata(AxisAlignmentCell.Buttons[1], Service.VisualParametersContract.Histogram.HistogramGroupParameters.LocationOfAxisCenter);
            ApplyCellMetadata(AxisAlignmentCell.Buttons[2], Service.VisualParametersContract.Histogram.HistogramGroupParameters.LocationOfAxisLeftRight);
            ApplyCellMetadata(AxisAlignmentCell.Buttons[3], Service.VisualParametersContract.Histogram.HistogramGroupParameters.LocationOfAxisAllRight);
        }

        /// <summary>
        /// Runs the base update first, then stops if no histogram group is attached. Each cell
        /// value is cast to its known type. For example, button index 3 maps to AllRight, and a
        /// caption string maps to its thickness value.
        /// </summary>
        protected override void DoUpdateDataFromGrid()
        {
            base.DoUpdateDataFromGrid();
            if (!HasData)
            {
                return;
            }

            ColorPick positiveColor = (ColorPick)PositiveColorCell.Value;
            Data.PositiveColor = positiveColor.Color;
            ColorPick negativeColor = (ColorPick)NegativeColorCell.Value;
            Data.NegativeColor = negativeColor.Color;
            Data.Thickness = Metadata.BarsThicknessCaptions[(String)BarThicknessCell.Value];
            Data.AxisLocation = _axisAlignmentMap[(int)AxisAlignmentCell.Value];
            Data.ToShowBarsOnly = (Boolean)DisplayModeCell.Value;
        }

        /// <summary>
        /// Reverse of DoUpdateDataFromGrid: after the base attaches, each histogram value is turned
        /// into its cell form. For example, LeftRight becomes button index 2 and a thickness
        /// becomes its caption.
        /// </summary>
        protected override void DoAttachToData(Market.Service.VisualParametersContract.VisualParameters visualParameters)
        {
            base.DoAttachToData(visualParameters);
            if (!HasData)
            {
                return;
            }
            PositiveColorCell.Value = new ColorPick(Data.PositiveColor);
            NegativeColorCell.Value = new ColorPick(Data.NegativeColor);
            BarThicknessCell.Value = Metadata.BarsThicknessCaptions[Data.Thickness];
            AxisAlignmentCell.Value = _axisAlignmentMap[Data.AxisLocation];
            DisplayModeCell.Value = Data.ToShowBarsOnly;
        }

        protected override Service.VisualParametersContract.Histogram.HistogramGroup GetData(Market.Service.VisualParametersContract.VisualParameters visualParameters)
        {
            return visualParameters.Histogram;
        }

        protected override Metadata GetMetatada(IMetadataProvider metadataProvider)
        {
            return metadataProvider.HistogramMetadata;
        }

        /// <summary>
        /// Adds the images in left, center, left-right, right order so their positions match the
        /// index map. The list's image size is taken from the first image, and the ImageList fits
        /// the others to that size.
        /// </summary>
        private static ImageList createAxisAlignmentImages()
        {
            var result = new ImageList() { ColorDepth = ColorDepth.Depth32Bit };
            var resourceAssembly = typeof(HistogramGroupBuilder).Assembly;
            var axisRightImage = Image.FromStream(resourceAssembly.GetManifestResourceStream(AXIS_ALIGNMENT_LEFT_BUTTON_IMAGE_RESOURCE));
            result.ImageSize = axisRightImage.Size;
            result.Images.Add(axisRightImage);
            result.Images.Add(Image.FromStream(resourceAssembly.GetManifestResourceStream(AXIS_ALIGNMENT_CENTER_BUTTON_IMAGE_RESOURCE)));
            result.Images.Add(Image.FromStream(resourceAssembly.GetManifestResourceStream(AXIS_ALIGNMENT_LEFT_RIGHT_BUTTON_IMAGE_RESOURCE)));
            result.Images.Add(Image.FromStream(resourceAssembly.GetManifestResourceStream(AXIS_ALIGNMENT_RIGHT_BUTTON_IMAGE_RESOURCE)));
            return result;
        }

        /// <summary>
        /// Each index and each location appears once, so lookups work in both directions.
        /// </summary>
        private static IReadOnlyDualMap<int, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation> createAxisAlignmentMap()
        {
            var result = new DualMap<int, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation>();
            result.Add(0, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation.AllLeft);
            result.Add(1, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation.Center);
            result.Add(2, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation.LeftRight);
            result.Add(3, Market.Service.VisualParametersContract.Histogram.HistogramAxisLocation.AllRight);
            return result;
        }
    }
}
