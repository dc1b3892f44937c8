/*
 * Fetches the label list from the label list provider on first request and caches it, raising
 * CollectionChanged whenever the cache is filled or cleared. GetLabelCollection subscribes once;
 * if the observer already holds data it is copied and the subscription released at once, otherwise
 * the call returns null and the StateChanged handler fills the cache later. The observer field
 * doubles as an in-flight marker and is reset after every outcome, so a faulted load leaves both
 * fields null and the next call starts a fresh request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "It's the SM project específic.")]
    internal sealed class LabelCollectionManager : IDisposable
    {
        public event EventHandler<EventArgs> CollectionChanged;
        private readonly ILabelListProvider _labelListProvider;
        private IObserver<IEnumerable<LabelData>> _labelListObserver;
        private IEnumerable<LabelData> _labelCollection;

        public LabelCollectionManager(ILabelListProvider labelListProvider)
        {
            _labelListProvider = labelListProvider.EnsureArgumentNotNull<ILabelListProvider>("labelListProvider");
        }

        public IEnumerable<LabelData> GetLabelCollection()
        {
            // While a subscription is pending the observer field is set, so repeated calls return
            // null without subscribing again.
            if (_labelCollection == null && _labelListObserver == null)
            {
                requestLabelCollection();
            }
            return _labelCollection;
        }

        public void Dispose()
        {
            releaseLabelCollectionObserver();
        }

        private void requestLabelCollection()
        {
            Log.Info("[LabelCollectionManager.requestLabelCollection] Started.");
            _labelListObserver = _labelListProvider.Subscribe();
            if (_labelListObserver.GetState().Status == ObserverStatus.Updated)
            {
                // Must run before the release: updateLabelCollection reads GetLast from the
                // observer field that release sets to null. CollectionChanged is raised here
                // synchronously, before GetLabelCollection returns.
                updateLabelCollection();
                releaseLabelCollectionObserver();
                Log.Info("[LabelCollectionManager.requestLabelCollection] Finished without subscription.");
                return;
            }

            // The handler is attached only after the status check, so data already present is
            // handled by the branch above rather than through the event.
            _labelListObserver.StateChanged += onLabelListObserverStateChanged;
            Log.Info("[LabelCollectionManager.requestLabelCollection] Finished with subscription.");
        }

        private void releaseLabelCollectionObserver()
        {
            if (_labelListObserver != null)
            {
                _labelListObserver.StateChanged -= onLabelListObserverStateChanged;
                _labelListObserver.Release();
                _labelListObserver = null;
            }
        }

        private void onLabelListObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Info("[LabelCollectionManager.onLabelListObserverStateChanged] Label collection observer status changed. Status: {0}.", e.Data.Status);
            if (e.Data.Status == ObserverStatus.Faulted)
            {
                _labelCollection = null;
                EventsHelper.InvokeEventHandler(CollectionChanged, this, EventArgs.Empty);

                releaseLabelCollectionObserver();

                return;
            }

            if (e.Data.Status != ObserverStatus.Updated)
            {
                return;
            }

            updateLabelCollection();

            releaseLabelCollectionObserver();
        }

        private void updateLabelCollection()
        {
            Log.Info("[LabelCollectionManager.updateLabelCollection] Label collection changed.");
            _labelCollection = _labelListObserver.GetLast();

            EventsHelper.InvokeEventHandler(CollectionChanged, this, EventArgs.Empty);
        }
    }
}
