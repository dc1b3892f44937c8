using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Styles;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
	public sealed class FilteringGroupBuilder : GroupBuilderBase<FilteringGroup, IFilteringGroupMetadata, FilteringGroupParameters>, IBackColorProvider
	{
		private string _initialWatchListName;
		private readonly SimpleFilterCyclicFactory _simpleFilterCyclicFactory = new SimpleFilterCyclicFactory();

		public FilteringGroupBuilder()
		{
		}

		/// <summary>Gets watch list name</summary>
		public string WatchListName
		{
			// Never null: an empty string stands for both missing data and a caption that is not
			// set.
			get { return !HasData || string.IsNullOrEmpty(Data.Caption) ? string.Empty : Data.Caption; }
		}

		/// <summary>Gets whether watch list name can be edited</summary>
		public bool CanEditWatchListName
		{
			// Editing is allowed only after DoAttachToData has attached the factory to metadata;
			// CanCommitWatchListName relies on this before it uses Metadata.
			get { return HasData && _simpleFilterCyclicFactory.Metadata != null; }
		}

		/// <summary>Gets whether group operator can be edited</summary>
		public bool CanEditGroupOperator
		{
			get { return HasData; }
		}

		/// <summary>Gets group operator</summary>
		public FilteringGroupOperator? GroupOperator
		{
			get { return !HasData ? (FilteringGroupOperator?)null : Data.GroupOperator; }
		}

		/// <summary>Gets whether it's possible to add new simple filter</summary>
		public bool CanAddNewSimpleFilter
		{
			// The filter needs at least one column to choose from, so adding is blocked when the
			// factory has no column items.
			get { return HasData && _simpleFilterCyclicFactory.ColumnNameComboBoxItems.Length > 0; }
		}

		/// <summary>Adds a new simple filter to the group</summary>
		public void AddNewSimpleFilter()
		{
			// The order matters. The data item comes first, then builders are added for any items
			// that have none, and only then is the grid refreshed and scrolled to the new index.
			var newDataItemIndex = addNewDataItem();
			if (newDataItemIndex < 0) return;

			addExtraChildBuilders();

			UpdateGridFromData(true);
			ScrollToChildBuilder(newDataItemIndex);
		}

		#region IBackColorProvider Members

		/// <summary>Background color for the filtering group</summary>
		public Color BackColor
		{
			[DebuggerStepThrough]
			get { return Level2BackColor; }
		}

		#endregion IBackColorProvider Members

		/// <summary>Checks if specified watch name is valid for current filtering group</summary>
		/// <param name="proposedWatchListName">either valid watch list name or value which could be used for message box presentation</param>
		public bool CanCommitWatchListName(ref string proposedWatchListName)
		{
			// The initial name is passed in so that keeping the caption loaded at attach time
			// still passes validation. The name may come back changed through ref.
			return CanEditWatchListName && _simpleFilterCyclicFactory.Metadata.ValidateWatchListName(ref proposedWatchListName, _initialWatchListName);
		}

		/// <summary>Sets watch list name into group</summary>
		/// <param name="proposedWatchListName">watch list name level to set</param>
		/// <returns>true if watch list name has been set</returns>
		public bool CommitWatchListName(ref string proposedWatchListName)
		{
			if (!CanCommitWatchListName(ref proposedWatchListName)) return false;

			// Change is reported only when the caption really differs, so committing the same name
			// does not raise a data change.
			if (!Equals(Data.Caption, proposedWatchListName))
			{
				Data.Caption = proposedWatchListName;
				NotifyDataChanged(false);
			}

			return true;
		}

		/// <summary>Sets group operator into group</summary>
		/// <param name="proposedGroupOperator">group operator to set</param>
		/// <returns>true if group operator has been set</returns>
		public bool CommitGroupOperator(FilteringGroupOperator proposedGroupOperator)
		{
			if (!CanEditGroupOperator) return false;

			if (!Equals(Data.GroupOperator, proposedGroupOperator))
			{
				Data.GroupOperator = proposedGroupOperator;
				NotifyDataChanged(false);
			}

			return true;
		}

		#region Base class overrides
		/// <summary>Gets data associated with builder</summary>
		/// <param name="visualParameters">visual parameters which are an input for data retrieval</param>
		/// <returns>visual parameters group</returns>
		protected override FilteringGroup GetData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			return visualParameters.Filtering;
		}

		protected override IFilteringGroupMetadata GetMetatada(IMetadataProvider metadataProvider)
		{
			return metadataProvider.FilteringMetadata;
		}

		protected override void DoRemoveChildBuilder(int index)
		{
			// Data may be missing here, but the child builder is still removed so the grid matches
			// the list.
			if (HasData) Data.Filters.RemoveAt(index);
			base.DoRemoveChildBuilder(index);
		}

		protected override void DoAttachToData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			base.DoAttachToData(visualParameters);

			// Without data there is nothing to attach, so the factory metadata and the initial
			// name stay as they were.
			if (!HasData) return;

			// attach factory to metadata
			_simpleFilterCyclicFactory.UpdateMetadata(visualParameters);
			// initialize original watch list name
			_initialWatchListName = Data.Caption;
			// extra child builders
			addExtraChildBuilders();
		}
		#endregion Base class overrides

		private int addNewDataItem()
		{
			if (!CanAddNewSimpleFilter) return -1;

			var list = Data.Filters;
			if (list == null) return -1;

			var newSimpleFilter = Data.CreateDefaultSimpleFilter(null);
			list.Add(newSimpleFilter);
			return list.Count - 1;
		}

		private void addExtraChildBuilders()
		{
			// Only missing builders are added; if the data holds as many items as there are
			// builders, or fewer, the loop does not run.
			var itemsCount = getDataItemsCount() - ChildBuildersCount;
			for (var i = 0; i < itemsCount; ++i)
				AddChildBuilder(new SimpleFilterBuilder());
		}

		private int getDataItemsCount()
		{
			if (!HasData) return 0;
			var list = Data.Filters;
			return list == null ? 0 : list.Count;
		}
	}

	#region SimpleFilterCellFactory class
	internal sealed class SimpleFilterCellFactory : ICellFactory
	{
		private readonly object[] _conditionOperatorCaptions;
		private readonly ImageList _crossButonImageList;

		public SimpleFilterCellFactory(object[] conditionOperatorCaptions, ImageList crossButonImageList)
		{
			_conditionOperatorCaptions = QUAREVIAUtils.EnsureArgumentNotNull(conditionOperatorCaptions, "conditionOperatorCaptions");
			_crossButonImageList = QUAREVIAUtils.EnsureArgumentNotNull(crossButonImageList, "crossButonImageList");
		}

		#region ICellFactory Members

		Cell ICellFactory.CreateCell(int columnIndex)
		{
			// Columns 0 and 1 are empty drop-downs, column 2 holds the operator captions, columns
			// 3 and 4 are text edits, and every other index gets a cross button.
			switch (columnIndex)
			{
				case 0:
				case 1:
					{
						return SimpleConditionOperatorCellFactory.CreateDropDownCell();
					}
				case 2:
					{
						var result = SimpleConditionOperatorCellFactory.CreateDropDownCell();
						result.Control.Items.AddRange(_conditionOperatorCaptions);
						return result;
					}
				case 3:
				case 4:
					{
						return SimpleConditionOperatorCellFactory.CreateTextEditCell();
					}
				default :
					{
						return new ButtonCell(_crossButonImageList);
					}
			}
		}
		#endregion ICellFactory Members
	}

	#endregion SimpleFilterCellFactory class
}
