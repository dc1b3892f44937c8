/*
 * Edits one heatmap threshold in a single grid row made of an operator drop-down with a cross
 * button for removal, a percent text box and a color picker. The threshold is picked by this
 * builder's ChildIndex in the heatmap group's list, so the list order decides which item a row
 * shows. Percents are stored as fractions in [0, 1] and shown as whole percents by
 * HeatmapThresholdCellFactory. DoAttachToData copies data into the cells and DoUpdateDataFromGrid
 * copies it back. Rows must be initialized before cells, and DestroyGridRows undoes the
 * subscriptions and frees the button image.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
	internal sealed class HeatmapThresholdBuilder : GroupBuilderBase<HeatmapThreshold, IHeatmapThresholdMetadata, HeatmapThresholdParameters>
	{
		private const string CROSS_BUTTON_IMAGE_RESOURCE = @"small_cross_button.png";

		private Row _groupRow;
		private CellPolicyButton _groupRowCrossButtonPolicy;
		private Image _crossButtonImage;

		/// <summary>
		/// Reads column 0 of the row directly, while the threshold and color cells below are
		/// reached through GetDataCell with their own indexes.
		/// </summary>
		private DropDownCell HeatmapOperatorCell
		{
			[DebuggerStepThrough]
			get { return _groupRow.Cells[0] as DropDownCell; }
		}
		private TextEditCell HeatmapThresholdCell
		{
			[DebuggerStepThrough]
			get { return this.GetDataCell<TextEditCell>(_groupRow, 0); }
		}

		private ColorCell BackColorCell
		{ 
			[DebuggerStepThrough]
			get { return this.GetDataCell<ColorCell>(_groupRow, 1); }
		}

		#region Override base class members

		/// <summary>
		/// Colors are reported for conflict checks only while the group is applied; an unapplied
		/// threshold yields an empty list.
		/// </summary>
		protected override IEnumerable<BasicColors> GetUsedColors()
		{
			var usedColors = new List<BasicColors>();
			if (IsDataApplied)
			{
				CollectUsedColors(null, BackColorCell, usedColors);
			}

			return usedColors;
		}

		protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
		{
			MarkConflictedCell(BackColorCell, duplicatedColors, string.Empty, IsDataApplied);
			base.ProcessColorsConflict(duplicatedColors);
		}

		protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBulderInfo)
		{
			parentGridBulderInfo = base.InitializeGridRows(parentGridBulderInfo);

			// The factory decides each column's cell type: a drop-down, then a percent text box,
			// then a color cell.
			_groupRow = new Row(new HeatmapThresholdCellFactory())
			{
				BackColor = VisualParametersGridBuilder.Level2BackColor,
			};
			// The handler nudges the percent while its text box has focus.
			_groupRow.CellMouseWheel += groupRowCellMouseWheel;

			AdjustSubscriptionToCellValueChanged(true, _groupRow);
			return new VisualParametersGridBulderInfo(parentGridBulderInfo, _groupRow);
		}

		protected override void DestroyGridRows()
		{
			base.DestroyGridRows();

			AdjustSubscriptionToCellValueChanged(false, _groupRow);
			// The policy must have been created in InitializeGridCells before this runs.
			_groupRowCrossButtonPolicy.ButtonClick -= groupRowCrossButtonPolicyButtonClick;
			_groupRowCrossButtonPolicy = null;
			DisposeUtility.Dispose(ref _crossButtonImage);
			_groupRow.CellMouseWheel -= groupRowCellMouseWheel;
			_groupRow = null;
		}

		protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBulderInfo)
		{
			base.InitializeGridCells(parentGridBulderInfo);
			ApplyCellMetadata(HeatmapOperatorCell, HeatmapThresholdParameters.Operator);
			// Operator captions come from the metadata dictionary's keys, so the drop-down shows
			// them in the dictionary's enumeration order.
			var operators = CollectionsUtil.ListDynamicCast<string, object>(Metadata.HeatmapOperatorCaptions.Keys).ToArray();
			// Add CBO Items
			// The items MUST be added before CellPolicy!!!
			HeatmapOperatorCell.Control.Items.AddRange(operators);
			// This image is owned by the builder and disposed in DestroyGridRows.
			_crossButtonImage = Utility.CreateImageFromResource(CROSS_BUTTON_IMAGE_RESOURCE);
			_groupRowCrossButtonPolicy = new CellPolicyButton(_crossButtonImage, HeatmapOperatorCell, ContentAlignment.MiddleLeft);
			HeatmapOperatorCell.ApplyPolicy(_groupRowCrossButtonPolicy);
			_groupRowCrossButtonPolicy.ButtonClick += groupRowCrossButtonPolicyButtonClick;
		}

		protected override void DoAttachToData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			base.DoAttachToData(visualParameters);

			// The row is hidden when no threshold matches this child index.
			_groupRow.Visible = HasData;
			if (!HasData) return;

			// HeatmapOperatorCaptions is indexed by the operator here and by the caption text in
			// DoUpdateDataFromGrid, so it must map both ways.
			HeatmapOperatorCell.Value = Metadata.HeatmapOperatorCaptions[Data.Operator];
			HeatmapThresholdCell.Value = HeatmapThresholdCellFactory.FormatThresholdPercent(Data.Percent);
			BackColorCell.Value = new ColorPick(Data.Color);
		}

		protected override void DoUpdateDataFromGrid()
		{
			base.DoUpdateDataFromGrid();
			if (!HasData) return;

			Data.Operator = Metadata.HeatmapOperatorCaptions[(string)HeatmapOperatorCell.Value];
			// The text is parsed, rounded and clamped, then written back so the cell shows the
			// stored value. For example, typing 150 stores 1.0 and the cell then shows 100.
			Data.Percent = HeatmapThresholdCellFactory.ConvertThresholdPercent((string)HeatmapThresholdCell.Value);
			HeatmapThresholdCell.Value = HeatmapThresholdCellFactory.FormatThresholdPercent(Data.Percent);
			var backColorPick = (ColorPick) BackColorCell.Value;
			Data.Color = backColorPick.Color; 
		}

		protected override HeatmapThreshold GetData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			var heatmapGroup = visualParameters.Heatmap;
			if (heatmapGroup == null) return null;

			var heatmapThresholds = heatmapGroup.Thresholds;
			if (heatmapThresholds == null || heatmapThresholds.Count == 0) return null;

			var childIndex = ChildIndex;
			// Returns null for an index outside the list, which hides the row in DoAttachToData.
			return childIndex < 0 || childIndex >= heatmapThresholds.Count ? null : heatmapThresholds[childIndex];
		}

		protected override IHeatmapThresholdMetadata GetMetatada(IMetadataProvider metadataProvider)
		{
			return metadataProvider.HeatmapThresholdMetadata;
		}

		protected override bool DoScrollToBuilder()
		{
			// Tries to focus the operator drop-down and falls back to the base scrolling when
			// focus fails.
			return HeatmapOperatorCell.Control.Focus() || base.DoScrollToBuilder();
		}
		#endregion Override base class members

		private void groupRowCrossButtonPolicyButtonClick(object sender, EventArgs e)
		{
			// Asks the parent to remove this row instead of removing it here.
			RequestRemovalByParent();
		}

		private void groupRowCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			if (HeatmapThresholdCell.Control.Focused)
			{
				// get threshold, change it by 1% per whole wheel notch and format into text again
				var currentPercent = HeatmapThresholdCellFactory.ConvertThresholdPercent((string)HeatmapThresholdCell.Value);
				// Delta is divided by the notch size using integer division, so partial notches
				// count as zero. Dividing by 100 then gives a fraction. For example, Delta 120
				// with a notch size of 120 adds 0.01, turning 42 into 43, while Delta 60 adds
				// nothing.
				currentPercent += e.Delta / SystemInformation.MouseWheelScrollDelta / 100d;
				HeatmapThresholdCell.Value = HeatmapThresholdCellFactory.FormatThresholdPercent(currentPercent);
				e.Handled = true;
			}
		}
	}

	#region HeatmapThresholdCellFactory class
	/// <summary>
	/// Creates the cells for a threshold row by column: column 0 is a drop-down, column 1 is a
	/// percent text box and every later column is a color cell.
	/// </summary>
	internal sealed class HeatmapThresholdCellFactory : ICellFactory
	{
		/// <summary>
		/// Stored fractions are multiplied by this value for display and parsed numbers are divided
		/// by it.
		/// </summary>
		internal const double MAX_PERCENT = 100.0;
		/// <summary>
		/// Three characters are enough for whole percents from 0 to 100.
		/// </summary>
		private const int MAX_THRESHOLD_PERCENT_TEXT_LENGTH = 3;
		
		private const int THRESHOLD_PERCENT_DECIMAL_DIGITS_COUNT = 0;

		private const string PERCENT_LABEL = @"%";
		

		private static readonly Padding PercentLabelPadding = new Padding(1, 3, 1, 3);
		private static readonly ITextValidator _thresholdPercentTextValidator; 

		#region Validation Stuff
		private static readonly System.Globalization.NumberStyles _thresholdPercentNumberStyles = System.Globalization.NumberStyles.Float;
		private static readonly System.Globalization.NumberFormatInfo _thresholdPercentFormatProvider = createThresholdPercentFormatProvider();
		#endregion Validation Stuff

		/// <summary>
		/// Static field initializers run before this body, so the format provider already exists
		/// when the validator is built from it.
		/// </summary>
		static HeatmapThresholdCellFactory()
		{
			_thresholdPercentTextValidator = createThresholdPercentTextValidator();
		}

		#region Implementation of ICellFactory
		Cell ICellFactory.CreateCell(int columnIndex)
		{
			switch (columnIndex)
			{
				case 0:
					{
						return new DropDownCell();
					}
				case 1:
					{
						var cell = new TextEditCell
									{
										Control = {MaxLength = MAX_THRESHOLD_PERCENT_TEXT_LENGTH, TextValidator = _thresholdPercentTextValidator,},
									};
						// Shows a fixed percent sign at the right of the text box.
						cell.ApplyPolicy(new CellPolicyStaticText(PERCENT_LABEL, PercentLabelPadding, HorizontalAlignment.Right));
						return cell;
					}
				default:
					{
						return new ColorCell();
					}
			}
		}
		#endregion Implementation of ICellFactory

		#region Validation Stuff
		public static string FormatThresholdPercent(double thresholdPercent)
		{
			thresholdPercent = normalizeThresholdPercent(thresholdPercent);
			// For example, 0.374 becomes 37.4 and then rounds to 37, and a value above 1 is first
			// clamped so it shows 100.
			thresholdPercent = System.Math.Round(thresholdPercent * MAX_PERCENT, THRESHOLD_PERCENT_DECIMAL_DIGITS_COUNT);
			return thresholdPercent.ToString(@"G", _thresholdPercentFormatProvider);
		}

		public static double ConvertThresholdPercent(string thresholdPercentAsString)
		{
			double result;
			// Text that can't be parsed, including an empty string, yields 0.
			if (!double.TryParse(thresholdPercentAsString, _thresholdPercentNumberStyles, _thresholdPercentFormatProvider, out result))
			{
				return 0.0;
			}

			// For example, "37" becomes 0.37, and "250" becomes 2.5, which is clamped to 1.0.
			result = System.Math.Round(result, THRESHOLD_PERCENT_DECIMAL_DIGITS_COUNT) / MAX_PERCENT;
			return normalizeThresholdPercent(result);
		}

		private static double normalizeThresholdPercent(double thresholdPercent)
		{
			// Always convert value in the range [0, 1]
			thresholdPercent = System.Math.Max(thresholdPercent, 0.0);
			thresholdPercent = System.Math.Min(thresholdPercent, 1.0);
			return thresholdPercent;
		}

		private static ITextValidator createThresholdPercentTextValidator()
		{
			return TextValidatorFactory.GetTextValidatorNumeric(false, false, _thresholdPercentFormatProvider);
		}

		private static System.Globalization.NumberFormatInfo createThresholdPercentFormatProvider()
		{
			// The invariant culture is cloned with zero decimal digits and made read-only, so
			// parsing and formatting don't depend on the user's locale.
			var result = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
			result.NumberDecimalDigits = THRESHOLD_PERCENT_DECIMAL_DIGITS_COUNT;
			return System.Globalization.NumberFormatInfo.ReadOnly(result);
		}
		#endregion Validation Stuff
	}
	#endregion HeatmapThresholdCellFactory class
}
