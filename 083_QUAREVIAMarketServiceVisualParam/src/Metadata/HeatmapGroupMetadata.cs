using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	/// <summary>
	/// Metadata for <see cref="HeatmapGroup"/>.
	/// </summary>
	internal sealed class HeatmapGroupMetadata : VisualParametersGroupMetadataBase<HeatmapGroup, HeatmapGroupParameters>
	{
		#region Public methods

		/// <summary>
		/// Constructor
		/// </summary>
		public HeatmapGroupMetadata()
			: base(HELP_ID, Resources.HeatmapGroupCaption, string.Format(Resources.GroupTooltipPattern, Resources.HeatmapGroupCaption))
		{
		}

		/// <summary>
		/// Check if current object has at default values
		/// </summary>
		/// <param name="group">Object to check</param>
		/// <returns>True if object has default values</returns>
		public override bool IsDefault(HeatmapGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			// The default is exactly three thresholds in a fixed order; reordering them makes the
			// group non-default.
			if (group.Thresholds.Count != 3)
				return false;

			HeatmapThreshold threshold = group.Thresholds[0];
			// First threshold: greater than 0.75 shows green.
			if (threshold.Operator != DEFAULT_OPERATOR_UP ||
				threshold.Percent != DefaultThresholdGreen ||
				threshold.Color != DefaultColors.DefaultGreenColor)
			{
				return false;
			}

			threshold = group.Thresholds[1];
			// Second threshold: greater than 0.25 shows yellow; it follows the green one so values
			// above 0.75 match green first if checked in order.
			if (threshold.Operator != DEFAULT_OPERATOR_UP ||
				threshold.Percent != DefaultThresholdRed ||
				threshold.Color != DefaultColors.DefaultYellowColor)
			{
				return false;
			}

			threshold = group.Thresholds[2];
			// Third threshold: less than 0.25 shows red; the bound is shared with yellow, so a
			// value of exactly 0.25 matches neither.
			if (threshold.Operator != DEFAULT_OPERATOR_DOWN ||
				threshold.Percent != DefaultThresholdRed ||
				threshold.Color != DefaultColors.DefaultRedColor)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns object to default values
		/// </summary>
		/// <param name="group">Object to reset</param>
		public override void Reset(HeatmapGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			// Clearing first keeps the count at exactly three, as IsDefault requires.
			group.Thresholds.Clear();

			HeatmapThreshold thresholdUp = new HeatmapThreshold
			{
				IsInitialized = true,
				Operator = DEFAULT_OPERATOR_UP,
				Percent = DefaultThresholdGreen,
				Color = DefaultColors.DefaultGreenColor
			};

			HeatmapThreshold thresholdUp2 = new HeatmapThreshold
			{
				IsInitialized = true,
				Operator = DEFAULT_OPERATOR_UP,
				Percent = DefaultThresholdRed,
				Color = DefaultColors.DefaultYellowColor
			};

			HeatmapThreshold thresholdDown = new HeatmapThreshold
			{
				IsInitialized = true,
				Operator = DEFAULT_OPERATOR_DOWN,
				Percent = DefaultThresholdRed,
				Color = DefaultColors.DefaultRedColor
			};

			// The add order must match the index order that IsDefault checks.
			group.Thresholds.Add(thresholdUp);
			group.Thresholds.Add(thresholdUp2);
			group.Thresholds.Add(thresholdDown);
		}

		/// <summary>
		/// Returns the metadata of the requested parameter
		/// </summary>
		/// <param name="parameter">The <see cref="HeatmapGroupParameters"/> whose metadata is requested.</param>
		/// <param name="group">The <see cref="HeatmapGroup"/> that metadata will be determined in context of.
		/// <remarks>Passed value can be null.</remarks></param>
		/// <returns>The requested metadata.
		/// <remarks>If there is no metadata for the given parameter then empty one will be returned.</remarks></returns>
		public override IVisualParametersMetadata GetParameterMetadata(HeatmapGroupParameters parameter, HeatmapGroup group)
		{
			// This group has no per-parameter captions, so callers always get null.
			return null;
		}

		/// <summary>
		/// Gets the <see cref="IVisualParametersMetadata"/> associated with the Plus button.
		/// </summary>
		public override IVisualParametersMetadata PlusButtonMetadata
		{
			get { return new VisualParametersMetadataBase(string.Empty, Resources.HeatmapGroupPlusButtonTooltip); }
		}

		#endregion //Public methods

		#region Private methods and variables

		private const int HELP_ID = 167405;
		/// <summary>
		/// Percentages are fractions of one, so 0.75 means 75 percent.
		/// </summary>
		private const double DefaultThresholdGreen = 0.75, DefaultThresholdRed = 0.25;
		private const HeatmapOperator DEFAULT_OPERATOR_UP = HeatmapOperator.GreaterThan;
		private const HeatmapOperator DEFAULT_OPERATOR_DOWN = HeatmapOperator.LessThan;

		#endregion //Private methods and variables
	}
}
