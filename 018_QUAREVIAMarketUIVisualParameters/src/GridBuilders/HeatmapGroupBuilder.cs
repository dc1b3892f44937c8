/*
 * Builds the heatmap section of visual parameters, with one HeatmapThresholdBuilder child for each
 * entry in Data.Thresholds. The collection base class calls these overrides to add, remove and
 * count thresholds.
 */
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
	public sealed class HeatmapGroupBuilder : CollectionGroupBuilderBase<HeatmapGroup, IVisualParametersGroupMetadata<HeatmapGroup, HeatmapGroupParameters>, HeatmapGroupParameters>
	{
		public HeatmapGroupBuilder() : base(true)
		{
		}

		protected override HeatmapGroup GetData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			return visualParameters.Heatmap;
		}

		protected override IVisualParametersGroupMetadata<HeatmapGroup, HeatmapGroupParameters> GetMetatada(IMetadataProvider metadataProvider)
		{
			return metadataProvider.HeatmapMetadata;
		}

		protected override int DoAddNewDataItem()
		{
			if (!HasData) return -1;
			var list = Data.Thresholds;
			if (list == null) return -1;

			// A new threshold starts with HeatmapThreshold's default values. The method returns
			// its index, or -1 when there is no group or list.
			list.Add(new HeatmapThreshold());
			return list.Count - 1;
		}

		protected override void DoRemoveChildBuilder(int index)
		{
			// The data entry is removed before the child builder, so thresholds and child rows
			// stay aligned by index.
			Data.Thresholds.RemoveAt(index);
			base.DoRemoveChildBuilder(index);
		}

		protected override VisualParametersGridBuilder CreateChildBuilder()
		{
			return new HeatmapThresholdBuilder();
		}

		protected override int GetDataItemsCount()
		{
			if (!HasData) return 0;
			var list = Data.Thresholds;
			return list == null ? 0 : list.Count;
		}
	}
}
