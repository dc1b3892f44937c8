/*
 * Builds and drives the grid rows for one conditional-coloring condition: a group row with an
 * enable check box and a remove button, an operator row holding an operator drop-down and two
 * parameter text cells, and a coloring row with foreground and background color cells.
 * InitializeGridRows creates the rows, InitializeGridCells hooks the check box and button handlers
 * and sets up the color cells, and DestroyGridRows unhooks and releases them. DoAttachToData
 * copies the condition into the cells, DoUpdateDataFromGrid copies cell values back, and
 * OnDataChanged re-checks the group and refreshes its header and parameter visibility. The public
 * static helpers work only on the cells passed to them and read no instance fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Resources;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    internal sealed class SimpleConditionBuilder : GroupBuilderBase<SimpleCondition, ISimpleConditionMetadata, SimpleConditionParameters>
    {
        /// <summary>
        /// Resource name passed to CreateCrossButtonImage for the remove button of the group row.
        /// </summary>
        private const string CROSS_BUTTON_IMAGE_RESOURCE = @"cross_button.png";

        /// <summary>
        /// Parent row of both data rows; it carries the caption, the check box tooltip and the grid
        /// used for tooltips, and exists from InitializeGridRows until DestroyGridRows.
        /// </summary>
        private GroupRowBase _groupRow;
        /// <summary>
        /// Its ButtonClick asks the parent to remove this condition; it is hooked in
        /// InitializeGridCells and unhooked in DestroyGridRows.
        /// </summary>
        private GroupRowGridButtonPolicy _groupRowCrossButtonPolicy;
        /// <summary>
        /// Mirrors Data.IsActive; OnDataChanged may set it programmatically while its handler is
        /// detached.
        /// </summary>
        private GroupRowCheckPolicy _groupRowCheckBoxPolicy;
        // owned by the _crossButtonPolicy
        private Image _crossButtonImage;
        private Row _conditionOperatorRow;
        private Row _conditionColoringRow;
        /// <summary>
        /// Holds the sender only while groupRowCheckBoxCheckedChanged is inside NotifyDataChanged,
        /// so OnDataChanged can tell a check box change from other edits.
        /// </summary>
        private object _activeDataChangedEventSource;
        /// <summary>
        /// Data type of the conditional coloring group; it picks the supported operators, the text
        /// validator, the defaults and whether parameters are parsed as numbers, and falls back to
        /// Double when no group is attached.
        /// </summary>
        private DataType _dataType;

        /// <summary>
        /// Builds a new array on each call, always operator row first and coloring row second, so
        /// callers can subscribe, add or recolor both rows together.
        /// </summary>
        private Row[] DataRows
        {
            [DebuggerStepThrough]
            get
            {
                return new Row[] { _conditionOperatorRow, _conditionColoringRow };
            }
        }

        private DropDownCell ConditionOperatorCell
        {
            [DebuggerStepThrough]
            get
            {
                // The operator drop-down is read straight from the first cell of the operator row,
                // while the parameter cells below are looked up through GetDataCell.
                return _conditionOperatorRow.Cells[0] as DropDownCell;
            }
        }

        private TextEditCell FirstParameterCell
        {
            [DebuggerStepThrough]
            get
            {
                return GetDataCell<TextEditCell>(_conditionOperatorRow, 0);
            }
        }

        private TextEditCell SecondParameterCell
        {
            [DebuggerStepThrough]
            get
            {
                return GetDataCell<TextEditCell>(_conditionOperatorRow, 1);
            }
        }

        private ColorCell ForeColorCell
        {
            [DebuggerStepThrough]
            get
            {
                return GetDataCell<ColorCell>(_conditionColoringRow, 0);
            }
        }

        private ColorCell BackColorCell
        {
            [DebuggerStepThrough]
            get
            {
                return GetDataCell<ColorCell>(_conditionColoringRow, 1);
            }
        }

        /// <summary>
        /// Returns a new image on each call; the caller owns it, and this class disposes its copy
        /// in DestroyGridRows.
        /// </summary>
        public static Image CreateCrossButtonImage()
        {
            return Utility.CreateImageFromResource(CROSS_BUTTON_IMAGE_RESOURCE);
        }

        /// <summary>
        /// Hides both cells for an operator that takes no parameters, shows only the first for one
        /// parameter and both for two; a null condition leaves the visibility unchanged.
        /// </summary>
        public static void UpdateParametersCellsVisibility(ConditionBase conditionBase, TextEditCell firstParameterCell, TextEditCell secondParameterCell)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(firstParameterCell, "firstParameterCell");
            QUAREVIAUtils.VerifyArgumentNotNull(secondParameterCell, "secondParameterCell");
            if (conditionBase == null)
                return;
            int parametersCount = ConditionBase.GetParametersCount(conditionBase.Operator);
            firstParameterCell.Visible = parametersCount > 0;
            secondParameterCell.Visible = parametersCount > 1;
        }

        /// <summary>
        /// Both cells share one validator created for the data type, so the two parameters accept
        /// the same input format.
        /// </summary>
        public static void UpdateParametersCellsTextValidator(DataType dataType, TextEditCell firstParameterCell, TextEditCell secondParameterCell)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(firstParameterCell, "firstParameterCell");
            QUAREVIAUtils.VerifyArgumentNotNull(secondParameterCell, "secondParameterCell");

            ITextValidator validator = SimpleConditionOperatorCellFactory.CreateValidator(dataType);
            firstParameterCell.Control.TextValidator = validator;
            secondParameterCell.Control.TextValidator = validator;
        }

        /// <summary>
        /// Refills the drop-down with the captions of the operators supported for dataType and
        /// selects proposedSelectedValue. If the cell then has no value although items exist, it
        /// tries the caption of the data type's default operator and, failing that, the first item.
        /// The chosen caption is mapped back to an operator and returned, so the caller can replace
        /// an operator that the data type does not support.
        /// </summary>
        public static ConditionOperator UpdateConditionOperatorCell(
            DataType dataType,
            object proposedSelectedValue,
            DropDownCell dropDownCell,
            IReadOnlyDualMap<string, ConditionOperator> conditionOperatorCaptions)
        {
            FillDropDownList(dropDownCell, GetConditionOperatorCellItems(dataType, conditionOperatorCaptions));
            dropDownCell.Value = proposedSelectedValue;
            if (dropDownCell.Value == null && dropDownCell.Control.Items.Count > 0)
            {
                ConditionOperator defaultOperator = FilteringGroupMetadata.GetDefaultConditionOperator(dataType);
                dropDownCell.Value = conditionOperatorCaptions[defaultOperator];

                // there is expected situation because of DataType.Double resets
                if (dropDownCell.Value == null)
                    dropDownCell.Value = dropDownCell.Control.Items[0];
            }
            // Fails only when the supported set is empty, because then no item could be selected.
            QUAREVIAUtils.Verify(dropDownCell.Value != null, "Unexpected empty set of supported conditions.");
            return conditionOperatorCaptions[(string)dropDownCell.Value];
        }

        /// <summary>
        /// BeginUpdate and EndUpdate keep the combo box from repainting between clearing the old
        /// items and adding the new ones.
        /// </summary>
        public static void FillDropDownList(DropDownCell dropDownCell, object[] items)
        {
            ComboBox comboBox = dropDownCell.Control;
            comboBox.BeginUpdate();
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items);
            comboBox.EndUpdate();
        }

        /// <summary>
        /// Captions are returned in the order GetSupportedOperators yields the operators, limited
        /// to operators that have a caption in the map.
        /// </summary>
        public static object[] GetConditionOperatorCellItems(DataType dataType, IReadOnlyDualMap<string, ConditionOperator> conditionOperatorCaptions)
        {
            List<object> items = new List<object>();
            foreach (ConditionOperator condition in ConditionBase.GetSupportedOperators(dataType, conditionOperatorCaptions.Values))
                items.Add(conditionOperatorCaptions[condition]);
            return items.ToArray();
        }

        /// <summary>
        /// Colors are collected only while data is applied, so a detached builder reports none for
        /// the duplicate-color check.
        /// </summary>
        protected override IEnumerable<BasicColors> GetUsedColors()
        {
            List<BasicColors> usedColors = new List<BasicColors>();
            if (IsDataApplied)
                VisualParametersGridBuilder.CollectUsedColors(ForeColorCell, BackColorCell, usedColors);
            return usedColors;
        }

        /// <summary>
        /// Both color cells are marked against the same duplicate set, each with the tooltip of its
        /// own parameter, before the base class handles its own cells.
        /// </summary>
        protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
        {
            bool applied = IsDataApplied;
            MarkConflictedCell(ForeColorCell, duplicatedColors, GetTooltip(SimpleConditionParameters.ForegroundColor), applied);
            MarkConflictedCell(BackColorCell, duplicatedColors, GetTooltip(SimpleConditionParameters.BackgroundColor), applied);

            base.ProcessColorsConflict(duplicatedColors);
        }

        /// <summary>
        /// Row creation happens before any data is attached, so the operator row is first filled
        /// with Double captions; DoAttachToData later refills the drop-down for the real data type.
        /// Policy handlers are not hooked here but in InitializeGridCells.
        /// </summary>
        protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            parentGridBuilderInfo = base.InitializeGridRows(parentGridBuilderInfo);

            _groupRowCheckBoxPolicy = new GroupRowCheckPolicy();
            _crossButtonImage = CreateCrossButtonImage();
            _groupRowCrossButtonPolicy = new GroupRowGridButtonPolicy(_crossButtonImage);
            // The composite lets one group row host both the check box and the cross button; the
            // row caption starts empty and is set by updateHeader.
            _groupRow = new GroupRowBase(string.Empty, new GroupRowControlPolicyComposite(new GroupRowControlPolicyBase[] { _groupRowCheckBoxPolicy, _groupRowCrossButtonPolicy }));

            _dataType = DataType.Double;
            object[] operatorCaptions = GetConditionOperatorCellItems(_dataType, Metadata.ConditionOperatorCaptions);
            _conditionOperatorRow = new Row(new SimpleConditionOperatorCellFactory(operatorCaptions, Metadata.ConditionOperatorPrefix));
            _conditionColoringRow = RowBuilder.CreatePropertyGridRow(
                string.Empty, ColorCellFactory.Instance, false);

            _groupRow.ChildRows.AddRange(DataRows);
            // Cell value changes in both data rows are subscribed here and unsubscribed in
            // DestroyGridRows with the same DataRows pair.
            AdjustSubscriptionToCellValueChanged(toSubscribe: true, DataRows);

            // Mouse wheel over the operator row steps the focused parameter value, see
            // HandleConditionParameterCellMouseWheel.
            _conditionOperatorRow.CellMouseWheel += conditionOperatorRowCellMouseWheel;

            _groupRow.BackColor = VisualParametersGridBuilder.Level2BackColor;
            DataRows.ForEach(row => { row.BackColor = VisualParametersGridBuilder.Level3BackColor; });

            return new VisualParametersGridBulderInfo(parentGridBuilderInfo, _groupRow);
        }

        /// <summary>
        /// Teardown mirrors InitializeGridRows and InitializeGridCells: subscriptions are removed
        /// before the fields are nulled, and the check box tooltip is removed through
        /// _groupRow.Grid, so _groupRow is cleared only at the end.
        /// </summary>
        protected override void DestroyGridRows()
        {
            base.DestroyGridRows();

            AdjustSubscriptionToCellValueChanged(toSubscribe: false, DataRows);

            _conditionOperatorRow.CellMouseWheel -= conditionOperatorRowCellMouseWheel;
            _conditionOperatorRow = null;

            _groupRow.Grid.RemoveToolTip(_groupRowCheckBoxPolicy.CheckBox);
            _groupRowCheckBoxPolicy.CheckedChanged -= groupRowCheckBoxCheckedChanged;
            _groupRowCheckBoxPolicy = null;
            _groupRowCrossButtonPolicy.ButtonClick -= groupRowCrossButtonPolicyButtonClick;
            _groupRowCrossButtonPolicy = null;
            // The image is disposed only after the cross button policy is detached and released.
            DisposeUtility.Dispose(ref _crossButtonImage);

            _groupRow = null;
            _conditionColoringRow = null;
        }

        protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            base.InitializeGridCells(parentGridBuilderInfo);

            _groupRowCheckBoxPolicy.CheckedChanged += groupRowCheckBoxCheckedChanged;
            _groupRowCrossButtonPolicy.ButtonClick += groupRowCrossButtonPolicyButtonClick;

            // The coloring row's first cell gets the metadata for both color flags combined, while
            // the fore and back color cells below each get the metadata of their own flag.
            ApplyCellMetadata(_conditionColoringRow.Cells[0], SimpleConditionParameters.ForegroundColor | SimpleConditionParameters.BackgroundColor);
            ApplyCellMetadata(ForeColorCell, SimpleConditionParameters.ForegroundColor);
            ApplyCellMetadata(BackColorCell, SimpleConditionParameters.BackgroundColor);
            ForeColorCell.ColorChipType = ColorChipType.Text;
            // The no-color option maps to IsForeColorUsed and IsBackColorUsed being false when
            // data is written back.
            ForeColorCell.HasNoColorOption = true;
            BackColorCell.ColorChipType = ColorChipType.Background;
            BackColorCell.HasNoColorOption = true;
        }

        /// <summary>
        /// _dataType is set before anything else, since the rest of this method and
        /// DoAfterResetData read it. The group row is hidden when no condition exists at this child
        /// index.
        /// </summary>
        protected override void DoAttachToData(VisualParameters visualParameters)
        {
            _dataType = visualParameters != null && visualParameters.ConditionalColoring != null ? visualParameters.ConditionalColoring.DataType : DataType.Double;

            base.DoAttachToData(visualParameters);

            _groupRow.Visible = HasData;
            if (!HasData)
                return;

            _groupRowCheckBoxPolicy.IsChecked = Data.IsActive;
            // The stored operator's caption is proposed; if that operator is unsupported for the
            // current data type, the drop-down falls back and the replacement is written back into
            // Data.
            Data.Operator = UpdateConditionOperatorCell(_dataType, Metadata.ConditionOperatorCaptions[Data.Operator], ConditionOperatorCell, Metadata.ConditionOperatorCaptions);
            ConditionOperatorCell.Value = Metadata.ConditionOperatorCaptions[Data.Operator];
            UpdateParametersCellsTextValidator(_dataType, FirstParameterCell, SecondParameterCell);
            // FormatConditionParameters always gives two strings; with a single stored parameter
            // the second cell repeats the first.
            string[] formattedConditionParameters = FormatConditionParameters(Data, _dataType);
            FirstParameterCell.Value = formattedConditionParameters[0];
            SecondParameterCell.Value = formattedConditionParameters[1];
            // Normalises Double ranges as loaded, with no cell treated as edited, so an inverted
            // stored range keeps the first value.
            AdjustConditionParametersCellValues(FirstParameterCell, SecondParameterCell, modifiedParameterCell: null, dataType: _dataType);
            UpdateParametersCellsVisibility(Data, FirstParameterCell, SecondParameterCell);
            // ColorPick takes the negated Used flags, so an unused color shows as the no-color
            // choice while keeping its stored color.
            ForeColorCell.Value = new ColorPick(Data.ForeColor, !Data.IsForeColorUsed);
            BackColorCell.Value = new ColorPick(Data.BackColor, !Data.IsBackColorUsed);

            updateHeader();
        }

        /// <summary>
        /// Writes the grid back into Data: operator from the selected caption, parameters as the
        /// text of both cells, and colors with their Used flags.
        /// </summary>
        protected override void DoUpdateDataFromGrid()
        {
            base.DoUpdateDataFromGrid();
            if (!HasData)
                return;

            Data.Operator = Metadata.ConditionOperatorCaptions[(string)ConditionOperatorCell.Value];
            // Passing ModifiedCell makes the cell the user just edited win when a Double range is
            // inverted; for example first 5 and second 3 with the second edited gives 3 and 3.
            AdjustConditionParametersCellValues(FirstParameterCell, SecondParameterCell, ModifiedCell, _dataType);
            string[] formattedConditionParameters = new string[] { (string)FirstParameterCell.Value, (string)SecondParameterCell.Value };
            Data.Parameters = formattedConditionParameters;

            ColorPick foreColor = (ColorPick)ForeColorCell.Value;
            Data.ForeColor = foreColor.Color;
            Data.IsForeColorUsed = !foreColor.NoColor;
            ColorPick backColor = (ColorPick)BackColorCell.Value;
            Data.BackColor = backColor.Color;
            Data.IsBackColorUsed = !backColor.NoColor;
        }

        /// <summary>
        /// Returns the condition at this builder's ChildIndex in the group's Conditions list, or
        /// null when there is no group, the list is null or empty, or the index is out of range.
        /// </summary>
        protected override SimpleCondition GetData(VisualParameters visualParameters)
        {
            ConditionalColoringGroup conditionalDrawing = visualParameters.ConditionalColoring;
            if (conditionalDrawing == null)
                return null;

            IList<SimpleCondition> simpleConditions = conditionalDrawing.Conditions;
            if (simpleConditions == null || simpleConditions.Count == 0)
                return null;

            int childIndex = ChildIndex; // property can call virtual functions - cachee result
            if (childIndex < 0 || childIndex >= simpleConditions.Count) // can be on destroying grid rows
                return null;

            return simpleConditions[childIndex];
        }

        protected override ISimpleConditionMetadata GetMetatada(IMetadataProvider metadataProvider)
        {
            return metadataProvider.SimpleConditionMetadata;
        }

        /// <summary>
        /// Any edit other than toggling the check box itself turns the condition on: the handler is
        /// detached while the box is set to checked so that no second change notification is
        /// raised, and Data.IsActive is set directly instead. An uncheck made through the box is
        /// kept, because the box is then the active event source.
        /// </summary>
        protected override void OnDataChanged(EventArgs args)
        {
            // if the control is editing currently, then it should be already checked
            if (!isActiveDataChangedEventSource(_groupRowCheckBoxPolicy) && !_groupRowCheckBoxPolicy.IsChecked)
            {
                _groupRowCheckBoxPolicy.CheckedChanged -= groupRowCheckBoxCheckedChanged;
                _groupRowCheckBoxPolicy.IsChecked = true;
                Data.IsActive = true;
                _groupRowCheckBoxPolicy.CheckedChanged += groupRowCheckBoxCheckedChanged;
            }
            updateHeader();
            // Visibility is refreshed on every change, since a new operator may need a different
            // number of parameters.
            UpdateParametersCellsVisibility(Data, FirstParameterCell, SecondParameterCell);
            base.OnDataChanged(args);
        }

        /// <summary>
        /// When the group is expanded, both the coloring row and the operator drop-down are asked
        /// to take focus (the non-short-circuit or runs both), and success of either ends the
        /// scroll; otherwise the base behavior is used.
        /// </summary>
        protected override bool DoScrollToBuilder()
        {
            bool result = false;
            if (!_groupRow.Collapsed)
            {
                result |= _conditionColoringRow.Focus();
                result |= ConditionOperatorCell.Control.Focus();
                if (result)
                    return true;
            }
            return base.DoScrollToBuilder();
        }

        protected override void DoGridFontChanged()
        {
            base.DoGridFontChanged();
            updateHeader();
        }

        /// <summary>
        /// Only a reset from metadata replaces the operator and the parameters, using the defaults
        /// for the current data type; every parameter slot receives the same default text.
        /// </summary>
        protected override void DoAfterResetData(SimpleCondition data, bool isResetFromMetadata)
        {
            base.DoAfterResetData(data, isResetFromMetadata);
            if (!isResetFromMetadata)
                return;
            data.Operator = FilteringGroupMetadata.GetDefaultConditionOperator(_dataType);
            string parameters = FilteringGroupMetadata.GetDefaultParameter(_dataType);
            for (int i = 0; i < Data.Parameters.Length; i++)
                data.Parameters[i] = parameters;
        }

        /// <param name="modifiedParameterCell">May be null</param>
        public static void AdjustConditionParametersCellValues(TextEditCell firstParameterCell, TextEditCell secondParameterCell, Cell modifiedParameterCell, DataType dataType)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(firstParameterCell, "firstParameterCell");
            QUAREVIAUtils.VerifyArgumentNotNull(secondParameterCell, "secondParameterCell");

            // Only Double parameters are parsed and reordered here; the text of other data types,
            // such as DateTime or String, is left untouched, since it is not a number.
            if (dataType != DataType.Double) // exception: System.FormatException: String was not recognized as a valid DateTime. 
                return;
            double firstValue = SimpleConditionOperatorCellFactory.ConvertConditionParameter((string)firstParameterCell.Value);
            double secondValue = SimpleConditionOperatorCellFactory.ConvertConditionParameter((string)secondParameterCell.Value);

            if (firstValue <= secondValue)
            {
                firstParameterCell.Value = SimpleConditionOperatorCellFactory.FormatConditionParameter(firstValue);
                secondParameterCell.Value = SimpleConditionOperatorCellFactory.FormatConditionParameter(secondValue);
            }
            else
            {
                double resultValue = firstValue;
                if (modifiedParameterCell == secondParameterCell)
                    resultValue = secondValue;
                firstParameterCell.Value = SimpleConditionOperatorCellFactory.FormatConditionParameter(resultValue);
                secondParameterCell.Value = SimpleConditionOperatorCellFactory.FormatConditionParameter(resultValue);
            }
        }

        /// <summary>
        /// Always returns two strings. Null, missing or empty parameters give two empty strings; a
        /// single parameter is formatted once and copied into the second slot so a later switch to
        /// a two-parameter operator starts with a valid range.
        /// </summary>
        public static string[] FormatConditionParameters(ConditionBase conditionBase, DataType dataType)
        {
            string[] formattedConditionParameters = new string[] { string.Empty, string.Empty };
            if (conditionBase == null || conditionBase.Parameters == null || conditionBase.Parameters.Length == 0)
                return formattedConditionParameters;

            if (conditionBase.Parameters.Length != 0)
                formattedConditionParameters[0] = SimpleConditionOperatorCellFactory.FormatConditionParameter(dataType, conditionBase.Parameters[0]);
            if (conditionBase.Parameters.Length > 1)
                formattedConditionParameters[1] = SimpleConditionOperatorCellFactory.FormatConditionParameter(dataType, conditionBase.Parameters[1]);
            else
                formattedConditionParameters[1] = formattedConditionParameters[0];
            return formattedConditionParameters;
        }

        /// <summary>
        /// Caption and check box tooltip come from the metadata for the bitwise complement of None
        /// together with the current Data; nothing is done until both data and metadata exist.
        /// </summary>
        private void updateHeader()
        {
            if (!HasDataAndMetadata)
                return;

            IVisualParametersMetadata metadata = Metadata.GetParameterMetadata(~SimpleConditionParameters.None, Data);
            _groupRow.Caption = metadata.Caption;

            _groupRow.Grid.SetToolTip(_groupRowCheckBoxPolicy.CheckBox, metadata.ToolTip);
        }

        /// <summary>
        /// Removal is left to the parent builder, which owns the list of conditions.
        /// </summary>
        private void groupRowCrossButtonPolicyButtonClick(object sender, EventArgs e)
        {
            RequestRemovalByParent();
        }

        /// <summary>
        /// The sender is recorded only for the duration of NotifyDataChanged, so OnDataChanged sees
        /// the check box as the source and does not force it back to checked.
        /// </summary>
        private void groupRowCheckBoxCheckedChanged(object sender, EventArgs args)
        {
            if (HasData)
            {
                Data.IsActive = _groupRowCheckBoxPolicy.IsChecked;
                _activeDataChangedEventSource = sender;
                NotifyDataChanged(false);
                _activeDataChangedEventSource = null;
            }
        }

        private void conditionOperatorRowCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            HandleConditionParameterCellMouseWheel(FirstParameterCell, SecondParameterCell, e);
        }

        /// <summary>
        /// Steps the number in whichever parameter cell has keyboard focus and marks the event
        /// handled; with no focused cell the event passes on. The step is the integer quotient of
        /// the wheel delta by the system scroll delta, so with the usual 120 per notch a delta of
        /// 240 adds 2 and a delta of -120 subtracts 1, while a partial delta below one notch adds
        /// 0.
        /// </summary>
        public static void HandleConditionParameterCellMouseWheel(
            TextEditCell firstParameterCell,
            TextEditCell secondParameterCell,
            CellMouseWheelEventArgs e)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(firstParameterCell, nameof(firstParameterCell));
            QUAREVIAUtils.VerifyArgumentNotNull(secondParameterCell, nameof(secondParameterCell));

            TextEditCell curCell = null;
            if (firstParameterCell.Control.Focused)
                curCell = firstParameterCell;
            else if (secondParameterCell.Control.Focused)
                curCell = secondParameterCell;
            if (curCell != null)
            {
                double value = SimpleConditionOperatorCellFactory.ConvertConditionParameter((string)curCell.Value);
                value += e.Delta / SystemInformation.MouseWheelScrollDelta;
                curCell.Value = SimpleConditionOperatorCellFactory.FormatConditionParameter(value);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares by reference, and a null source never matches because the field is null outside
        /// a check box notification.
        /// </summary>
        private bool isActiveDataChangedEventSource(object source)
        {
            return _activeDataChangedEventSource != null && _activeDataChangedEventSource == source;
        }
    }
}
