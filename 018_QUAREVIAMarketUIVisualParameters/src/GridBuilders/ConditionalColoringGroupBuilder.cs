/*
 * Builds the grid section for the conditional coloring group of visual parameters, with one
 * SimpleConditionBuilder child for each entry in Data.Conditions. The collection base class adds,
 * removes and counts items through the overrides here. The cyclic condition factory is created
 * when grid rows are initialized and is refreshed from the visual parameters each time the builder
 * attaches to data. InitializeGridRows must therefore run before DoAttachToData or
 * DoAddNewDataItem.
 */
using System;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
	public sealed class ConditionalColoringGroupBuilder : CollectionGroupBuilderBase<ConditionalColoringGroup, IVisualParametersGroupMetadata<ConditionalColoringGroup, ConditionalColoringGroupParameters>, ConditionalColoringGroupParameters>
	{
		/// <summary>
		/// Created in InitializeGridRows; it supplies every new condition that DoAddNewDataItem
		/// appends.
		/// </summary>
		private SimpleConditionCyclicFactory _counter;

		public ConditionalColoringGroupBuilder() : base(false)
		{
		}
		#region Base Overrides
		protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentParentGridBuilderInfo)
		{
			// Built from the provider's simple-condition metadata before the base call, so the
			// factory exists before any data attach uses it.
			_counter = new SimpleConditionCyclicFactory(parentParentGridBuilderInfo.MetadataProvider.SimpleConditionMetadata);
			return base.InitializeGridRows(parentParentGridBuilderInfo);
		}

		protected override ConditionalColoringGroup GetData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			return visualParameters.ConditionalColoring;
		}

		protected override IVisualParametersGroupMetadata<ConditionalColoringGroup, ConditionalColoringGroupParameters> GetMetatada(IMetadataProvider metadataProvider)
		{
			return metadataProvider.ConditionalColoringMetadata;
		}

		protected override void DoAttachToData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			base.DoAttachToData(visualParameters);
			// Runs after the base attach, so the group data is already bound when the factory is
			// given the current visual parameters.
			_counter.UpdateMetadata(visualParameters);
		}
		#endregion Base Overrides

		protected override int DoAddNewDataItem()
		{
			// Returns -1 when there is no group or no condition list, which means nothing was
			// added. Otherwise it returns the new item's index, for example 2 after appending to a
			// list of two.
			if (!HasData) return -1;
			var list = Data.Conditions;
			if (list == null) return -1;

			list.Add(_counter.GetNextCondition());
			return list.Count - 1;
		}

		protected override void DoRemoveChildBuilder(int index)
		{
			// The data item is removed before the child builder, so list entries and child
			// builders stay matched by index. Data and Conditions must exist here.
			Data.Conditions.RemoveAt(index);
			base.DoRemoveChildBuilder(index);
		}

		protected override VisualParametersGridBuilder CreateChildBuilder()
		{
			return new SimpleConditionBuilder();
		}

		protected override int GetDataItemsCount()
		{
			// With no group or no list the count is zero, so no child rows are built.
			if (!HasData) return 0;
			var list = Data.Conditions;
			return list == null ? 0 : list.Count;
		}

		protected override void OnChildBuilderDataChanged(VisualParametersGridBuilder childBuilder, EventArgs args)
		{
			var simpleConditionBuilder = childBuilder as SimpleConditionBuilder;
			// When an edited child condition is inactive, the next automatic activation is
			// cancelled before the base handling runs.
			if (simpleConditionBuilder != null
				&& !simpleConditionBuilder.IsDataActive)
			{
				CancelNextOneDataAutoActivation();
			}
			
			base.OnChildBuilderDataChanged(childBuilder, args);
		}
	}
}
