/*
 * Base for consumers of order events that get the order event provider asynchronously through the
 * accessor. Initialize requests the provider. When the provider arrives through SetProviderAsync,
 * it is stored, the order factory is fetched and the subclass's Run starts the work. A failure in
 * either step calls Release, which unsubscribes and clears the accessor so that later Release
 * calls return at once. A failure during delivery is reported through SetProviderFailed instead of
 * being thrown.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal abstract class OrderEventConsumerBase : IOrderEventConsumer, IReleasable
    {
        public abstract void NotifyOrderStatusUpdate(int i_vintage, IOMOrderStatusRetriever orderStatusRetriever);
        public abstract void UpdateLegOrderStatus(int i_vintage, ref COMOrderUID orderGuid, IOMSynthStrategyOrderData strategyOrderData, IOMOrderStatus orderStatus);
        public abstract void UpdateOrderStatistics(int i_vintage, ref OrderCountStatistics orderCounts);

        protected OrderEventConsumerBase(IOptProviderAccessor accessor)
        {
            _accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, nameof(accessor));
        }

        protected void Initialize()
        {
            try
            {
                // No provider is returned here; SetProviderAsync is the method that receives one.
                _accessor.GetProviderAsync<IOrderEventProvider, IOrderEventConsumer>(this);
            }
            catch(Exception ex)
            {
                Release();
                throw OrdPosTrkUtil.CreateException(ex, $"[{nameof(OrderEventConsumerBase)}.{nameof(Initialize)}] Failed.");
            }
        }

        protected abstract void Run(IOMFactory omFactory, IOrderEventProvider provider);

        public void Release()
        {
            // A null accessor marks an already released instance, so repeated calls do nothing.
            if(_accessor == null)
                return;

            try
            {
                _accessor.Unsubscribe<IOrderEventConsumer>(this);
                // Cleared only after unsubscribing succeeds; if Unsubscribe throws, the accessor
                // is kept and a later Release tries again.
                _accessor = null;
            }
            catch(Exception ex)
            {
                Log.Error(ex, $"[{nameof(OrderEventConsumerBase)}.{nameof(Release)}] Release failed.");
            }
            finally
            {
                // The provider reference is dropped whether or not unsubscribing worked.
                _orderEventProvider = null;
            }
        }

        /// <summary>
        /// Nothing here rethrows, so errors reach callers only through SetProviderFailed.
        /// </summary>
        public void SetProviderAsync(IOrderEventProvider provider, IOrderEventConsumer consumer)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(provider, nameof(provider));
                _orderEventProvider = provider;

                // If Release has already run, _accessor is null and the resulting exception takes
                // the failure path below.
                IOMFactory omFactory = _accessor.GetProvider<IOMFactory>();
                Run(omFactory, provider);
            }
            catch(Exception ex)
            {
                Release();
                Log.Error(ex, $"[{nameof(OrderEventConsumerBase)}.{nameof(SetProviderAsync)}] Failed.");
                // Raised after Release, so handlers see an instance already detached from the
                // accessor.
                EventsHelper.InvokeEventHandler(SetProviderFailed, this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> SetProviderFailed;

        private IOptProviderAccessor _accessor;
        /// <summary>
        /// Held from delivery until Release.
        /// </summary>
        private IOrderEventProvider _orderEventProvider;
    }
}
