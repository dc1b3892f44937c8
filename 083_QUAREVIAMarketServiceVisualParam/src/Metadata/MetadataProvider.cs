/*
 * Gathers one metadata object for each kind of visual parameters group, condition or filter, and
 * hands them out through read-only properties. Each object is created by a field initializer when
 * the provider is constructed. Every later property read returns that same instance, so the
 * objects live as long as the provider. Context help for the provider comes from a fixed help id,
 * exposed only through IContextHelpProvider.
 */
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;
using QUAREVIA.Market.Service.VisualParameters.Properties;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	internal class MetadataProvider : IMetadataProvider
	{
		private const int HELP_ID = 167401;

		public IBasicFormattingGroupMetadata BasicFormattingMetadata
		{
			get
			{
				return _basicFormattingGroupMetadata;
			}
		}

		public IVisualParametersGroupMetadata<ConditionalColoringGroup, ConditionalColoringGroupParameters> ConditionalColoringMetadata
		{
			get
			{
				return _conditionalColoringGroupMetadata;
			}
		}

		public ISimpleConditionMetadata SimpleConditionMetadata
		{
			get
			{
				return _simpleConditionMetadata;
			}
		}

		public IHistogramGroupMetadata HistogramMetadata
		{
			get
			{
				return _histogramGroupMetadata;
			}
		}

		public IVisualParametersGroupMetadata<HeatmapGroup, HeatmapGroupParameters> HeatmapMetadata
		{
			get
			{
				return _heatmapGroupMetadata;
			}
		}

		public IHeatmapThresholdMetadata HeatmapThresholdMetadata
		{
			get
			{
				return _heatmapThresholdMetadata;
			}
		}

		/// <summary>
		/// Read from Resources on each access rather than stored in a field.
		/// </summary>
		public string ConflictedColorTooltip
		{
			get
			{
				return Resources.ConflictedColorCellTooltip;
			}
		}

		public IMarketDepthColoringGroupMetadata MarketDepthColoringGroupMetadata
		{
			get { return _marketDepthColoringGroupMetadata; }
		}

		public IFilteringGroupMetadata FilteringMetadata
		{
			get { return _filteringMetadata; }
		}

		public ISimpleFilterMetadata SimpleFilterMetadata
		{
			get { return _simpleFilterMetadata; }
		}

		#region IContextHelpProvider Members

		/// <summary>
		/// Explicit implementation. The constant is converted to a non-null int? on each read.
		/// </summary>
		int? IContextHelpProvider.HelpId
		{
			get { return HELP_ID; }
		}

		#endregion

		/// <summary>
		/// Instance field initializers run before any constructor body, wherever they appear in the
		/// class, so the properties above never see an unset field. Each provider builds its own
		/// instances; only the static caption maps inside those classes are shared between
		/// providers.
		/// </summary>
		private readonly BasicFormattingGroupMetadata _basicFormattingGroupMetadata = new BasicFormattingGroupMetadata();
		private readonly ConditionalColoringGroupMetadata _conditionalColoringGroupMetadata = new ConditionalColoringGroupMetadata();
		private readonly SimpleConditionMetadata _simpleConditionMetadata = new SimpleConditionMetadata();
		private readonly HistogramGroupMetadata _histogramGroupMetadata = new HistogramGroupMetadata();
		private readonly HeatmapGroupMetadata _heatmapGroupMetadata = new HeatmapGroupMetadata();
		private readonly HeatmapThresholdMetadata _heatmapThresholdMetadata = new HeatmapThresholdMetadata();
		private readonly MarketDepthColoringGroupMetadata _marketDepthColoringGroupMetadata = new MarketDepthColoringGroupMetadata();
		/// <summary>
		/// These two fields are typed by their interfaces, while the fields above keep the concrete
		/// classes.
		/// </summary>
		private readonly IFilteringGroupMetadata _filteringMetadata = new FilteringGroupMetadata();
		private readonly ISimpleFilterMetadata _simpleFilterMetadata = new SimpleFilterMetadata();
	}
}
