using System;

namespace QUAREVIA.Framework.Service.EnablementsContract
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// Observers of single enablement flags; each observer must be released by its subscriber.
    /// </summary>
    public interface IEnablementManager
    {
        /// <summary>
        /// Whether analytics in the monitor are enabled now.
        /// </summary>
        bool GetAnalyticsInMonitorEnablement();

        /// <summary>
        /// Observer of the enablement of price alerts.
        /// </summary>
        IObserver<bool> SubscribeForPriceAlertEnablement();

        /// <summary>
        /// Observer of the enablement of study alerts.
        /// </summary>
        IObserver<bool> SubscribeForStudyAlertEnablement();

        /// <summary>
        /// Observer of the enablement of condition alerts.
        /// </summary>
        IObserver<bool> SubscribeForConditionAlertEnablement();

        /// <summary>
        /// Observer of the enablement of analytics in the monitor.
        /// </summary>
        IObserver<bool> SubscribeForAnalyticsInMonitorEnablement();

        /// <summary>
        /// Observer of the enablement of labels in the monitor.
        /// </summary>
        IObserver<bool> SubscribeForLabelInMonitorEnablement();

        /// <summary>
        /// Observer of the enablement of charts in the calendar.
        /// </summary>
        IObserver<bool> SubscribeForChartInCalendarEnablement();

        /// <summary>
        /// Observer of the enablement of trading in the monitor.
        /// </summary>
        IObserver<bool> SubscribeForTradingInMonitorEnablement();

        /// <summary>
        /// Observer of the enablement of order placement from spreadsheets other than the spreadsheet trader.
        /// </summary>
        IObserver<bool> SubscribeForOrderPlacementFromNonSstSpreadsheetEnablement();

        /// <summary>
        /// Observer of the enablement of order modification from spreadsheets other than the spreadsheet trader.
        /// </summary>
        IObserver<bool> SubscribeForOrderModificationFromNonSstSpreadsheetEnablement();

        /// <summary>
        /// Observer of the enablement of order cancellation from spreadsheets other than the spreadsheet trader.
        /// </summary>
        IObserver<bool> SubscribeForOrderCancellationFromNonSstSpreadsheetEnablement();

        /// <summary>
        /// Observer of the enablement of the order's place in queue.
        /// </summary>
        IObserver<bool> SubscribeForOrderPlaceInQueueEnablement();

        /// <summary>
        /// Observer of the enablement of the detailed DOM view.
        /// </summary>
        IObserver<bool> SubscribeForDetailedDomViewEnablement();

        /// <summary>
        /// Observer of the enablement of the time of the last change of the client's enablements.
        /// </summary>
        IObserver<DateTime> SubscribeForClientEnablementsUpdate();

        /// <summary>
        /// Observer of the enablement of charts.
        /// </summary>
        IObserver<bool> SubscribeForChartEnablement();

        /// <summary>
        /// Observer of the enablement of the contract specification button.
        /// </summary>
        IObserver<bool> SubscribeForDisplayCSpecButtonEnablement();

        /// <summary>
        /// Observer of the enablement of tabular time and sales.
        /// </summary>
        IObserver<bool> SubscribeForTabularTimeAndSalesEnablement();

        /// <summary>
        /// Observer of the enablement of equity time and sales.
        /// </summary>
        IObserver<bool> SubscribeForEquityTimeAndSalesEnablement();

        /// <summary>
        /// Observer of the enablement of the spread matrix.
        /// </summary>
        IObserver<bool> SubscribeForSpreadMatrixEnablement();

        /// <summary>
        /// Observer of the enablement of showing only enabled items.
        /// </summary>
        IObserver<bool> SubscribeForShowOnlyEnabledEnablement();
    }
}
