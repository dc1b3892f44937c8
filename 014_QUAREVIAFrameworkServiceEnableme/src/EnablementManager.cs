/*
 * Exposes each client enablement as an observer subscribed through the CDP adapter's enablement
 * provider. Most SubscribeFor methods open an OnChange subscription for one EnablementId mapped to
 * bool. Study and condition alerts combine two such subscriptions through
 * CompositeEnablementObserver, price alerts return a constant observer, and the client update feed
 * maps a string key to DateTime. Start opens one of each and stores them in a static list, and
 * Stop releases that list; every other call subscribes anew through the provider.
 */
using System;
namespace QUAREVIA.Framework.Service.Enablements
{
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data.Observers;
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
    using QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider;
    using QUAREVIA.Framework.Service.Enablements.DataMapper;
    using QUAREVIA.Framework.Service.EnablementsContract;
    using IEnablementProvider = QUAREVIA.Framework.Service.CdpClientContract.Enablement.IEnablementProvider;

    public sealed class EnablementManager : IEnablementManager, IRunnableComponent
    {
        /// <summary>
        /// Mappers shared by every subscription; the bool mapper reads column 0 as a flag, and the
        /// DateTime mapper reads column 0 as a UTC time.
        /// </summary>
        private static readonly EnablementBoolDataMapper _boolDataMapper = new EnablementBoolDataMapper();
        private static readonly EnablementDateTimeMapper _dateTimeDataMapper = new EnablementDateTimeMapper();

        private readonly IEnablementProvider _enablementProvider;

        /// <summary>
        /// Static, so it is shared by every EnablementManager instance; Start appends to it and
        /// Stop releases its entries.
        /// </summary>
        private static readonly List<IReleasable> _enablementObservers = new List<IReleasable>();

        /// <summary>
        /// Each id is a pair of numbers passed unchanged to the enablement provider; some
        /// properties share a pair, such as STUDIES_ENABLEMENT_ID and CHART_ENABLEMENT_ID.
        /// </summary>
        internal static readonly EnablementId ALERTS_MORE_QUOTES_ENABLEMENT_ID = new EnablementId(1, 90);
        internal static readonly EnablementId STUDIES_ENABLEMENT_ID = new EnablementId(1, 31);
        internal static readonly EnablementId CONDITION_ENABLEMENT_ID = new EnablementId(1, 37);
        internal static readonly EnablementId ANALYTICS_IN_MONITOR_ENABLEMENT_ID = new EnablementId(1, 235);
        internal static readonly EnablementId LABEL_IN_MONITOR_ENABLEMENT_ID = new EnablementId(1, 206);
        internal static readonly EnablementId TRADING_IN_MONITOR_ENABLEMENT_ID = new EnablementId(1, 219);
        internal static readonly EnablementId ORDER_PLACEMENT_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID = new EnablementId(47, 3);
        internal static readonly EnablementId ORDER_MODIFICATION_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID = new EnablementId(47, 4);
        internal static readonly EnablementId ORDER_CANCELLATION_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID = new EnablementId(47, 5);
        internal static readonly EnablementId ORDER_PLACE_IN_QUEUE_ENABLEMENT_ID = new EnablementId(47, 25);
        internal static readonly EnablementId DETAILED_DOM_VIEW_ENABLEMENT_ID = new EnablementId(47, 24);
        internal static readonly EnablementId CHART_IN_CALENDAR_ENABLEMENT_ID = new EnablementId(1, 215);
        /// <summary>
        /// A string key rather than an EnablementId; only SubscribeForClientEnablementsUpdate uses
        /// it, together with the DateTime mapper.
        /// </summary>
        internal const string CHANGE_TIMESTAMP_ENABLEMENT_ID = "change_timestamp";
        internal static readonly EnablementId CHART_ENABLEMENT_ID = new EnablementId(1, 31);
        internal static readonly EnablementId DISPLAY_CSPEC_BUTTON_ENABLEMENT_ID = new EnablementId(1, 201);
        internal static readonly EnablementId TABULAR_TS_ENABLEMENT_ID = new EnablementId(1, 4);
        internal static readonly EnablementId EQUITY_TS_ENABLEMENT_ID = new EnablementId(1, 3);
        internal static readonly EnablementId SPREAD_MATRIX_ENABLEMENT_ID = new EnablementId(1, 132);
        internal static readonly EnablementId SHOW_ONLY_ENABLED_ENABLEMENT_ID = new EnablementId(1, 146);

