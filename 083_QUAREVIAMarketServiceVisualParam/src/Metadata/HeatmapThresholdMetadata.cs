using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	/// <summary>
	/// Contains required information about <see cref="HeatmapThreshold"/>
	/// </summary>
	internal sealed class HeatmapThresholdMetadata :
		VisualParametersGroupMetadataBase<HeatmapThreshold, HeatmapThresholdParameters>, IHeatmapThresholdMetadata
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public HeatmapThresholdMetadata()
			: base(null, Resources.HeatmapGroupCaption, Resources.HeatmapThresholdTooltip)
		{
		}

		/// <summary>
		/// Check if current object has at default values
		/// </summary>
		/// <param name="group">Object to check</param>
		/// <returns>True if object has default values</returns>
		public override bool IsDefault(HeatmapThreshold group)
		{
			QUAREVIAUtils.EnsureArgumentNotNull(group, "group");

			// A single threshold's default is greater than 0 in green, unlike the group's first
			// default threshold, which uses 0.75.
			return group.Operator == DEFAULT_OPERATOR &&
				group.Percent == DefaultThresholdGreen &&
				group.Color == DefaultColors.DefaultGreenColor;
		}

		/// <summary>
		/// Returns object to default values
		/// </summary>
		/// <param name="group">Object to reset</param>
		public override void Reset(HeatmapThreshold group)
		{
			QUAREVIAUtils.EnsureArgumentNotNull(group, "group");

			// IsInitialized is left unchanged here, unlike the thresholds that
			// HeatmapGroupMetadata creates.
			group.Operator = DEFAULT_OPERATOR;
			group.Percent = DefaultThresholdGreen;
			group.Color = DefaultColors.DefaultGreenColor;
		}

		/// <summary>
		/// Returns the metadata of the requested parameter
		/// </summary>
		/// <param name="parameter">The <see cref="HeatmapThresholdParameters"/> whose metadata is requested.</param>
		/// <param name="group">The <see cref="HeatmapThreshold"/> that metadata will be determined in context of.
		/// <remarks>Passed value can be null.</remarks></param>
		/// <returns>The requested metadata.
		/// <remarks>If there is no metadata for the given parameter then empty one will be returned.</remarks></returns>
		public override IVisualParametersMetadata GetParameterMetadata(HeatmapThresholdParameters parameter, HeatmapThreshold group)
		{
			switch (parameter)
			{
				case HeatmapThresholdParameters.None:
					return null;
				case HeatmapThresholdParameters.Operator:
					return new VisualParametersMetadataBase(string.Empty, Resources.HeatmapThresholdTooltip);
				default:
					// Any parameter other than None and Operator fails argument verification.
					QUAREVIAUtils.VerifyArgument(false, "Unsupported value of parameter: {0}", parameter);
					return null;
			}
		}

		#region IHeatmapThresholdMetadata Members

		/// <summary>
		/// Returns dual map of caption/heatmap operator pairs available for <see cref="HeatmapThreshold"/> 
		/// </summary>
		IReadOnlyDualMap<string, HeatmapOperator> IHeatmapThresholdMetadata.HeatmapOperatorCaptions
		{
			get { return _heatmapOperatorCaptions; }
		}

		#endregion

		private static string formatOperatorCaption(HeatmapOperator @operator)
		{
			switch (@operator)
			{
				case HeatmapOperator.GreaterThan:
					return Resources.HeatmapOperatorGreaterThan;
				case HeatmapOperator.LessThan:
					return Resources.HeatmapOperatorLessThan;
				case HeatmapOperator.EqualsTo:
					return Resources.HeatmapOperatorEqualsTo;
				default:
					// An operator with no caption fails verification; adding an enum value
					// requires a case here as well as an entry in the map.
					QUAREVIAUtils.VerifyArgument(false, "Unsupported value of operator: {0}", @operator);
					return null;
			}
		}

		private static IReadOnlyDualMap<string, HeatmapOperator> createHeatmapOperatorCaptions()
		{
			DualMap<string, HeatmapOperator> map = new DualMap<string, HeatmapOperator>();
			// The insertion order sets the order in which the editor's drop-down lists the
			// operators.
			addHeatmapOperatorCaption(map, HeatmapOperator.EqualsTo);
			addHeatmapOperatorCaption(map, HeatmapOperator.GreaterThan);
			addHeatmapOperatorCaption(map, HeatmapOperator.LessThan);
			return map;
		}

		private static void addHeatmapOperatorCaption(DualMap<string, HeatmapOperator> map, HeatmapOperator heatmapOperator)
		{
			map.Add(formatOperatorCaption(heatmapOperator), heatmapOperator);
		}

		/// <summary>
		/// Built once and shared by all instances, so the captions are fixed at first use.
		/// </summary>
		private static readonly IReadOnlyDualMap<string, HeatmapOperator> _heatmapOperatorCaptions = createHeatmapOperatorCaptions();
		private const HeatmapOperator DEFAULT_OPERATOR = HeatmapOperator.GreaterThan;
		private const int DefaultThresholdGreen = 0;
	}
}
