namespace QUAREVIA.Framework.Service.EnablementsContract
{
    using System;

    /// <summary>
    /// The user's current enablements (the features the account may use), as the application
    /// reports them.
    /// </summary>
    public interface IEnablementProvider
    {
        /// <summary>
        /// Raised when the user's enablements change.
        /// </summary>
        event EventHandler<EventArgs> EnablementChanged;

        /// <summary>
        /// The alert features the user is enabled for.
        /// </summary>
        AlertEnablements GetAlertEnablements();

        /// <summary>
        /// Whether the detailed depth of market of an exchange is enabled.
        /// </summary>
        bool IsExchangeDetailedDomEnabled(int exchangeId);

        /// <summary>
        /// Whether order fills study is enabled.
        /// </summary>
        bool IsOrderFillsStudyEnabled();

        /// <summary>
        /// Whether order fill qty study is enabled.
        /// </summary>
        bool IsOrderFillQtyStudyEnabled();

        /// <summary>
        /// Whether aggressive fill qty study is enabled.
        /// </summary>
        bool IsAggressiveFillQtyStudyEnabled();

        /// <summary>
        /// Whether passive fill qty study is enabled.
        /// </summary>
        bool IsPassiveFillQtyStudyEnabled();

        /// <summary>
        /// Whether order average fill price study is enabled.
        /// </summary>
        bool IsOrderAverageFillPriceStudyEnabled();

        /// <summary>
        /// Whether order frac of daily volume study is enabled.
        /// </summary>
        bool IsOrderFracOfDailyVolumeStudyEnabled();

        /// <summary>
        /// Whether TCA arrival ask px study is enabled.
        /// </summary>
        bool IsTcaArrivalAskPxStudyEnabled();

        /// <summary>
        /// Whether TCA arrival bid px study is enabled.
        /// </summary>
        bool IsTcaArrivalBidPxStudyEnabled();

        /// <summary>
        /// Whether TCA arrival mid px study is enabled.
        /// </summary>
        bool IsTcaArrivalMidPxStudyEnabled();

        /// <summary>
        /// Whether TCA terminal ask px study is enabled.
        /// </summary>
        bool IsTcaTerminalAskPxStudyEnabled();

        /// <summary>
        /// Whether TCA terminal bid px study is enabled.
        /// </summary>
        bool IsTcaTerminalBidPxStudyEnabled();

        /// <summary>
        /// Whether TCA terminal mid px study is enabled.
        /// </summary>
        bool IsTcaTerminalMidPxStudyEnabled();

        /// <summary>
        /// Whether TCA mid ret bps study is enabled.
        /// </summary>
        bool IsTcaMidRetBpsStudyEnabled();

        /// <summary>
        /// Whether TCA spread bps study is enabled.
        /// </summary>
        bool IsTcaSpreadBpsStudyEnabled();

        /// <summary>
        /// Whether TCA spread curr study is enabled.
        /// </summary>
        bool IsTcaSpreadCurrStudyEnabled();

        /// <summary>
        /// Whether TCA interval vol study is enabled.
        /// </summary>
        bool IsTcaIntervalVolStudyEnabled();

        /// <summary>
        /// Whether TCA interval vwap study is enabled.
        /// </summary>
        bool IsTcaIntervalVwapStudyEnabled();

        /// <summary>
        /// Whether TCA interval vol in limit study is enabled.
        /// </summary>
        bool IsTcaIntervalVolInLimitStudyEnabled();

        /// <summary>
        /// Whether TCA interval vwap in limit study is enabled.
        /// </summary>
        bool IsTcaIntervalVwapInLimitStudyEnabled();

        /// <summary>
        /// Whether TCA interval twap study is enabled.
        /// </summary>
        bool IsTcaIntervalTwapStudyEnabled();

        /// <summary>
        /// Whether TCA participation rate study is enabled.
        /// </summary>
        bool IsTcaParticipationRateStudyEnabled();

        /// <summary>
        /// Whether TCA arrival mid slip bps study is enabled.
        /// </summary>
        bool IsTcaArrivalMidSlipBpsStudyEnabled();

        /// <summary>
        /// Whether TCA vwap slip bps study is enabled.
        /// </summary>
        bool IsTcaVwapSlipBpsStudyEnabled();

        /// <summary>
        /// Whether TCA metric is enabled.
        /// </summary>
        bool IsTcaMetricEnabled();

        /// <summary>
        /// Whether analytics in monitor is enabled.
        /// </summary>
        bool IsAnalyticsInMonitorEnabled();

        /// <summary>
        /// Whether label in monitor is enabled.
        /// </summary>
        bool IsLabelInMonitorEnabled();

        /// <summary>
        /// Whether trading in monitor is enabled.
        /// </summary>
        bool IsTradingInMonitorEnabled();

        /// <summary>
        /// Whether order placement from non SST spreadsheet is enabled.
        /// </summary>
        bool IsOrderPlacementFromNonSstSpreadsheetEnabled();

        /// <summary>
        /// Whether order modification from non SST spreadsheet is enabled.
        /// </summary>
        bool IsOrderModificationFromNonSstSpreadsheetEnabled();

        /// <summary>
        /// Whether order cancellation from non SST spreadsheet is enabled.
        /// </summary>
        bool IsOrderCancellationFromNonSstSpreadsheetEnabled();

        /// <summary>
        /// Whether order place in queue is enabled.
        /// </summary>
        bool IsOrderPlaceInQueueEnabled();

        /// <summary>
        /// Whether detailed DOM view is enabled.
        /// </summary>
        bool IsDetailedDomViewEnabled();
    }
}