        /// <summary>
        /// Stores the adapter's EnablementProvider after the adapter and the provider pass the
        /// argument checks; every subscription below goes through it.
        /// </summary>
        public EnablementManager(ICdpAdapter cdpAdapter)
        {
            cdpAdapter.VerifyArgumentNotNull("cdpAdapter");
            _enablementProvider = cdpAdapter.EnablementProvider.EnsureValueNotNull("cdpAdapter.EnablementProvider");
        }

        /// <summary>
        /// Price alerts depend on no enablement id; the observer is built with the constant value
        /// true and opens no subscription.
        /// </summary>
        IObserver<bool> IEnablementManager.SubscribeForPriceAlertEnablement() =>
            new ConstantObserver<bool>(true);

        /// <summary>
        /// Opens two subscriptions and hands them to a composite observer that reports true only
        /// when both the more-quotes value and the studies value are true; releasing the composite
        /// releases both.
        /// </summary>
        IObserver<bool> IEnablementManager.SubscribeForStudyAlertEnablement() =>
            CompositeEnablementObserver.Create(new StudyAlertEnablementValueProvider(
                                   createObserver(ALERTS_MORE_QUOTES_ENABLEMENT_ID),
                                   createObserver(STUDIES_ENABLEMENT_ID)));

        /// <summary>
        /// Subscribes, reads once and releases at once, so the result is true only if the new
        /// subscription already reports DataAvailable with the value true at that moment, and false
        /// otherwise.
        /// </summary>
        bool IEnablementManager.GetAnalyticsInMonitorEnablement() => getEnablementValue(SubscribeForAnalyticsInMonitorEnablement());

        /// <summary>
        /// Same pattern as study alerts but with the condition id; this value provider stops
        /// reading at the first false observer.
        /// </summary>
        IObserver<bool> IEnablementManager.SubscribeForConditionAlertEnablement() =>
            CompositeEnablementObserver.Create(new ConditionAlertEnablementValueProvider(
                                   createObserver(ALERTS_MORE_QUOTES_ENABLEMENT_ID),
                                   createObserver(CONDITION_ENABLEMENT_ID)));

        /// <summary>
        /// Public as well as reachable through the interface, so GetAnalyticsInMonitorEnablement
        /// can call it directly.
        /// </summary>
        public IObserver<bool> SubscribeForAnalyticsInMonitorEnablement() => createObserver(ANALYTICS_IN_MONITOR_ENABLEMENT_ID);

