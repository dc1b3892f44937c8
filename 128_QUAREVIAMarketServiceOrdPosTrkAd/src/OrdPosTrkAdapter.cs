/*
 * Exposes a set of order, position and account providers, each built from the shared
 * IOptProviderAccessor on its first property read and then cached in a field for later reads. A
 * single AccountProvider, made by getAccountProvider, is shared by every provider here that needs
 * account IDs. OrderQueryProvider and OrderNotificationProvider also receive the cached
 * AstiEnablementsProvider through its property. Start does nothing, so construction happens on
 * demand. Stop disposes the account, preferences and enablement providers and clears the providers
 * that depend on them, so the next read rebuilds them against fresh instances.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using System;
	using QUAREVIA.Framework.Core.ComponentsContract;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Service.OptProviderAccessorContract;
	using QUAREVIA.Market.Domain.Data;
	using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
	using QUAREVIA.Market.Service.TradingComponentsContract.TradingLogger;

	internal sealed class OrdPosTrkAdapter
		: IOrdPosTrkAdapter, IRunnableComponent
	{
		/// <summary>
		/// Source of every underlying provider; it is passed to each Create call or constructor
		/// below.
		/// </summary>
		private readonly IOptProviderAccessor _accessor;
		/// <summary>
		/// Used only when OrderManagementProvider.Create runs, together with the trading logger.
		/// </summary>
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		private readonly ITradingLogger _tradingLogger;

		/// <summary>
		/// Kept as the concrete type so release can dispose it. It is shared by the position, order
		/// query, notification, management and position-manager providers.
		/// </summary>
		private AccountProvider _accountProvider;
		private TradingPreferencesProvider _tradingPreferencesProvider;
		private PositionProvider _positionProvider;
		private OrderPlaceInQueueProvider _orderPlaceInQueueProvider;
		private OrderQueryProvider _orderQueryProvider;
		private OrderNotificationProvider _orderNotificationProvider;
		private GatewayConnectionProvider _gatewayConnectionProvider;
		private OrderManagementProvider _orderManagementProvider;
		private AstiEnablementsProvider _astiEnablementsProvider;
		private PositionManager _positionManager;
		private IInstrumentEnablementProvider _instrumentEnablementProvider;
		private ISyntheticStrategyProvider _syntheticStrategyProvider;
		private ITcaMetricListProvider _tcaMetricListProvider;
		private ITcaMetricValueProvider _tcaMetricValueProvider;
		private ICurrentTradingDayChangeProvider _currentTradingDayChangeProvider;

		/// <summary>
		/// Each dependency is checked here, so a null argument fails at construction rather than on
		/// a later lazy property read.
		/// </summary>
		public OrdPosTrkAdapter(IOptProviderAccessor accessor, IOrdPosTrkUtility ordPosTrkUtility, ITradingLogger tradingLogger)
		{
			_accessor = accessor.EnsureArgumentNotNull(nameof(accessor));
			_ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull(nameof(ordPosTrkUtility));
			_tradingLogger = tradingLogger.EnsureArgumentNotNull(nameof(tradingLogger));
		}

		#region IOrdPosTrkAdapter Members

		public ITradingPreferencesProvider TradingPreferencesProvider
		{
			get
			{
				// Null means the provider was not built yet or was cleared by Stop; otherwise the
				// same instance is returned on every read.
				if (_tradingPreferencesProvider == null)
				{
					_tradingPreferencesProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.TradingPreferencesProvider.Create(_accessor);
				}

				return _tradingPreferencesProvider;
			}
		}

		public IPositionProvider PositionProvider
		{
			get
			{
				if (_positionProvider == null)
				{
					// Reading this property also creates the shared AccountProvider when it does
					// not exist yet.
					_positionProvider = new PositionProvider(_accessor, getAccountProvider());
				}

				return _positionProvider;
			}
		}

		public IOrderPlaceInQueueProvider OrderPlaceInQueueProvider
		{
			get
			{
				if (_orderPlaceInQueueProvider == null)
				{
					_orderPlaceInQueueProvider = new OrderPlaceInQueueProvider(_accessor);
				}

				return _orderPlaceInQueueProvider;
			}
		}

		public IOrderQueryProvider OrderQueryProvider
		{
			get
			{
				if (_orderQueryProvider == null)
				{
					// Goes through the AstiEnablementsProvider property rather than the field, so
					// the enablements provider is built first when it is missing.
					_orderQueryProvider = new OrderQueryProvider(_accessor, getAccountProvider(), AstiEnablementsProvider);
				}

				return _orderQueryProvider;
			}
		}

		public IOrderNotificationProvider OrderNotificationProvider
		{
			get
			{
				if (_orderNotificationProvider == null)
				{
					_orderNotificationProvider = new OrderNotificationProvider(_accessor, getAccountProvider(), AstiEnablementsProvider);
				}

				return _orderNotificationProvider;
			}
		}

		public IAccountProvider AccountProvider
		{
			// Delegates to getAccountProvider, so the public property and the internal consumers
			// always see one instance.
			get { return getAccountProvider(); }
		}

		public IGatewayConnectionProvider GatewayConnectionProvider
		{
			get
			{
				if (_gatewayConnectionProvider == null)
				{
					_gatewayConnectionProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.GatewayConnectionProvider.Create(_accessor);
				}

				return _gatewayConnectionProvider;
			}
		}

		public IOrderManagementProvider OrderManagementProvider
		{
			get
			{
				if (_orderManagementProvider == null)
				{
					// This is the only provider that gets the utility and the trading logger as
					// well as the accessor and the account provider.
					_orderManagementProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.OrderManagementProvider.Create(_accessor, getAccountProvider(), _ordPosTrkUtility,
						_tradingLogger);
				}

				return _orderManagementProvider;
			}
		}

		public IAstiEnablementsProvider AstiEnablementsProvider
		{
			get
			{
				if (_astiEnablementsProvider == null)
				{
					_astiEnablementsProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.AstiEnablementsProvider.Create(_accessor);
				}

				return _astiEnablementsProvider;
			}
		}

		public IPositionManager PositionManager
		{
			get
			{
				if (_positionManager == null)
				{
					// Built on the shared account provider, which it keeps until its own Dispose
					// drops the reference.
					_positionManager = QUAREVIA.Market.Service.OrdPosTrkAdapter.PositionManager.Create(_accessor, getAccountProvider());
				}

				return _positionManager;
			}
		}

		public IInstrumentEnablementProvider InstrumentEnablementProvider
		{
			get
			{
				if (_instrumentEnablementProvider == null)
				{
					_instrumentEnablementProvider = new InstrumentEnablementProvider(_accessor);
				}

				return _instrumentEnablementProvider;
			}
		}

		public ISyntheticStrategyProvider SyntheticStrategyProvider
		{
			get
			{
				if (_syntheticStrategyProvider == null)
				{
					_syntheticStrategyProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.SyntheticStrategyProvider.Create(_accessor);
				}

				return _syntheticStrategyProvider;
			}
		}

		public ITcaMetricListProvider TcaMetricListProvider
		{
			get
			{
				if (_tcaMetricListProvider == null)
				{
					_tcaMetricListProvider = new TcaMetricListProvider(_accessor);
				}

				return _tcaMetricListProvider;
			}
		}

		public ITcaMetricValueProvider TcaMetricValueProvider
		{
			get
			{
				if (_tcaMetricValueProvider == null)
				{
					_tcaMetricValueProvider = new TcaMetricValueProvider(_accessor);
				}

				return _tcaMetricValueProvider;
			}
		}

		public ICurrentTradingDayChangeProvider CurrentTradingDayChangeProvider
		{
			get
			{
				if (_currentTradingDayChangeProvider == null)
				{
					_currentTradingDayChangeProvider = new CurrentTradingDayChangeProvider(_accessor);
				}

				return _currentTradingDayChangeProvider;
			}
		}
		#endregion

		#region IRunnableComponent Members

		/// <summary>
		/// Nothing is created here; each provider comes into existence on its first property read.
		/// </summary>
		public void Start() { }

		/// <summary>
		/// Only these three providers are disposed and cleared; the providers built on them are
		/// cleared so they are rebuilt, and every other cached provider keeps its instance after Stop.
		/// </summary>
		public void Stop()
		{
			// Once cleared, the next read of AccountProvider builds a new one, and the dependent
			// providers are rebuilt on their next read with the new instances.
			release(ref _accountProvider);
			// release disposes only a non-null field, so calling Stop before a provider was ever
			// read, or calling it twice, does nothing for that field.
			release(ref _tradingPreferencesProvider);
			release(ref _astiEnablementsProvider);
			// These are plain null assignments, not disposals; the instances are only dropped, so
			// their next read builds them with the new account and enablement providers.
			_positionProvider = null;
			_orderQueryProvider = null;
			_orderNotificationProvider = null;
			_orderManagementProvider = null;
			_positionManager = null;
		}

		#endregion

		/// <summary>
		/// Returns the concrete AccountProvider type, which the internal constructors and Create
		/// methods take; the public property exposes the same object as IAccountProvider.
		/// </summary>
		private AccountProvider getAccountProvider()
		{
			if (_accountProvider == null)
			{
				_accountProvider = QUAREVIA.Market.Service.OrdPosTrkAdapter.AccountProvider.Create(_accessor);
			}

			return _accountProvider;
		}

		/// <summary>
		/// Takes the field by ref so it can null the caller's field after Dispose. The class and
		/// IDisposable constraints let it serve the three fields that Stop disposes.
		/// </summary>
		private static void release<T>(ref T provider)
			where T : class, IDisposable
		{
			if (provider != null)
			{
				provider.Dispose();
				provider = null;
			}
		}
	}
}
