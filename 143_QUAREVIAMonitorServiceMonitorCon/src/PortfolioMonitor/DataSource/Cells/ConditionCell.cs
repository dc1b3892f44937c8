/*
 * Shows a true/false study condition for one row and indicator column as a shape or a filled
 * background, never as text. Subscribe starts the condition's value subscription and marks the
 * cell for refresh. Each UpdateCellData pulls the value, color and shape index from the condition,
 * updates the ConditionShapeDrawer, and derives the business colors and clipboard text. The same
 * drawer is handed to tooltips, so the cell and its tooltip show the same shape state.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using QUAREVIA.Framework.Core.Utility;

    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;

    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

    #endregion

    internal sealed class ConditionCell : CellBase, IPortfolioMonitorCell
    {
        private readonly IConditionImageProvider _conditionImageProvider;
        private readonly ConditionShapeDrawer    _conditionShapeDrawer;

        private bool?                            _value;
        private int                              _shapeIndex;
        private bool                             _toDrawShape;
        private bool                             _toDrawModificationMarker;
        private Color                            _conditionColor;
        /// <summary>
        /// Separate from the base IsDirty. It starts true, forces the next UpdateCellData to report
        /// a change, and is cleared there.
        /// </summary>
        private bool                             _isDirty;

        public ConditionCell(IPortfolioMonitorIndicatorColumn column,
                             IPortfolioMonitorRow row,
                             IndicatorData indicatorData,
                             IConditionImageProvider conditionImageProvider,
                             ICellComparisonManager cellComparisonManager) :
            base(column, row, indicatorData, cellComparisonManager)
        {
            // The condition must exist, because later members read IndicatorData.Condition without
            // a check.
            indicatorData.Condition.EnsureArgumentNotNull("indicatorData.Condition");

            _conditionImageProvider = conditionImageProvider.EnsureArgumentNotNull("conditionImageProvider");
            _conditionShapeDrawer = new ConditionShapeDrawer(conditionImageProvider);

            _conditionColor = this.IndicatorData.Condition.Color;
            _isDirty = true;

            // Fills the image cache for the initial shape index before the first update.
            _conditionImageProvider.CacheConditionShapes(IndicatorData.Condition.ShapeIndex);
        }

        #region IPortfolioMonitorCell interface

        public bool ToDrawText
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        public bool ToDrawShape
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // A shape is drawn only when the provider draws shapes for this index and the
                // condition is currently true; a null or false value draws nothing.
                return _toDrawShape && _value == true;
            }
        }

        public bool ToDrawModificationMarker
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _toDrawModificationMarker;
            }
        }

        public override Image GetShape(Rectangle bounds, HorizontalAlignment alignment)
        {
            // Uses the condition color as of the last UpdateCellData.
            return GetShape(bounds, alignment, this._conditionColor);
        }

        public override Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
        {
            return this._conditionShapeDrawer.GetShape(bounds, alignment, shapeColor);
        }

        public ToolTipData GetToolTipData()
        {
            // Assumes the column is a PortfolioMonitorIndicatorColumn; the cast throws for any
            // other column type.
            var portfolioMonitorIndicatorColumn = (PortfolioMonitorIndicatorColumn)Column;
            // A non-empty custom column name replaces the short caption built from the study
            // manager's chart specification.
            var chartName = string.IsNullOrEmpty(portfolioMonitorIndicatorColumn.CustomName) 
                ? IndicatorData.StudyManager.BuildChartSpecification().GetShortCaption(true)
                : portfolioMonitorIndicatorColumn.CustomName;

            var isParametersVisible = portfolioMonitorIndicatorColumn.AreIndicatorParametersShown;

            var toolTipBodyData = new ToolTipBodyData(IndicatorCaptionBuilder.CreateConditionCaption(IndicatorData, 
                                                            isParametersVisible,
                                                            portfolioMonitorIndicatorColumn.CustomIndicatorName),
                                                            string.Empty, 
                                                            Color.Empty, 
                                                            _conditionShapeDrawer,
                                                            CellState);

            var toolTipData = new ToolTipData(Row.SymbolSpecification.DisplaySymbol, chartName, toolTipBodyData);

            return toolTipData;
        }

        #endregion

        #region Public Properties

        public bool? Value
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _value;
            }
        }

        public override object CellValue
        {
            get
            {
                // A null value yields false, so an unknown condition and a false one give the same
                // cell value.
                return _value == true;
            }
        }

        #endregion

        #region Overrides of CellBase

        public override void SetModificationMarker(bool cellModified)
        {
            // Sets the cell's own dirty flag only on a real change, so the next update reports it.
            if (this._toDrawModificationMarker != cellModified)
            {
                this._toDrawModificationMarker = cellModified;
                this._isDirty = true;
            }
        }

        public override int CompareTo(object other)
        {
            return this.CellComparisonManager.CompareCells(this, (CellBase) other);
        }

        public override void Subscribe()
        {
            // The base sets the subscribed flag first. Setting the dirty flag makes the next
            // Update report a change even if the condition value is unchanged.
            base.Subscribe();

            this.IndicatorData.Condition.SubscribeForValue();
            this._isDirty = true;
        }

        protected override void UnsubscribeFromData()
        {
            // Reverse order of Subscribe: the condition value is released before the base clears
            // the subscribed flag.
            this.IndicatorData.Condition.UnsubscribeFromValue();

            base.UnsubscribeFromData();
        }

        protected override bool UpdateCellData()
        {
            // Starts from the cell's own dirty flag, then OR-s in changes of value, color and
            // shape index.
            var isDirty = _isDirty;
            isDirty |= UpdateField(ref _value, IndicatorData.Condition.Value);
            isDirty |= UpdateField(ref _conditionColor, IndicatorData.Condition.Color);
            isDirty |= UpdateField(ref _shapeIndex, IndicatorData.Condition.ShapeIndex);

            // Clipboard text is empty for an unknown value, otherwise the boolean's text.
            ClipboardText = _value == null ? String.Empty : _value.Value.ToString(EnvironmentUtil.SystemCulture);

            _conditionShapeDrawer.Update(_value == true, _shapeIndex, _conditionColor);
            _toDrawShape = _conditionImageProvider.NeedToDrawShape(this._shapeIndex);
            _isDirty = false;

            // Background fill and shape are exclusive. For example, a true condition whose shape
            // index the provider does not draw fills the background with the condition color. When
            // a shape is drawn and the drawer is on, the text color takes the condition color
            // instead and the background stays empty.
            BusinessBackgroundColor = toFillBackground ? _conditionColor : Color.Empty;
            BusinessTextColor = _conditionShapeDrawer.IsOn && _toDrawShape ? _conditionColor : Color.Empty;
            // The shape cache is refreshed only when shapes are drawn and something changed in
            // this update.
            if (_toDrawShape && isDirty)
            {
                _conditionImageProvider.CacheConditionShapes(_shapeIndex);
            }

            return isDirty;
        }

        private bool toFillBackground
        {
            get { return !_toDrawShape && _value == true; }
        }

        protected override void GetValueRequestState(out ValueRequestState valueRequestState, out bool hasData)
        {
            valueRequestState = IndicatorData.Condition.ValueRequestState;
            // hasData follows whether the condition currently has a value, regardless of the
            // subscribed flag.
            hasData = IndicatorData.Condition.Value != null;
        }

        #endregion
    }
}
