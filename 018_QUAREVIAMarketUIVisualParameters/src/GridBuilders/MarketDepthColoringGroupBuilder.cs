/*
 * Builds the market-depth coloring section of the visual-parameters grid: one row with a fore
 * color and a start color, and one drop-down row for the gradient direction. InitializeGridRows
 * creates both rows and subscribes to their value changes, and InitializeGridCells sets up the
 * fore-color cell and the labels. DestroyGridRows unsubscribes before clearing the fields.
 * DoAttachToData and DoUpdateDataFromGrid move values between the market-depth coloring group and
 * the cells. They convert the direction through the metadata's caption map, and the fore color's
 * no-color state through IsForeColorUsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Helpers;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using Metadata = QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring.IMarketDepthColoringGroupMetadata;

    public sealed class MarketDepthColoringGroupBuilder : SuperGroupBuilderBase<MarketDepthColoringGroup, Metadata, MarketDepthColoringParameters>
    {
        private Row _startColorRow;
        private Row _gradientDirectionRow;

        /// <summary>
        /// The start-color row holds the fore color at data index 0 and the start color at data
        /// index 1. Only the start color takes part in conflict checks.
        /// </summary>
        private ColorCell ForeColorCell { get { return GetDataCell<ColorCell>(_startColorRow, 0); } }
        private ColorCell StartColorCell { get { return GetDataCell<ColorCell>(_startColorRow, 1); } }
        private DropDownCell GradientDirectionCell { get { return GetDataCell<DropDownCell>(_gradientDirectionRow, 0); } }
        private Row[] DataRows { get { return new[] { _startColorRow, _gradientDirectionRow }; } }

        /// <summary>
        /// Reports the start color only while data is applied. The fore color is never added to
        /// this list.
        /// </summary>
        protected override IEnumerable<BasicColors> GetUsedColors()
        {
            var usedColors = new List<BasicColors>();
            if (IsDataApplied)
            {
                VisualParametersGridBuilder.CollectUsedColors(null, StartColorCell, usedColors);
            }
            return usedColors;
        }

        protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
        {
            // Uses the same condition as GetUsedColors, so marking matches what was reported.
            Boolean canBeDuplicated = IsDataApplied;
            MarkConflictedCell(StartColorCell, duplicatedColors, String.Empty, canBeDuplicated);
            base.ProcessColorsConflict(duplicatedColors);
        }

        protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            // The row layout is only supported with the first data column at 1; other layouts fail
            // this check.
            QUAREVIAUtils.Verify(parentGridBuilderInfo.FirstDataCellIndex == 1, "Not supported index of first data column");
            VisualParametersGridBulderInfo result = base.InitializeGridRows(parentGridBuilderInfo);

            _startColorRow = RowBuilder.CreatePropertyGridRow(String.Empty, ColorCellFactory.Instance, false);
            _startColorRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

            // The drop-down options are the caption strings of the metadata's direction map.
            // Update and attach convert between captions and directions through the same map.
            object[] gradientDirections = CollectionsUtil.ListDynamicCast<String, Object>(Metadata.GradientDirections.Keys).ToArray();
            _gradientDirectionRow = RowBuilder.CreatePropertyGridRow(String.Empty, new DropDownCellFactory(gradientDirections), true);
            _gradientDirectionRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

            Row[] rows = DataRows;
            result.ChildRows.AddRange(rows);
            AdjustSubscriptionToCellValueChanged(true, rows);
            return result;
        }

        protected override void DestroyGridRows()
        {
            base.DestroyGridRows();
            // DataRows is read before the fields are cleared; read afterwards, it would hold only
            // nulls.
            AdjustSubscriptionToCellValueChanged(false, DataRows);
            _startColorRow = null;
            _gradientDirectionRow = null;
        }

        protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            base.InitializeGridCells(parentGridBuilderInfo);
            // Only the fore-color cell offers a no-color choice. Its no-color state is stored as
            // IsForeColorUsed set to false, not as a color.
            ForeColorCell.HasNoColorOption = true;
            ForeColorCell.ColorChipType = Framework.UI.Controls.ColorPicker.ColorChipType.ForeColor;
            ApplyCellMetadata(_startColorRow.Cells[0], MarketDepthColoringParameters.StartColor);
            ApplyCellMetadata(_gradientDirectionRow.Cells[0], MarketDepthColoringParameters.GradientDirection);
        }

        protected override void DoUpdateDataFromGrid()
        {
            base.DoUpdateDataFromGrid();
            if (!HasData)
            {
                return;
            }

            // Runs only with data attached, and each cell value is cast to its known type. The
            // fore color's value is stored even when no color is picked, with the used flag
            // cleared.
            Framework.UI.Controls.ColorPicker.ColorPick startColor = (Framework.UI.Controls.ColorPicker.ColorPick)StartColorCell.Value;
            Data.StartColor = startColor.Color;
            Framework.UI.Controls.ColorPicker.ColorPick foreColor = (Framework.UI.Controls.ColorPicker.ColorPick)ForeColorCell.Value;
            Data.ForeColor = foreColor.Color;
            Data.IsForeColorUsed = !foreColor.NoColor;
            MarketDepthColoringGradientDirection direction;
            // A caption missing from the metadata map fails this check, and the message reports
            // the caption.
            QUAREVIAUtils.Verify(Metadata.GradientDirections.TryGetValue((String)GradientDirectionCell.Value, out direction), "Unknown Direction {0}", GradientDirectionCell.Value);
            Data.Direction = direction;
        }

        protected override void DoAttachToData(Market.Service.VisualParametersContract.VisualParameters visualParameters)
        {
            base.DoAttachToData(visualParameters);
            if (!HasData)
            {
                return;
            }
            StartColorCell.Value = new Framework.UI.Controls.ColorPicker.ColorPick(Data.StartColor);
            // A stored fore color with IsForeColorUsed set to false is shown as no color, while
            // the pick still carries the stored color.
            ForeColorCell.Value = new Framework.UI.Controls.ColorPicker.ColorPick(Data.ForeColor, !Data.IsForeColorUsed);
            String directionMetadata;
            // Reverse lookup from the stored direction to its caption. A direction with no caption
            // in the map fails this check.
            QUAREVIAUtils.Verify(Metadata.GradientDirections.TryGetKey(Data.Direction, out directionMetadata), "Unknown Direction {0}", Data.Direction);
            GradientDirectionCell.Value = directionMetadata;
        }

        protected override MarketDepthColoringGroup GetData(Market.Service.VisualParametersContract.VisualParameters visualParameters)
        {
            return visualParameters.MarketDepthColoring;
        }

        protected override Metadata GetMetatada(IMetadataProvider metadataProvider)
        {
            return metadataProvider.MarketDepthColoringGroupMetadata;
        }
    }
}
