/*
 * Keeps a registry keyed by interface type and hands its objects to receivers that implement
 * IReceiver<T>. A receiver that registers after initialization gets its object at once; one that
 * registers earlier waits in a per-type list. InitializeFactory stores the controller, fills the
 * registry from the controller and from a SpreadMatrixComponents object, then delivers to the
 * waiting receivers. ReleaseFactory disposes and clears everything and releases the controller,
 * after which InitializeFactory can run again.
 */
using QUAREVIA.Application.IC.SpreadMatrixWrapper;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using ILimitExecutionPattern = QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPattern;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    class ICDataConsumersFactory : IInjector
    {
        public void InitializeFactory(ISpreadMatrixController controller)
        {
            ErrorHandlingUtils.Assert(controller != null, "InitializeFactory request with null controller reference is obtained");
            // A null controller leaves the factory uninitialized.
            if (controller == null)
                return;
            // A second initialization is refused here, because adding the same keys to _objects
            // again would throw.
            if (_controller != null)
            {
                ErrorHandlingUtils.HandleError("Unexpected situation. Controller is already initialized.");
                return;
            }

            _controller = controller;
            // The registry must be filled before notifyPendingConsumers runs, or the waiting
            // receivers would find nothing to receive.
            initializeICDataProviders(controller);
            notifyPendingConsumers();
        }

        public void ReleaseFactory()
        {
            // Each registered object that implements IDisposable is disposed; other objects are
            // only dropped from the registry.
            foreach (var instance in _objects.Values)
            {
                (instance as IDisposable)?.Dispose();
            }
            _objects.Clear();
            // Receivers that are still waiting are discarded and never get an object.
            _pendingConsumers.Clear();

            if (_controller != null)
            {
                _controller.Dispose();
                // This sets _controller to null, so a later InitializeFactory is accepted again.
                ICProvidersUtils.ReleaseCOMObject(ref _controller);
            }
        }

        public void RegisterReceiver<T>(IReceiver<T> receiver) where T : class
        {
            var objType = typeof(T);
            // If the registry is already filled, the object is injected right away and nothing is
            // queued.
            if (_objects.TryGetValue(objType, out var instance))
            {
                receiver.InjectObject(instance as T);
                return;
            }

            // The first waiting receiver for a type creates that type's list.
            if (!_pendingConsumers.TryGetValue(objType, out var consumers))
            {
                consumers = new List<object>();
                _pendingConsumers.Add(objType, consumers);
            }

            consumers.Add(receiver);
        }

        private void initializeICDataProviders(ISpreadMatrixController controller)
        {
            // The controller itself is registered, so receivers can ask for
            // ISpreadMatrixController like any other service.
            _objects.Add(typeof(ISpreadMatrixController), controller);

            _objects.Add(typeof(IQuoteDataProvider), new QuoteDataProvider(controller.CreateMCQuoteProvider));
            _objects.Add(typeof(ISpreadExpressionResolver), new SpreadExpressionResolver(controller.CreateSpreadExpressionProvider));
            _objects.Add(typeof(ICommodityInfoResolver), new CommodityInfoResolver(controller.CreateCommodityInfoProvider));
            _objects.Add(typeof(ISettingsManager), new SettingsManager(controller.CreateSettingsProvider));
            _objects.Add(typeof(ITradingEnablementsProvider), new TradingEnablementsProvider(controller.SpreadMatrixTREnablementsProvider));
            _objects.Add(typeof(ILimitExecutionPattern), new LimitExecutionPattern(controller.CreateExecutionPattern(0)));
            _objects.Add(typeof(IAccountStatisticsProvider), new AccountStatisticsProvider(controller.CreateMCAccountStatisticsProvider));
            _objects.Add(typeof(ITradingAccountProvider), new TradingAccountProvider(controller.SpreadMatrixTradingAccountProvider));

            // One components object supplies the entries from here to the end of the method, each
            // registered under its contract interface.
            SpreadMatrixComponents tradingComponents = Framework.Interop.Components.ComponentManagerAx.ComponentManagerInstance.CreateObject<SpreadMatrixComponents>();
            _objects.Add(typeof(IExpressionResolutionManager), tradingComponents.ExpressionResolutionManager);
            _objects.Add(typeof(IOrdPosTrkAdapter), tradingComponents.OrdPosTrkAdapter);
            _objects.Add(typeof(IOrdPosTrkUtility), tradingComponents.OrdPosTrkUtility);
            _objects.Add(typeof(IWorkingOrderProvider), tradingComponents.WorkingOrderProvider);
            _objects.Add(typeof(IOrderGraphics), tradingComponents.OrderGraphics);
            _objects.Add(typeof(ICdpAdapter), tradingComponents.CdpAdapter);
            _objects.Add(typeof(ITickSizeProvider), tradingComponents.TickSizeProvider);
            _objects.Add(typeof(IPriceCalculatorFactory), tradingComponents.PriceCalculatorFactory);
            _objects.Add(typeof(IContractRootSettingsProvider), tradingComponents.ContractRootSettingsProvider);
            _objects.Add(typeof(IAggregatingPositionProvider), tradingComponents.AggregatingPositionProvider);
            _objects.Add(typeof(ITradingStateProviderFactory), tradingComponents.TradingStateProviderFactory);
        }

        private void notifyPendingConsumers()
        {
            foreach (var item in _objects)
            {
                if (_pendingConsumers.TryGetValue(item.Key, out var consumers))
                {
                    foreach (var consumer in consumers)
                    {
                        try
                        {
                            // The receiver list holds plain objects, so InjectObject is looked up
                            // on IReceiver<> closed over the key type and called by reflection.
                            MethodInfo method = typeof(IReceiver<>).MakeGenericType(item.Key).GetMethod(nameof(IReceiver<object>.InjectObject));
                            method.Invoke(consumer, BindingFlags.Instance, null, new object[] { item.Value }, null);
                        }
                        catch(Exception e)
                        {
                            // A failure in one receiver is logged and the loop moves on to the
                            // next receiver.
                            ErrorHandlingUtils.HandleError(e, "[ICDataConsumersFactory] {0} raised an exception on injecting {1}", consumer.GetType().Name, item.Key.Name);
                        }
                    }

                    // Emptying a served list lets the check below count only the types that no
                    // registered object answered.
                    consumers.Clear();
                }
            }

            bool anyPendingRequest = false;
            foreach (var pendingConsumers in _pendingConsumers)
            {
                if (pendingConsumers.Value.Count != 0)
                {
                    anyPendingRequest = true;
                    // For example, a receiver waiting for a type that initializeICDataProviders
                    // never adds still has a non-empty list here and is logged by name.
                    Log.Error("[ICDataConsumersFactory] '{0}' object requested, but not initialized!", pendingConsumers.Key.Name);
                }
            }

            if (anyPendingRequest)
            {
                ErrorHandlingUtils.HandleError(this, "Requested not initialized objects!");
            }

            // Unserved receivers are dropped after they are reported, so they will not be served
            // by a later initialization.
            _pendingConsumers.Clear();
        }

        /// <summary>
        /// A non-null value marks the factory as initialized.
        /// </summary>
        SpreadMatrixLib.ISpreadMatrixController _controller;

        /// <summary>
        /// Maps each interface type that receivers request to the object they are given for it.
        /// </summary>
        readonly IDictionary<Type, object> _objects = new Dictionary<Type, object>();
        /// <summary>
        /// Receivers that registered before initialization, grouped by the type they requested.
        /// </summary>
        readonly IDictionary<Type, List<object>> _pendingConsumers = new Dictionary<Type, List<object>>();
    }
}
