/*
 * Describes the histogram group of visual parameters: default bar colors, bar thickness, axis
 * location and bars-only flag. It provides a check and a reset against those defaults, and a
 * caption and tooltip pair for each parameter the editor shows. The base class receives the group
 * caption and a tooltip built from it, and GetParameterMetadata maps each HistogramGroupParameters
 * value to its label. A static two-way map between thickness captions and HistogramBarsThickness
 * values is built once and shared by every instance through IHistogramGroupMetadata.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	internal sealed class HistogramGroupMetadata : VisualParametersGroupMetadataBase<HistogramGroup, HistogramGroupParameters>, IHistogramGroupMetadata
	{
		/// <summary>
		/// Public, so other code can use the same default bar colors. FromArgb with three
		/// components yields a fully opaque color.
		/// </summary>
		public static readonly Color DefaultGreenColor = Color.FromArgb(0x07, 0xBB, 0x06);
		public static readonly Color DefaultRedColor = Color.FromArgb(0xED, 0x26, 0x02);

		/// <summary>
		/// Built when the type is first initialized, so the captions are read from Resources once
		/// and kept for the life of the process.
		/// </summary>
		private static readonly IReadOnlyDualMap<string, HistogramBarsThickness> _barsThicknessCaptionsMap = createBarsThicknessCaptionsMap();
		private const HistogramBarsThickness DefaultHistogramBarsThickness = HistogramBarsThickness.Medium;
		private const bool DefaultToShowBarsOnly = false;
		private const HistogramAxisLocation DefaultHistogramAxisLocation = HistogramAxisLocation.Center;
		private const int HELP_ID = 167404;

		/// <summary>
		/// The tooltip is made by inserting the group caption into the shared group tooltip
		/// pattern.
		/// </summary>
		public HistogramGroupMetadata()
			: base(HELP_ID, Resources.HistogramGroupCaption, string.Format(Resources.GroupTooltipPattern, Resources.HistogramGroupCaption))
		{
		}

		public override bool IsDefault(HistogramGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			// True only when all five properties hold the values Reset assigns. Color's ==
			// compares the whole struct, including known-color identity and name, so a color with
			// the same ARGB but a different origin does not match.
			return (
				group.NegativeColor == DefaultRedColor
				&& group.PositiveColor == DefaultGreenColor
				&& group.Thickness == HistogramBarsThickness.Medium
				&& group.AxisLocation == HistogramAxisLocation.Center
				&& !group.ToShowBarsOnly);
		}

		public override void Reset(HistogramGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			group.ToShowBarsOnly = DefaultToShowBarsOnly;
			group.PositiveColor = DefaultGreenColor;
			group.NegativeColor = DefaultRedColor;
			group.AxisLocation = DefaultHistogramAxisLocation;
			group.Thickness = DefaultHistogramBarsThickness;
			group.ToShowBarsOnly = DefaultToShowBarsOnly;
		}

		public override IVisualParametersMetadata GetParameterMetadata(HistogramGroupParameters parameter, HistogramGroup group)
		{
			switch (parameter)
			{
				// None has no metadata, so callers get null rather than an error.
				case HistogramGroupParameters.None:
					return null;

				case HistogramGroupParameters.PositiveColor:
					return new VisualParametersMetadataBase(Resources.HistogramGroupPositiveColorLabel, Resources.HistogramGroupPositiveColorLabelTooltip);

				case HistogramGroupParameters.NegativeColor:
					return new VisualParametersMetadataBase(Resources.HistogramGroupNegativeColorLabel, Resources.HistogramGroupNegativeColorLabelTooltip);

				case HistogramGroupParameters.ColorLabel:
					return new VisualParametersMetadataBase(Resources.HistogramGroupColorLabel, Resources.HistogramGroupColorLabelTooltip);

				case HistogramGroupParameters.ThicknessOfBars:
					return new VisualParametersMetadataBase(Resources.HistogramGroupThiknessLabel, Resources.HistogramGroupThiknessLabelTooltip);

				case HistogramGroupParameters.LocationOfAxis:
					return new VisualParametersMetadataBase(Resources.HistogramGroupLocationOfAxisLabel, Resources.HistogramGroupLocationOfAxisLabelTooltip);

				case HistogramGroupParameters.ShowBarsOnly:
					return new VisualParametersMetadataBase(Resources.HistogramGroupShowBarsOnlyLabel, Resources.HistogramGroupShowBarsOnlyLabelTooltip);

				// The four axis-position choices have an empty caption and carry only a tooltip.
				case HistogramGroupParameters.LocationOfAxisLeftRight:
					return new VisualParametersMetadataBase(string.Empty, Resources.HistogramGroupLocationOfAxisLeftRightTooltip);

				case HistogramGroupParameters.LocationOfAxisAllLeft:
					return new VisualParametersMetadataBase(string.Empty, Resources.HistogramGroupLocationOfAxisAllLeftTooltip);

				case HistogramGroupParameters.LocationOfAxisCenter:
					return new VisualParametersMetadataBase(string.Empty, Resources.HistogramGroupLocationOfAxisCenterTooltip);

				case HistogramGroupParameters.LocationOfAxisAllRight:
					return new VisualParametersMetadataBase(string.Empty, Resources.HistogramGroupLocationOfAxisAllRightTooltip);
			}

			// Any parameter value without a case, such as a newly added enum member, reaches this
			// check with a false condition.
			QUAREVIAUtils.VerifyArgument(false, "Unsupported Parameter: {0}", parameter);
			return null;
		}

		#region IHistogramGroupMetadata Members

		/// <summary>
		/// Explicit implementation, so the map is reachable only through IHistogramGroupMetadata.
		/// Every instance returns the same static map.
		/// </summary>
		IReadOnlyDualMap<string, HistogramBarsThickness> IHistogramGroupMetadata.BarsThicknessCaptions
		{
			get
			{
				return _barsThicknessCaptionsMap;
			}
		}

		#endregion

		/// <summary>
		/// Adds the captions in Thick, Medium, Thin order, pairing each caption both ways with its
		/// enum value.
		/// </summary>
		private static IReadOnlyDualMap<string, HistogramBarsThickness> createBarsThicknessCaptionsMap()
		{
			DualMap<string, HistogramBarsThickness> result = new DualMap<string, HistogramBarsThickness>();
			result.Add(Resources.ThickHistogramThicknessCaption, HistogramBarsThickness.Thick);
			result.Add(Resources.MediumHistogramThicknessCaption, HistogramBarsThickness.Medium);
			result.Add(Resources.ThinHistogramThicknessCaption, HistogramBarsThickness.Thin);
			return result;
		}
	}
}