        public IObserver<bool> SubscribeForLabelInMonitorEnablement() => createObserver(LABEL_IN_MONITOR_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForChartInCalendarEnablement() => createObserver(CHART_IN_CALENDAR_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForTradingInMonitorEnablement() => createObserver(TRADING_IN_MONITOR_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForOrderPlacementFromNonSstSpreadsheetEnablement() => createObserver(
            ORDER_PLACEMENT_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForOrderModificationFromNonSstSpreadsheetEnablement() => createObserver(
            ORDER_MODIFICATION_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForOrderCancellationFromNonSstSpreadsheetEnablement() => createObserver(
            ORDER_CANCELLATION_FROM_NON_SST_SPREADSHEET_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForOrderPlaceInQueueEnablement() => createObserver(ORDER_PLACE_IN_QUEUE_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForDetailedDomViewEnablement() => createObserver(DETAILED_DOM_VIEW_ENABLEMENT_ID);

        /// <summary>
        /// Subscribes by the string key rather than an EnablementId and uses the DateTime mapper,
        /// so values arrive as UTC times.
        /// </summary>
        IObserver<DateTime> IEnablementManager.SubscribeForClientEnablementsUpdate() =>
            _enablementProvider.Subscribe(
                new[] { CHANGE_TIMESTAMP_ENABLEMENT_ID },
                DataUpdateMode.OnChange,
                _dateTimeDataMapper);

        IObserver<bool> IEnablementManager.SubscribeForChartEnablement() => createObserver(CHART_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForDisplayCSpecButtonEnablement() => createObserver(DISPLAY_CSPEC_BUTTON_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForTabularTimeAndSalesEnablement() => createObserver(TABULAR_TS_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForEquityTimeAndSalesEnablement() => createObserver(EQUITY_TS_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForSpreadMatrixEnablement() => createObserver(SPREAD_MATRIX_ENABLEMENT_ID);

        IObserver<bool> IEnablementManager.SubscribeForShowOnlyEnabledEnablement() => createObserver(SHOW_ONLY_ENABLED_ENABLEMENT_ID);

        /// <summary>
        /// Opens one subscription for every enablement and keeps them so Stop can release them; the
        /// array type requires every returned observer to also be IReleasable.
        /// </summary>
        public void Start()
        {
            // Most members are explicit interface implementations, reachable only through an
            // IEnablementManager reference.
            var manager = (IEnablementManager)this;
            IReleasable[] enablementObservers =
                {
                    manager.SubscribeForAnalyticsInMonitorEnablement(),
                    manager.SubscribeForChartEnablement(),
                    manager.SubscribeForChartInCalendarEnablement(),
                    manager.SubscribeForClientEnablementsUpdate(),
                    manager.SubscribeForConditionAlertEnablement(),
                    manager.SubscribeForDisplayCSpecButtonEnablement(),
                    manager.SubscribeForEquityTimeAndSalesEnablement(),
                    manager.SubscribeForSpreadMatrixEnablement(),
                    manager.SubscribeForLabelInMonitorEnablement(),
                    manager.SubscribeForPriceAlertEnablement(),
                    manager.SubscribeForShowOnlyEnabledEnablement(),
                    manager.SubscribeForStudyAlertEnablement(),
                    manager.SubscribeForTabularTimeAndSalesEnablement(),
                    manager.SubscribeForTradingInMonitorEnablement(),
                    manager.SubscribeForOrderPlacementFromNonSstSpreadsheetEnablement(),
                    manager.SubscribeForOrderModificationFromNonSstSpreadsheetEnablement(),
                    manager.SubscribeForOrderCancellationFromNonSstSpreadsheetEnablement(),
                    manager.SubscribeForDetailedDomViewEnablement(),
                    manager.SubscribeForOrderPlaceInQueueEnablement()
                };
            // Appends to the static list, so calling Start a second time adds a second set of
            // subscriptions.
            _enablementObservers.AddRange(enablementObservers);
        }

        /// <summary>
        /// Releases every stored observer, including both children of each composite, while the
        /// entries stay in the list.
        /// </summary>
        public void Stop()
        {
            foreach (var observer in _enablementObservers)
            {
                observer.Release();
            }
        }

        /// <summary>
        /// Shared path for single-id enablements: one OnChange subscription whose rows are mapped
        /// to bool by reading column 0.
        /// </summary>
        private IObserver<bool> createObserver(EnablementId enablementId) =>
            _enablementProvider.Subscribe(new[] { enablementId }, DataUpdateMode.OnChange, _boolDataMapper);

        /// <summary>
        /// Reads the value before releasing, so the observer is never queried after Release.
        /// </summary>
        private static bool getEnablementValue(IObserver<bool> enablementObserver)
        {
            var value = isDataAvailable(enablementObserver);
            enablementObserver.Release();
            return value;
        }

        /// <summary>
        /// False for any status other than DataAvailable; because of &amp;&amp; short-circuiting,
        /// GetLast is called only once data is available.
        /// </summary>
        private static bool isDataAvailable(IObserver<bool> observer) =>
            observer.GetState().Status == ObserverStatus.DataAvailable && observer.GetLast();
    }
}
