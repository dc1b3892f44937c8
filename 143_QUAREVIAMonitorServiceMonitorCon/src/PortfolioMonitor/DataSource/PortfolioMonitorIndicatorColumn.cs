/*
 * Represents a portfolio monitor column bound to one indicator output or condition of a study on a
 * chart, with its captions, colors and capability flags taken from template IndicatorData. The
 * constructor picks the data type and visual-parameter groups from the column type, creates the
 * context, and then calls UpdateMetadata, which copies values from the current template and
 * rewrites the context id and captions. UpdateContext is overridden to rerun UpdateMetadata, so
 * SetCustomName and SetCustomIndicatorName both rebuild all derived state from the template.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal sealed class PortfolioMonitorIndicatorColumn : PortfolioMonitorColumnBase, IPortfolioMonitorIndicatorColumn
    {
        private readonly ChartId _chartId;
        private readonly IChartSpecification _chartSpecification;

        private StudyPositionInTree _studyPositionInTree;
        private StudyIndicatorKey _indicatorKey;
        private IndicatorData _templateIndicatorData;

        private string _studyShortTitle;
        private string _indicatorName;
        private string _indicatorTitle;

        private bool _canManageConditions;
        private bool _canChartManageConditions;
        private bool _canBeUnderlyingForStudy;
        private bool _isStudyCompatibleWithUnderlying;

        private Color _indicatorColor = Color.Empty;
        private bool _isVisibleInTemplate;
        private bool _isVisibleInDataSource = true;
        private bool _isVisibleInView = true;
        private string[] _conditionTitles;
        private string _conditionShortTitle;
        private string _outputShortTitle;
        private string _outputLongTitle;
        private string _curveTitle;
        private bool _hasColors;
        private bool _areIndicatorParametersShown = true;

        /// <summary>
        /// The unique name is computed from the template key before the body runs. getDataType maps
        /// Indicator to Numeric and Condition to Boolean.
        /// </summary>
        public PortfolioMonitorIndicatorColumn(ChartId chartId, IChartSpecification chartSpecification, IndicatorData templateIndicatorData, ColumnType columnType) :
            base(constructUniqueName(chartId, templateIndicatorData.IndicatorKey), columnType, getDataType(columnType))
        {
            _chartId = QUAREVIAUtils.EnsureArgumentNotNull(chartId, "chartId");
            _chartSpecification = QUAREVIAUtils.EnsureArgumentNotNull(chartSpecification, "chartSpecification");

            _templateIndicatorData = templateIndicatorData;

            VisualParameters visualParameters = new VisualParameters();
            // Indicator columns get full basic formatting plus conditional coloring, histogram and
            // heatmap groups. Condition columns get only alignment and condition-shape formatting.
            // This switch assigns no groups for any other type.
            switch (columnType)
            {
                case ColumnType.Indicator:
                    {
                        visualParameters.BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All);
                        // Reads the DataType set by the base constructor, which is Numeric in this
                        // case.
                        visualParameters.ConditionalColoring = new ConditionalColoringGroup(DataType);
                        visualParameters.Histogram = new HistogramGroup();
                        visualParameters.Heatmap = new HeatmapGroup();
                        break;
                    }
                case ColumnType.Condition:
                    {
                        visualParameters.BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.Alignment |
                            BasicFormattingGroupParameters.ConditionShape);
                        break;
                    }
            }

            // Context must exist before UpdateMetadata runs, because that method writes its Id and
            // captions.
            Context = new VisualParametersContext(visualParameters, UniqueName);
            UpdateMetadata(true);
        }

        public IndicatorData TemplateIndicatorData
        {
            get
            {
                return _templateIndicatorData;
            }

            // Setting the template does not refresh the derived fields; they keep their old values
            // until UpdateMetadata runs again.
            set
            {
                _templateIndicatorData = value;
            }
        }

        public bool IsVisibleInView
        {
            get
            {
                return _isVisibleInView;
            }

            set
            {
                _isVisibleInView = value;
            }
        }

        public bool AreIndicatorParametersShown { get { return _areIndicatorParametersShown; } }

        public void UpdateMetadata(bool areIndicatorParametersShown)
        {
            // The flag is remembered so that the UpdateContext override can rebuild with the same
            // setting.
            _areIndicatorParametersShown = areIndicatorParametersShown;

            _studyPositionInTree = _templateIndicatorData.StudyPositionInTree;
            _indicatorName = _templateIndicatorData.IndicatorName;
            _indicatorTitle = _templateIndicatorData.IndicatorTitle;
            _indicatorKey = _templateIndicatorData.IndicatorKey;
            // The unique name is recomputed because the template key may have changed, and the
            // context id follows it.
            UniqueName = constructUniqueName(_chartId, _indicatorKey);
            Context.Id = UniqueName;

            string chartShortName = _chartSpecification.GetShortCaption(false);
            string chartLongName = _chartSpecification.GetLongCaption(false);
            // The column specification comes only from the chart's captions. So base GetCaption
            // and ChartShortTitle show chart names, not indicator names.
            ColumnSpecification = new EntitySpecification(chartShortName, chartShortName, chartLongName, chartLongName);

            _studyShortTitle = _templateIndicatorData.Study.Abbreviation;
            _canBeUnderlyingForStudy = _templateIndicatorData.Curve.CanBeUnderlyingForStudy;
            _isStudyCompatibleWithUnderlying = checkStudyCompatibility(_templateIndicatorData);
            _canManageConditions = canManageConditions(_templateIndicatorData, _chartSpecification);
            _canChartManageConditions = _chartSpecification.AreConditionsSupported;
            // Example: a curve named Close and a study abbreviation SMA give Close:SMA.
            _curveTitle = string.Format("{0}:{1}", _templateIndicatorData.Curve.Name, _studyShortTitle);
            _isVisibleInTemplate = _templateIndicatorData.IsVisible;

            // Condition templates take their color from the condition and always report colors and
            // a non-custom study. Output templates take their color from the output and ask the
            // curve and the study. _conditionTitles is set only on the output path and
            // _conditionShortTitle only on the condition path, so each keeps its previous value
            // when the other path runs.
            if (_templateIndicatorData.IsCondition)
            {
                _conditionShortTitle = IndicatorCaptionBuilder.CreateConditionCaption(_templateIndicatorData, areIndicatorParametersShown);
                _indicatorColor = _templateIndicatorData.Condition.Color;
                _hasColors = true;
                IsCustomStudy = false;

                setContextCaptions(_conditionShortTitle, _conditionShortTitle);
            }
            else
            {
                _conditionTitles = IndicatorCaptionBuilder.GetCurveConditionTitles(_templateIndicatorData, areIndicatorParametersShown);
                _outputShortTitle = IndicatorCaptionBuilder.CreateOutputCaption(_templateIndicatorData, true, areIndicatorParametersShown);
                _outputLongTitle = IndicatorCaptionBuilder.CreateOutputCaption(_templateIndicatorData, false, areIndicatorParametersShown);
                _indicatorColor = _templateIndicatorData.Output.Color;
                _hasColors = _templateIndicatorData.Curve.HasColors;
                IsCustomStudy = _templateIndicatorData.Study.IsCustomStudy || _templateIndicatorData.Study.IsCustomTradingSystem;

                setContextCaptions(_outputLongTitle, _outputShortTitle);
            }
        }

        public void SetCustomIndicatorName(string newIndicatorName)
        {
            newIndicatorName = StringUtil.Trim(newIndicatorName);

            string indicatorCaption = getIndicatorCaption(false);

            // The name is compared only with the long specification caption. A name equal to it is
            // stored as empty, so it is not treated as custom.
            CustomIndicatorName = object.Equals(indicatorCaption, newIndicatorName) ? String.Empty : newIndicatorName;

            // Calls the override, which reruns UpdateMetadata and so applies the new name to the
            // context captions.
            UpdateContext();
        }

        public ChartId ChartId { get { return _chartId; } }

        public StudyPositionInTree StudyPositionInTree { get { return _studyPositionInTree; } }

        public StudyIndicatorKey IndicatorKey { get { return _indicatorKey; } }

        public string ChartShortTitle { get { return ColumnSpecification.ShortName; } }

        public string StudyShortTitle { get { return _studyShortTitle; } }

        public string CurveTitle { get { return _curveTitle; } }

        public string IndicatorName { get { return _indicatorName; } }

        public string IndicatorTitle { get { return _indicatorTitle; } }

        public Color IndicatorColor { get { return _indicatorColor; } }

        public bool HasColors { get { return _hasColors; } }

        public bool IsVisibleInDataSource
        {
            get
            {
                return _isVisibleInDataSource;
            }
            set
            {
                _isVisibleInDataSource = value;
            }
        }

        public bool CanManageConditions { get { return _canManageConditions; } }

        public bool CanChartManageConditions { get { return _canChartManageConditions; } }

        public bool IsStudyCompatibleWithUnderlying { get { return _isStudyCompatibleWithUnderlying; } }

        public bool CanBeUnderlyingForStudy { get { return _canBeUnderlyingForStudy; } }

        public bool IsVisibleInTemplate { get { return _isVisibleInTemplate; } }

        public string[] ConditionTitles { get { return _conditionTitles; } }

        public bool IsCustomStudy { get; private set; }

        public string CustomIndicatorName { get; private set; }

        public string GetIndicatorCaption(bool shortCaption)
        {
            // A non-empty custom indicator name is returned for both short and long requests.
            if (string.IsNullOrEmpty(CustomIndicatorName))
            {
                return GetIndicatorSpecificationCaption(shortCaption);
            }

            return CustomIndicatorName;
        }

        public string GetIndicatorSpecificationCaption(bool shortCaption)
        {
            return getIndicatorCaption(shortCaption);
        }

        /// <summary>
        /// Requires both the data-source flag and the view flag. IsVisibleInTemplate is not
        /// consulted.
        /// </summary>
        public override bool IsVisible { get { return IsVisibleInDataSource && IsVisibleInView; } }

        protected override void UpdateContext()
        {
            // Rebuilds everything from the template rather than only the captions, because the
            // captions here combine indicator and column names.
            UpdateMetadata(_areIndicatorParametersShown);
        }

        private void setContextCaptions(string longTitle, string shortTitle)
        {
            string columnLongCaption = ColumnSpecification.LongName;
            string columnShortCaption = ColumnSpecification.ShortName;

            // Each custom name replaces only its own part: a custom indicator name replaces the
            // title, and a custom column name replaces the chart caption.
            if (!string.IsNullOrEmpty(CustomIndicatorName))
            {
                longTitle = CustomIndicatorName;
                shortTitle = CustomIndicatorName;
            }

            if (!string.IsNullOrEmpty(CustomName))
            {
                columnLongCaption = CustomName;
                columnShortCaption = CustomName;
            }
                
            // Example: a long title Out and a chart long caption Daily give "Out - Daily". With a
            // custom column name Mine, the result becomes "Out - Mine".
            Context.LongCaption = string.Format("{0} - {1}", longTitle, columnLongCaption);
            Context.ShortCaption = string.Format("{0} - {1}", shortTitle, columnShortCaption);
        }

        private string getIndicatorCaption(bool shortCaption)
        {
            // The choice depends on the column type, not on the template's IsCondition. Condition
            // columns return the condition title for both short and long requests.
            if (Match(ColumnTypeFilter.ConditionColumnFilter))
            {
                return _conditionShortTitle;
            }

            return shortCaption ? _outputShortTitle : _outputLongTitle;
        }

        private static bool canManageConditions(IndicatorData indicatorData, IChartSpecification chartSpecification)
        {
            // For conditions, only chart support matters. For outputs, the curve must allow
            // conditions and the output must be the first visible one. The non-short-circuit &
            // evaluates both operands.
            return indicatorData.IsCondition
                ? chartSpecification.AreConditionsSupported
                : indicatorData.Curve.CanAddCondition & indicatorData.IsFirstVisibleOutput;
        }

        private static bool checkStudyCompatibility(IndicatorData indicatorData)
        {
            if (indicatorData.IsCondition)
            {
                return true;
            }

            // Walks the underlying-study chain and checks each adjacent pair. For A over B over C,
            // it checks (A, B) and then (B, C), returning false at the first incompatible pair. A
            // study with no underlying study returns true.
            IStudy study = indicatorData.Study;
            while (study.UnderlyingStudy != null)
            {
                if (!indicatorData.StudyManager.CheckUnderlyingStudyCompatibility(study, study.UnderlyingStudy))
                {
                    return false;
                }
                study = study.UnderlyingStudy;
            }

            return true;
        }

        private static string constructUniqueName(ChartId chartId, StudyIndicatorKey indicatorKey)
        {
            // The chart id's text is followed directly by the key's text, with no separator.
            return string.Concat(chartId, indicatorKey.ToString());
        }

        private static DataType getDataType(ColumnType columnType)
        {
            // Only Indicator and Condition map to a data type. Any other type goes to Verify with
            // a false condition and, if that returns, yields 0.
            switch (columnType)
            {
                case ColumnType.Indicator: { return DataType.Numeric; }
                case ColumnType.Condition: { return DataType.Boolean; }

                default:
                {
                    QUAREVIAUtils.Verify(false, "Not supported column type {0} is provided.", columnType);
                    return 0;
                }
            }
        }
    }
}
