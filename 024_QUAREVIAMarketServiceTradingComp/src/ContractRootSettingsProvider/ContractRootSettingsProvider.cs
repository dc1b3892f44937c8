/*
 * Answers per-root-symbol trading setting queries from a local list of contract root settings.
 * Start subscribes to the adapter's settings feed and takes a snapshot if the feed is already
 * Active. Later feed updates and changes to Active replace the list wholesale and raise
 * ContractRootSettingsChanged. Stop detaches and releases the subscription but keeps the last
 * list.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;

namespace QUAREVIA.Market.Service.TradingComponents.ContractRootSettingsProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class ContractRootSettingsProvider : IContractRootSettingsProvider, IRunnableComponent
    {
        /// <summary>
        /// Replaced with a new list on each refresh instead of being modified in place. It is empty
        /// before Start and whenever Start finds the feed inactive.
        /// </summary>
        private List<ContractRootSettings> _contractRootSettings;
        private IObserver<IEnumerable<ContractRootSettings>> _contractRootSettingsObserver;
        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;

        public ContractRootSettingsProvider(IOrdPosTrkAdapter ordPosTrkAdapter)
        {
            _ordPosTrkAdapter        = ordPosTrkAdapter;
            _contractRootSettings    = new List<ContractRootSettings>();
        }

        public event EventHandler<EventArgs> ContractRootSettingsChanged;

        /// <summary>
        /// Matching is exact string equality; if roots are duplicated, Find returns the first. An
        /// unknown root, or a query before any settings arrive, answers false.
        /// </summary>
        public bool IsOrderSpeculationTypeRequired(string rootSymbol)
        {
            ContractRootSettings rootSymbolSetting = _contractRootSettings.Find(settings => (settings.RootSymbol == rootSymbol));

            return ((rootSymbolSetting != null) && rootSymbolSetting.IsOrderSpeculationTypeRequired);
        }

        public bool IsOrderShortSalesTaggingAllowed(string rootSymbol)
        {
            ContractRootSettings rootSymbolSetting = _contractRootSettings.Find(settings => (settings.RootSymbol == rootSymbol));

            return ((rootSymbolSetting != null) && rootSymbolSetting.IsOrderShortSaleTaggingAllowed);
        }

        public bool IsOrderLocateIdAllowed(string rootSymbol)
        {
            ContractRootSettings rootSymbolSetting = _contractRootSettings.Find(settings => (settings.RootSymbol == rootSymbol));

            return ((rootSymbolSetting != null) && rootSymbolSetting.IsOrderLocateIdAllowed);
        }

        /// <summary>
        /// An unknown root falls back to ByAccount tracking.
        /// </summary>
        public PositionTrackingType GetPositionTrackingType(string rootSymbol)
        {
            ContractRootSettings rootSymbolSetting = _contractRootSettings.Find(settings => (settings.RootSymbol == rootSymbol));

            return ((rootSymbolSetting != null) ? rootSymbolSetting.PositionTrackingType : PositionTrackingType.ByAccount);
        }

        /// <summary>
        /// An unknown root falls back to OpenCloseType.Open.
        /// </summary>
        public OpenCloseType GetOpenCloseType(string rootSymbol)
        {
            ContractRootSettings rootSymbolSetting = _contractRootSettings.Find(settings => (settings.RootSymbol == rootSymbol));

            return ((rootSymbolSetting != null) ? rootSymbolSetting.OpenCloseType : OpenCloseType.Open);
        }

        public void Start()
        {
            // Handlers are attached before the status check, so an update that arrives after
            // subscribing is still picked up.
            _contractRootSettingsObserver = _ordPosTrkAdapter.InstrumentEnablementProvider.SubscribeOnContractRootSettings();
            _contractRootSettingsObserver.StateChanged += onContractRootSettingsObserverStateChanged;
            _contractRootSettingsObserver.LastChanged += onContractRootSettingsObserverLastChanged;
            if (_contractRootSettingsObserver.GetState().Status != ObserverStatus.Active)
            {
                _contractRootSettings = new List<ContractRootSettings>();
            }
            else
            {
                _contractRootSettings = new List<ContractRootSettings>(_contractRootSettingsObserver.GetLast());
            }
        }

        /// <summary>
        /// Safe to call before Start or twice, because of the null check; the cached settings stay
        /// in place for later queries.
        /// </summary>
        public void Stop()
        {
            if (_contractRootSettingsObserver == null)
                return;
            _contractRootSettingsObserver.StateChanged -= onContractRootSettingsObserverStateChanged;
            _contractRootSettingsObserver.LastChanged -= onContractRootSettingsObserverLastChanged;
            _contractRootSettingsObserver.Release();
            _contractRootSettingsObserver = null;
        }

        private void onContractRootSettingsObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Only a change to Active triggers a reload; changes to other states leave the
            // previous settings untouched.
            if (e.Data.Status != ObserverStatus.Active)
                return;
            setContractRootSettingsAndNotify();
        }

        private void onContractRootSettingsObserverLastChanged(object sender, DataEventArgs<IEnumerable<ContractRootSettings>> e) { setContractRootSettingsAndNotify(); }

        private void setContractRootSettingsAndNotify()
        {
            // Copies the feed's current value into a new list and then notifies listeners, so
            // handlers see the new settings.
            _contractRootSettings = new List<ContractRootSettings>(_contractRootSettingsObserver.GetLast());

            ContractRootSettingsChanged.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
