/*
 * Drives one grid row that edits one simple filter of the filtering group, picked from the filter
 * list by ChildIndex. The row holds six cells by position: column name, column group, operator,
 * two parameters and a remove button. Attaching data copies the filter's column id and condition
 * into the cells, and updating from the grid reads them back. The column id always comes first,
 * because the operator list, validators and parameter formatting depend on the column's data type.
 * SimpleFilterCyclicFactory holds the filtering metadata and cached drop-down items, while
 * SimpleConditionBuilder does the shared condition-cell work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    internal sealed class SimpleFilterBuilder : GroupBuilderBase<SimpleFilter, ISimpleFilterMetadata, SimpleFilterParameters>
    {
        private const int MAXIMUM_AUTO_DROP_DOWN_WIDTH = 400;
        private readonly SimpleFilterCyclicFactory _simpleFilterCyclicFactory = new SimpleFilterCyclicFactory();

        private ImageList _crossButtonImageList;
        private Row _simpleFilterRow;

        /// <summary>
        /// Cells are looked up by position in _simpleFilterRow, so these indexes must follow the
        /// cell order that SimpleFilterCellFactory creates.
        /// </summary>
        private DropDownCell ColumnNameCell { get { return this.GetDataCell<DropDownCell>(_simpleFilterRow, 0); } }
        private DropDownCell ColumnGroupNameCell { get { return this.GetDataCell<DropDownCell>(_simpleFilterRow, 1); } }
        private DropDownCell ConditionOperatorCell { get { return this.GetDataCell<DropDownCell>(_simpleFilterRow, 2); } }
        private TextEditCell FirstParameterCell { get { return this.GetDataCell<TextEditCell>(_simpleFilterRow, 3); } }
        private TextEditCell SecondParameterCell { get { return this.GetDataCell<TextEditCell>(_simpleFilterRow, 4); } }
        private ButtonCell CrossButtonCell { get { return this.GetDataCell<ButtonCell>(_simpleFilterRow, 5); } }

        protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            parentGridBuilderInfo = base.InitializeGridRows(parentGridBuilderInfo);
            // The image list must exist before the cell factory below receives it.
            initializeCrossButtonImageList();

            // The operator drop-down starts with the items for DataType.None; attaching data later
            // passes the column's real type to UpdateConditionOperatorCell.
            var conditionOperatorCellItems = SimpleConditionBuilder.GetConditionOperatorCellItems(DataType.None, Metadata.ConditionOperatorCaptions);
            _simpleFilterRow = new Row(new SimpleFilterCellFactory(conditionOperatorCellItems, _crossButtonImageList));
            AdjustSubscriptionToCellValueChanged(true, _simpleFilterRow);
            _simpleFilterRow.CellMouseWheel += onSimpleFilterRowCellMouseWheel;
            _simpleFilterRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

            return new VisualParametersGridBulderInfo(parentGridBuilderInfo, _simpleFilterRow);
        }

        protected override void DestroyGridRows()
        {
            base.DestroyGridRows();
            AdjustSubscriptionToCellValueChanged(false, _simpleFilterRow);
            // This must run before _simpleFilterRow is cleared, because CrossButtonCell reads its
            // cell from that row.
            CrossButtonCell.ButtonClicked -= onCrossButtonClick;
            DisposeUtility.Dispose(ref _crossButtonImageList);
            _simpleFilterRow.CellMouseWheel -= onSimpleFilterRowCellMouseWheel;
            _simpleFilterRow = null;
        }

        protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBulderInfo)
        {
            base.InitializeGridCells(parentGridBulderInfo);
            ApplyCellMetadata(ColumnNameCell, SimpleFilterParameters.ColumnTypeName);
            ApplyCellMetadata(ColumnGroupNameCell, SimpleFilterParameters.ColumnGroupTypeName);
            ApplyCellMetadata(ConditionOperatorCell, SimpleFilterParameters.ConditionOperatorName);
            ApplyCellMetadata(CrossButtonCell, SimpleFilterParameters.RemoveConditionButton);
            ColumnNameCell.Control.MaxAutoDropDownWidth = MAXIMUM_AUTO_DROP_DOWN_WIDTH;
            ColumnGroupNameCell.Control.MaxAutoDropDownWidth = MAXIMUM_AUTO_DROP_DOWN_WIDTH;
            // Paired with the unsubscription in DestroyGridRows.
            CrossButtonCell.ButtonClicked += onCrossButtonClick;
        }

        protected override void DoAttachToData(VisualParameters visualParameters)
        {
            base.DoAttachToData(visualParameters);
            // The row is hidden when no filter exists at ChildIndex.
            _simpleFilterRow.Visible = HasData;
            if (!HasData)
            {
                // Clearing the factory's metadata makes the next attach with data see a change and
                // refill the drop-down lists.
                _simpleFilterCyclicFactory.UpdateMetadata(null);
                return;
            }
            // This is true only when the filtering metadata differs from the previous attach, and
            // it tells attachToColumnIdData to refill the column list.
            var isColumnMetadataUpdated = _simpleFilterCyclicFactory.UpdateMetadata(visualParameters);
            // Without metadata there are no column items or data types, so the cells are left as
            // they are.
            if (_simpleFilterCyclicFactory.Metadata == null)
            {
                return;
            }
            // The column id is attached first because the condition's data type is derived from
            // it.
            attachToColumnIdData(isColumnMetadataUpdated);
            attachToConditionData();
        }

        protected override void DoUpdateDataFromGrid()
        {
            base.DoUpdateDataFromGrid();
            if (!HasData)
            {
                return;
            }
            // The column id is written back first so that getDataType in
            // updateConditionDataFromGrid sees the newly chosen column.
            updateColumnIdDataFromGrid();
            updateConditionDataFromGrid();
        }

        protected override SimpleFilter GetData(VisualParameters visualParameters)
        {
            var filteringGroup = visualParameters.Filtering;
            if (filteringGroup == null)
            {
                return null;
            }
            var filters = filteringGroup.Filters;
            if (filters == null || filters.Count == 0)
            {
                return null;
            }
            // Returns null for a missing filtering group, an empty list or a ChildIndex outside
            // 0..Count-1, such as index 2 with two filters.
            var index = ChildIndex;
            if (index < 0 || index >= filters.Count)
            {
                return null;
            }
            return filters[index];
        }

        protected override ISimpleFilterMetadata GetMetatada(IMetadataProvider metadataProvider)
        {
            return metadataProvider.SimpleFilterMetadata;
        }

        private void attachToConditionData()
        {
            var dataType = getDataType(Data.ColumnId);
            // Data.Operator is mapped to its caption so UpdateConditionOperatorCell can select it,
            // and the operator it returns is stored back into Data.Operator.
            var conditionOperatorCaption = Metadata.ConditionOperatorCaptions[Data.Operator];
            Data.Operator = SimpleConditionBuilder.UpdateConditionOperatorCell(
                dataType,
                conditionOperatorCaption,
                ConditionOperatorCell,
                Metadata.ConditionOperatorCaptions);
            SimpleConditionBuilder.UpdateParametersCellsTextValidator(dataType, FirstParameterCell, SecondParameterCell);
            var parameters = SimpleConditionBuilder.FormatConditionParameters(Data, dataType);
            // The formatted array holds the two parameters in order, one for each parameter cell.
            FirstParameterCell.Value = parameters[0];
            SecondParameterCell.Value = parameters[1];
            // No cell was edited during attach, so null is passed as the modified cell.
            SimpleConditionBuilder.AdjustConditionParametersCellValues(FirstParameterCell, SecondParameterCell, null, dataType);
            SimpleConditionBuilder.UpdateParametersCellsVisibility(Data, FirstParameterCell, SecondParameterCell);
        }

        private void updateConditionDataFromGrid()
        {
            // First update the operator and text validators according to the data type
            var dataType = getDataType(Data.ColumnId);
            // Here the caption comes from the cell the user may have changed, so the stored
            // operator follows the grid.
            Data.Operator = SimpleConditionBuilder.UpdateConditionOperatorCell(dataType, ConditionOperatorCell.Value, ConditionOperatorCell, Metadata.ConditionOperatorCaptions);
            SimpleConditionBuilder.UpdateParametersCellsTextValidator(dataType, FirstParameterCell, SecondParameterCell);

            // Next update the parameters 
            SimpleConditionBuilder.AdjustConditionParametersCellValues(FirstParameterCell, SecondParameterCell, ModifiedCell, dataType);
            var modifiedParameters = new[] { (String)FirstParameterCell.Value, (String)SecondParameterCell.Value };
            // Data.Parameters is replaced by a new two-element array holding the cells' texts
            // after adjustment.
            Data.Parameters = modifiedParameters;
            SimpleConditionBuilder.UpdateParametersCellsVisibility(Data, FirstParameterCell, SecondParameterCell);
        }

        private void attachToColumnIdData(bool isColumnMetadataUpdated)
        {
            // The current selection is read before the list may be refilled, so it can show
            // whether the selected column changes.
            var curentColumnName = getSelectedValueTag<KeyValuePair<String, String>>(ColumnNameCell);
            if (isColumnMetadataUpdated)
            {
                var comboBoxItems = _simpleFilterCyclicFactory.ColumnNameComboBoxItems;
                SimpleConditionBuilder.FillDropDownList(ColumnNameCell, comboBoxItems);
            }
            // The pair matching the stored column id is selected; when no item has that tag, the
            // selection is cleared.
            var newColumnName = _simpleFilterCyclicFactory.Metadata.GetColumnTypeNameToIdPair(Data.ColumnId);
            setSelectedValueByTag(ColumnNameCell, newColumnName);
            // Group items depend on the column, so they are refilled only when the metadata or the
            // column changed; otherwise the current list is kept.
            if (isColumnMetadataUpdated || !Object.Equals(curentColumnName, newColumnName))
            {
                var columnGroupItems = _simpleFilterCyclicFactory.GetColumnGroupNameComboBoxItems(newColumnName);
                SimpleConditionBuilder.FillDropDownList(ColumnGroupNameCell, columnGroupItems);
            }
            // A null column id selects by an empty group id.
            var groupTypeId = Data.ColumnId == null ? String.Empty : Data.ColumnId.GroupTypeId;
            setSelectedValueByTag(ColumnGroupNameCell, groupTypeId);
            // The group drop-down is hidden when the column has no groups.
            ColumnGroupNameCell.Visible = ColumnGroupNameCell.Control.Items.Count > 0;
        }

        private void updateColumnIdDataFromGrid()
        {
            if (_simpleFilterCyclicFactory.Metadata == null)
            {
                return;
            }
            // The grid selection is the new value here, while Data.ColumnId is still the old one.
            // If the user picked another column, its group list is loaded and its first group is
            // selected before the id is read back. For example, switching from column A to B
            // replaces A's groups with B's and selects B's first group.
            var curentColumnName = getSelectedValueTag<KeyValuePair<String, String>>(ColumnNameCell);
            var newColumnName = _simpleFilterCyclicFactory.Metadata.GetColumnTypeNameToIdPair(Data.ColumnId);

            if (!Object.Equals(curentColumnName, newColumnName))
            {
                var comboBoxItems = _simpleFilterCyclicFactory.GetColumnGroupNameComboBoxItems(curentColumnName);
                SimpleConditionBuilder.FillDropDownList(ColumnGroupNameCell, comboBoxItems);
                var columnGroupNameCellVisible = ColumnGroupNameCell.Control.Items.Count > 0;
                ColumnGroupNameCell.Visible = columnGroupNameCellVisible;
                if (columnGroupNameCellVisible)
                {
                    ColumnGroupNameCell.Value = ColumnGroupNameCell.Control.Items[0];
                }
            }
            Data.ColumnId = getColumnIdFromGrid();
        }

        private ColumnId getColumnIdFromGrid()
        {
            var columnName = getSelectedValueTag<KeyValuePair<String, String>>(ColumnNameCell);
            // No selection gives default(KeyValuePair) with a null Value, so both that case and an
            // empty id yield a null ColumnId.
            if (String.IsNullOrEmpty(columnName.Value))
            {
                return null;
            }
            // This is null when the group drop-down has no selection, as with a column that has no
            // groups.
            var groupTypeId = getSelectedValueTag<String>(ColumnGroupNameCell);
            return new ColumnId(columnName.Value, groupTypeId);
        }

        private DataType getDataType(ColumnId columnId)
        {
            if (_simpleFilterCyclicFactory.Metadata != null)
            {
                return _simpleFilterCyclicFactory.Metadata.GetColumnDataType(columnId);
            }
            // Without metadata every column is treated as DataType.None.
            return DataType.None;
        }

        private void initializeCrossButtonImageList()
        {
            var crossButtonImage = SimpleConditionBuilder.CreateCrossButtonImage();
            // The list's image size is taken from the cross image itself, and 32-bit depth keeps
            // its alpha channel.
            _crossButtonImageList = new ImageList
                                        {
                                            ColorDepth = ColorDepth.Depth32Bit,
                                            ImageSize = crossButtonImage.Size
                                        };
            _crossButtonImageList.Images.Add(crossButtonImage);
        }

        private void onCrossButtonClick(object sender, EventArgs e)
        {
            RequestRemovalByParent();
        }

        private void onSimpleFilterRowCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            SimpleConditionBuilder.HandleConditionParameterCellMouseWheel(FirstParameterCell, SecondParameterCell, e);
        }

        private static T getSelectedValueTag<T>(DropDownCell dropDownCell)
        {
            // Items are ComboBoxItem objects with the payload in Tag; with no selected item,
            // default(T) is returned.
            var itemBefore = dropDownCell.Value as ComboBoxItem;
            if (itemBefore != null)
            {
                return (T)itemBefore.Tag;
            }
            return default(T);
        }

        private static void setSelectedValueByTag<T>(DropDownCell dropDownCell, T tag)
        {
            var index = dropDownCell.Control.FindComboBoxItemTag(tag);
            // A negative result from FindComboBoxItemTag clears the selection instead of keeping a
            // stale item.
            dropDownCell.Value = index >= 0 ? dropDownCell.Control.Items[index] : null;
        }
    }
}
