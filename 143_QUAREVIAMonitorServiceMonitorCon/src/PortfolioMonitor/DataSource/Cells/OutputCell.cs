/*
 * Shows one indicator output value in a portfolio monitor cell and, for the indicator's first
 * visible output, drives the curve's conditions: background colour, shape drawers, tooltip entries
 * and error or pending state. Subscribe and UnsubscribeFromData attach and detach the output and
 * every condition together. UpdateConditions resynchronises the condition list when the curve
 * changes. UpdateCellData then pulls text, background and text colour. The condition list and the
 * shape-drawer list are index-aligned and are rebuilt together. A dirty flag forces the next
 * update to report a change after subscription, condition or marker changes.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    internal sealed class OutputCell : NumericCell, IPortfolioMonitorCell
    {
        /// <summary>
        /// Output value captured by the last text update; Value, FormattedExpressionData and the
        /// N/A clipboard check all read this rather than the live output.
        /// </summary>
        private FormattedExpressionData? _value;
        private readonly IConditionImageProvider _conditionImageProvider;
        private List<ICondition> _conditions;
        /// <summary>
        /// One drawer per entry in _conditions, at the same index.
        /// </summary>
        private List<ConditionShapeDrawer> _conditionShapeDrawers;
        private bool _toDrawModificationMarker;
        /// <summary>
        /// Makes the next UpdateCellData report a change even if no field differs.
        /// </summary>
        private bool _isDirty;

        public OutputCell(IPortfolioMonitorIndicatorColumn column, IPortfolioMonitorRow row, IndicatorData indicatorData,
            IConditionImageProvider conditionImageProvider, ICellComparisonManager cellComparisonManager) : base(column,
            row, indicatorData, cellComparisonManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(indicatorData.Output, "indicatorData.Output");

            _conditionImageProvider = QUAREVIAUtils.EnsureArgumentNotNull(
                conditionImageProvider, "conditionImageProvider");
            // Only the first visible output owns the curve's conditions; other outputs of the same
            // indicator keep an empty list, so they never colour, draw shapes or report condition
            // states.
            _conditions = IndicatorData.IsFirstVisibleOutput
                ? new List<ICondition>(IndicatorData.Curve.Conditions)
                : new List<ICondition>();
            createConditionDrawers();

            // Forces the first update to report a change.
            _isDirty = true;
        }

        public bool ToDrawShape
        {
            get { return false; }
        }

        public override MonitorCellState OriginalCellState
        {
            get { return getOutputState(); }
        }

        public override bool ToDrawAsterisk
        {
            get
            {
                // The asterisk appears only when the output value was denied and at least one
                // condition currently evaluates to true.
                return IndicatorData.Output.ValueRequestState == ValueRequestState.Denied
                    && hasTurnedOnConditions();
            }
        }

        public bool ToDrawModificationMarker
        {
            get { return _toDrawModificationMarker; }
        }

        public ToolTipData GetToolTipData()
        {
            // Assumes the concrete indicator column class; another implementation of the column
            // interface would make this cast throw.
            var column = (PortfolioMonitorIndicatorColumn)Column;

            bool areIndicatorParametersShown = column.AreIndicatorParametersShown;
            var customCaption = IndicatorCaptionBuilder.CreateOutputCaption(IndicatorData, true,
                areIndicatorParametersShown, column.CustomIndicatorName);
            var outputState = getOutputState();
            var toolTipBody = new ToolTipBodyData(customCaption, Text, BusinessTextColor, null, outputState);
            // A non-empty custom column name replaces the study's short caption as the second
            // tooltip title.
            string studyCaption = string.IsNullOrEmpty(column.CustomName)
                ? IndicatorData.StudyManager.BuildChartSpecification().GetShortCaption(true)
                : column.CustomName;

            var body = new List<ToolTipBodyData> { toolTipBody };
            // The output row comes first, followed by one row per condition that is on or not in
            // error.
            body.AddRange(createConditionsData(areIndicatorParametersShown));

            var conditionsData = NumericCellUtils.CreateSimpleConditionsData(Column.Context, Value);

            return new ToolTipData(Row.SymbolSpecification.DisplaySymbol, studyCaption, body, conditionsData);
        }

        public override string ClipboardText
        {
            get
            {
                // The clipboard text is recomputed from the live output first, but the N/A
                // decision uses _value from the last update.
                updateClipboardText();

                if (!_value.HasValue)
                {
                    return LARGE_NA_TEXT;
                }

                return base.ClipboardText;
            }
        }

        public override double? Value
        {
            get { return _value?.NormalizedValue; }
        }

        public FormattedExpressionData? FormattedExpressionData
        {
            get { return _value; }
        }

        /// <summary>
        /// Only the first visible output tracks conditions; other outputs keep their empty list.
        /// </summary>
        public void UpdateConditions()
        {
            if (!IndicatorData.IsFirstVisibleOutput)
            {
                return;
            }

            var currentConditions = new List<ICondition>(IndicatorData.Curve.Conditions);
            // Despite the names, unsubscribeConditions holds conditions present now but not
            // before, and subscribeConditions holds those that were dropped. Membership is tested
            // with Contains.
            var unsubscribeConditions = subtractConditions(currentConditions, _conditions);
            var subscribeConditions = subtractConditions(_conditions, currentConditions);

            // The added ones are subscribed and the dropped ones unsubscribed. When the cell is
            // unsubscribed nothing is attached, and Subscribe later subscribes the whole list.
            if (IsSubscribed)
            {
                subscribeForConditions(unsubscribeConditions);
                unsubscribeFromConditions(subscribeConditions);
            }

            _conditions = currentConditions;
            // Drawers are rebuilt whenever the list is replaced so indices stay aligned.
            createConditionDrawers();

            _isDirty = true;
        }

        public IList<bool> GetConditionsState()
        {
            var values = new List<bool>();
            foreach (ICondition condition in _conditions)
            {
                // A null condition value is reported as false.
                values.Add(condition.Value == true);
            }
            return values;
        }

        public override object CellValue
        {
            get { return Value; }
        }

        public override bool IsCellDataInRequest
        {
            // Also in request while any condition value is still pending.
            get { return base.IsCellDataInRequest || hasConditionsWithRequestState(ValueRequestState.Pending); }
        }

        public override void SetModificationMarker(bool cellModified)
        {
            // Only a real change of the marker flag marks the cell dirty.
            if (_toDrawModificationMarker != cellModified)
            {
                _toDrawModificationMarker = cellModified;
                _isDirty = true;
            }
        }

        public override int CompareTo(object other)
        {
            // The argument must be a CellBase; anything else makes the cast throw.
            return CellComparisonManager.CompareCells(this, (CellBase)other);
        }

        public override void Subscribe()
        {
            base.Subscribe();

            // The base subscription runs first, then the output and every tracked condition are
            // subscribed.
            IndicatorData.Output.SubscribeForValue();
            subscribeForConditions(_conditions);
            _isDirty = true;
        }

        protected override void UnsubscribeFromData()
        {
            IndicatorData.Output.UnsubscribeFromValue();
            // The output and conditions are released before the base teardown, the reverse of
            // Subscribe.
            unsubscribeFromConditions(_conditions);

            base.UnsubscribeFromData();
        }

        protected override bool UpdateCellData()
        {
            // The non-short-circuit `|` makes every step run even after an earlier one reports a
            // change; with `||` a text change would skip the background and colour updates.
            bool propertyChanged = _isDirty
                | updateText()
                | updateBackgroundColor()
                | UpdateField(ref BusinessTextColor, IndicatorData.Output.Color);

            // Drawers are refreshed on every update whether or not anything changed.
            updateConditionDrawers();
            _isDirty = false;
            return propertyChanged;
        }

        protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            // An error in any condition overrides the output's own state and reports data as
            // present.
            if (hasConditionsWithRequestState(ValueRequestState.Error))
            {
                valueRequestState = ValueRequestState.Error;
                hasData = true;
            }
            else
            {
                valueRequestState = IndicatorData.Output.ValueRequestState;
                hasData = IndicatorData.Output.Value.HasValue;
            }
        }

        private bool hasTurnedOnConditions()
        {
            foreach (ICondition condition in _conditions)
            {
                if (condition.Value == true)
                {
                    return true;
                }
            }
            return false;
        }

        private bool hasConditionsWithRequestState(ValueRequestState requestState)
        {
            foreach (ICondition condition in _conditions)
            {
                if (condition.ValueRequestState == requestState)
                {
                    return true;
                }
            }
            return false;
        }

        #region Conditions and conditions drawers

        private void createConditionDrawers()
        {
            _conditionShapeDrawers = new List<ConditionShapeDrawer>(_conditions.Count);
            for (int i = 0; i < _conditions.Count; i++)
            {
                _conditionShapeDrawers.Add(new ConditionShapeDrawer(_conditionImageProvider));
            }
        }

        private void updateConditionDrawers()
        {
            // Loops over the drawer count and indexes _conditions, which relies on both lists
            // having been built together.
            for (int i = 0; i < _conditionShapeDrawers.Count; i++)
            {
                ICondition condition = _conditions[i];
                _conditionImageProvider.CacheConditionShapes(condition.ShapeIndex);
                _conditionShapeDrawers[i].Update(
                    condition.Value == true,
                    condition.ShapeIndex,
                    condition.Color);
            }
        }
        
        private IEnumerable<ToolTipBodyData> createConditionsData(bool areIndicatorParametersShown)
        {
            for (int i = 0; i < _conditions.Count; i++)
            {
                ICondition condition = _conditions[i];
                IConditionShapeDrawer shapeDrawer;
                // A condition is skipped only when it is in error and not on. The loop keeps index
                // i so each entry uses its own drawer.
                if (condition.Value == true || condition.ValueRequestState != ValueRequestState.Error)
                {
                    shapeDrawer = _conditionShapeDrawers[i];
                    yield return new ToolTipBodyData(
                        IndicatorCaptionBuilder.CreateConditionCaption(condition, areIndicatorParametersShown),
                        string.Empty,
                        condition.Color,
                        shapeDrawer,
                        getConditionState(condition));
                }
            }
        }

        #endregion

        #region Update data methods

        private bool updateText()
        {
            // UpdateField reports whether the stored value changed; text and clipboard text are
            // rebuilt only then.
            if (UpdateField(ref _value, IndicatorData.Output.Value))
            {
                Text = IndicatorData.Output.Value.HasValue ? IndicatorData.Output.Value.Value.FormattedNormalizedValue : string.Empty;
                updateClipboardText();

                return true;
            }
            return false;
        }

        private bool updateBackgroundColor()
        {
            IndicatorData indicatorData = IndicatorData;
            // Non-first outputs return false and leave the background untouched.
            if (!indicatorData.IsFirstVisibleOutput)
            {
                return false;
            }

            // The first condition that is on wins, in list order. For example, with A off, B on in
            // red and C on in blue, the background becomes red. With none on, it becomes
            // Color.Empty.
            foreach (ICondition condition in _conditions)
            {
                if (condition.Value == true)
                {
                    return UpdateField(ref BusinessBackgroundColor, condition.Color);
                }
            }
            return UpdateField(ref BusinessBackgroundColor, Color.Empty);
        }

        private void updateClipboardText()
        {
            FormattedExpressionData? outputValue = IndicatorData.Output.Value;
            // Empty when there is no output value or its normalized value is null; otherwise the
            // number is formatted with the system culture.
            ClipboardText = outputValue.HasValue && outputValue.Value.NormalizedValue.HasValue
                ? outputValue.Value.NormalizedValue.Value.ToString(EnvironmentUtil.SystemCulture)
                : string.Empty;
        }

        private MonitorCellState getOutputState()
        {
            return MonitorUtils.GetMonitorCellState(GetCellStatus(IndicatorData.Output.ValueRequestState,
                IndicatorData.Output.Value.HasValue));
        }
        
        private static MonitorCellState getConditionState(ICondition condition)
        {
            return MonitorUtils.GetMonitorCellState(GetCellStatus(condition.ValueRequestState,
                condition.Value.HasValue));
        }

        #endregion

        #region Subscribe and unsubscribe conditions

        private static void subscribeForConditions(List<ICondition> conditions)
        {
            conditions.ForEach(condition => condition.SubscribeForValue());
        }

        private static void unsubscribeFromConditions(List<ICondition> conditions)
        {
            conditions.ForEach(condition => condition.UnsubscribeFromValue());
        }

        /// <summary>
        /// Returns the elements of minuend that subtrahend does not contain, keeping minuend's
        /// order.
        /// </summary>
        private static List<ICondition> subtractConditions(List<ICondition> minuend, ICollection<ICondition> subtrahend)
        {
            return minuend.FindAll(condition => !subtrahend.Contains(condition));
        }

        #endregion
    }
}
