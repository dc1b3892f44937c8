/*
 * Contract for a monitor's controller, which is also archive-serializable, disposable and
 * subscribable. It raises events for modification, data layout, symbol updates and resolution,
 * title, linked window, color picker, chart and portfolio dialog. It offers operations for quote,
 * high-low and recalculation modes, studies, charts, default views and symbols. Layout-change
 * notification has a suspend call and a resume call whose flag decides whether the UI is notified.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorController : IArchiveSerializable, IDisposable, ISubscribable
    {
        event EventHandler<EventArgs> HasBeenModified;

        event EventHandler<EventArgs> DataLayoutChanged;

        event EventHandler<DataEventArgs<string>> SymbolUpdated;

        event EventHandler<DataEventArgs<SymbolSpecification>> ExpressionResolved;

        event EventHandler<EventArgs> TitleChanged;

        event EventHandler<EventArgs> UpdateLinkedWindow;

        event EventHandler<EventArgs> ColorPickerShowing;

        event EventHandler<EventArgs> ChartChanged;

        event EventHandler<EventArgs> ShowPortfolioDialog;

        /// <summary>
        /// AreIndicatorParametersShown is the only settable property here; the others are
        /// read-only.
        /// </summary>
        bool AreIndicatorParametersShown { get; set; }

        void SetQuoteMode(QuoteMode quoteMode);

        void SetHighLowMode(HighLowMode highLowMode);

        RawTitleData RawTitleData { get; }

        /// <summary>
        /// Visual and filtering parameters use the same holder type, exposed through separate
        /// properties.
        /// </summary>
        IMonitorVisualParametersContextHolder VisualParametersContextHolder { get; }

        IMonitorVisualParametersContextHolder FilteringParametersContextHolder { get; }

        void MergeStudyManager(string symbol, IStudyManager studyManager, bool isGlobalRecalculationModeUsed);

        void AddStudy(Guid studyTypeId);

        void RemoveStudy(Guid studyTypeId);

        void ChangeOrCreateChart(Guid chartType);

        IList<Guid> GetDioComponentsIds();

        void SetRecalculationMode(Framework.Domain.Data.TimeSeries.RecalculationMode recalculationMode);

        LaunchInfoData GetCurrentLaunchInfoData();

        Guid GetSelectedColumnChartType();

        void SetupDefaultView(string symbol, DefaultViewSettings defaultViewSettings);

        void ApplySymbol(string symbol);

        void SuspendDataLayoutChanged();

        void ResumeDataLayoutChanged(bool toNotifyUI);

        void DecreaseResourcesConsumption(bool toDecrease);

        /// <summary>
        /// Sleeping is enabled with a period in seconds and disabled with no argument.
        /// </summary>
        void EnableCellSleeping(int invisibilitySleepingSeconds);

        void DisableCellSleeping();

        void OnQFormulaDisplayFormatChanged();

        void SetZallaBexDocumentId(long zallaBexDocumentId);

        void OnSyntheticStrategyColorChanged();
    }
}
