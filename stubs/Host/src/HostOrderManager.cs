// Stand-in for the native host application (not part of this code and not rebuilt): its order manager,
// which serves the ORILib providers through IOptProviderAccessor (accounts, orders and their events,
// order queries, positions, gateway connection, enablements, trading preferences, TCA metrics). Its
// accounts, gateway state, contract roots, TCA metrics and trading preferences come from
// Config/OrderManager.ini; it works the orders placed with it against the host's market data.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using ORILib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's order manager: one object behind every ORILib provider the client asks for. Orders
    /// placed with it are worked against <see cref="HostMarketData"/> (a market order fills at the
    /// opposite quote, a limit order once the quote reaches its price, a stop order once the last
    /// price reaches its stop), and each change reaches the order event and position consumers whose
    /// filters select it.
    /// </summary>
    public sealed partial class HostOrderManager : IOptProviderAccessor, IOMFactory, ORILib.IAccountProvider,
        IAccountStructCollection, ORILib.IQueryProvider, IOrderProvider, ORILib.IGatewayConnectionProvider,
        IASTIEnablementsProvider, IASTIEnablementsData, IInstrumentEnablementsProvider, IContractRootSettingsCollection,
        ITradingPreferencesManager, ITPNotificationProvider, ITCAMetricsListProvider, ITCAMetricInfoCollection,
        ISynthStrategyProvider, ILiquidatePositionsManager, IUENameProvider, IDisposable
    {
        private const string ACCOUNTS_SECTION = "Accounts";
        private const string GATEWAY_SECTION = "Gateway";
        private const string CONTRACT_ROOTS_SECTION = "ContractRoots";
        private const string TCA_METRICS_SECTION = "TcaMetrics";
        private const string TRADING_PREFERENCES_SECTION = "TradingPreferences";
        private const string ORDERS_SECTION = "Orders";

        private readonly IniFile _data;
        private readonly HostMarketData _marketData;
        private readonly ISynchronizeInvoke _invoker;
        private readonly object _sync = new object();
        private readonly List<HostAccount> _accounts = new List<HostAccount>();
        private readonly List<SContractRootSettings> _contractRoots = new List<SContractRootSettings>();
        private readonly List<sTCAMetricInfo> _tcaMetrics = new List<sTCAMetricInfo>();
        private readonly List<object> _consumers = new List<object>();
        private readonly List<HostOrder> _orders = new List<HostOrder>();
        private readonly List<HostFill> _fills = new List<HostFill>();
        private readonly Dictionary<string, HostTradingPreferences> _preferences = new Dictionary<string, HostTradingPreferences>(StringComparer.OrdinalIgnoreCase);
        private int _nextOrderNumber = 1;
        private int _nextUserEventNumber = 1;

        /// <summary>
        /// Reads the order manager's data file; works the orders against <paramref name="marketData"/>
        /// (null: orders stay working) and raises the consumers' callbacks on the thread of
        /// <paramref name="invoker"/> (null: on the calling thread).
        /// </summary>
        public HostOrderManager(string dataFileName, HostMarketData marketData, ISynchronizeInvoke invoker)
        {
            _data = new IniFile(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(dataFileName, "dataFileName"));
            _marketData = marketData;
            _invoker = invoker;

            foreach (KeyValuePair<string, string> entry in _data.GetKeysAndValues(ACCOUNTS_SECTION))
            {
                string[] f = entry.Value.Split(',');
                _accounts.Add(new HostAccount(int.Parse(entry.Key.Trim(), CultureInfo.InvariantCulture),
                    int.Parse(f[0].Trim(), CultureInfo.InvariantCulture), f[1].Trim(), f[2].Trim(), f[3].Trim()));
            }

            foreach (KeyValuePair<string, string> entry in _data.GetKeysAndValues(CONTRACT_ROOTS_SECTION))
            {
                string[] f = entry.Value.Split(',');
                _contractRoots.Add(new SContractRootSettings
                {
                    Instrument = entry.Key.Trim(),
                    PosTrackingType = (EPositionTracking)Enum.Parse(typeof(EPositionTracking), "PT_" + f[0].Trim(), true),
                    InstrumentFlags = uint.Parse(f[1].Trim(), CultureInfo.InvariantCulture),
                    OpenCloseType = int.Parse(f[2].Trim(), CultureInfo.InvariantCulture),
                });
            }

            foreach (KeyValuePair<string, string> entry in _data.GetKeysAndValues(TCA_METRICS_SECTION))
            {
                _tcaMetrics.Add(new sTCAMetricInfo
                {
                    Name = entry.Key.Trim(),
                    Type = (ETCAMetricType)Enum.Parse(typeof(ETCAMetricType), "ETCAMetricType" + entry.Value.Trim(), true),
                });
            }

            State = parseConnectionState(_data.ReadValue(GATEWAY_SECTION, "State", string.Empty));
            StateText = _data.ReadValue(GATEWAY_SECTION, "StateText", string.Empty);

            if (_marketData != null)
            {
                _marketData.QuotesChanged += onQuotesChanged;
            }

            // The orders the user placed before the start (the algo orders among them) are worked as placed now.
            foreach (KeyValuePair<string, string> entry in _data.GetKeysAndValues(ORDERS_SECTION))
            {
                string[] f = entry.Value.Split(',');
                HostAccount account = findAccount(int.Parse(f[0].Trim(), CultureInfo.InvariantCulture));
                string price = f[4].Trim();
                HostOrderObjects.PlaceOrder order = price.Length == 0 ? new HostOrderObjects.PlaceMarketOrder()
                    : new HostOrderObjects.PlaceLimitOrder { limitprice = double.Parse(price, CultureInfo.InvariantCulture) };
                order.Account = account == null ? null : account.ToOmAccount();
                order.side = (eOMOrderSide)Enum.Parse(typeof(eOMOrderSide), "eOM_OS_" + f[2].Trim(), true);
                order.size = decimal.Parse(f[3].Trim(), CultureInfo.InvariantCulture);
                order.poguid = Guid.NewGuid().ToString();
                IOrderRoutingResult result = placeOrder(f[1].Trim(), order, new AlgoIdStruct { AlgoDescription = f[5].Trim() });
                Log.Info("[HostOrderManager] Order '{0}' of the data file: {1} {2}.", entry.Key, result.result, result.explanation);
            }
        }

        /// <summary>The orders placed with the host, oldest first.</summary>
        public IList<IOMOrderStatus> Orders
        {
            get
            {
                lock (_sync)
                {
                    return _orders.Select(o => (IOMOrderStatus)o.Status).ToList();
                }
            }
        }

        /// <summary>The consumers of that kind the client subscribed and has not unsubscribed.</summary>
        public IList<T> Consumers<T>()
        {
            lock (_sync)
            {
                return _consumers.OfType<T>().ToList();
            }
        }

        #region IOptProviderAccessor

        /// <inheritdoc />
        public TProvider GetProvider<TProvider>()
        {
            return (TProvider)(object)this;
        }

        /// <summary>
        /// Hands the consumer its own provider (which keeps the consumer's filter) through its
        /// SetProviderAsync, as the host does once it is up; the TCA metrics list is sent at once.
        /// </summary>
        public void GetProviderAsync<TProvider, TConsumer>(TConsumer consumer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(consumer, "consumer");
            object provider = createSubscription(typeof(TProvider), consumer);
            lock (_sync)
            {
                _consumers.Add(provider);
            }

            typeof(TConsumer).GetMethod("SetProviderAsync").Invoke(consumer, new[] { provider, consumer });

            var metricsConsumer = consumer as ITCAMetricsListConsumer;
            if (metricsConsumer != null)
            {
                metricsConsumer.Update(this);
            }
        }

        /// <inheritdoc />
        public TConsumer Subscribe<TProvider, TConsumer>(TProvider provider, TConsumer consumer)
        {
            lock (_sync)
            {
                _consumers.Add(consumer);
            }

            return consumer;
        }

        /// <inheritdoc />
        public void Unsubscribe<TConsumer>(TConsumer consumer)
        {
            lock (_sync)
            {
                _consumers.RemoveAll(c => ReferenceEquals(c, consumer) || (c is HostSubscription && ReferenceEquals(((HostSubscription)c).Consumer, consumer)));
            }
        }

        #endregion

        #region IOMFactory

        /// <inheritdoc />
        public object Create(ref Guid iid)
        {
            if (iid == typeof(IOMQueryOrdersFilter).GUID) return new HostOrderObjects.QueryOrdersFilter();
            if (iid == typeof(IOMBusinessDateRange).GUID) return new HostOrderObjects.BusinessDateRange();
            if (iid == typeof(IOMC2SQueryOrders).GUID) return new HostOrderObjects.QueryOrders();
            if (iid == typeof(IOMQueryOrdersSort).GUID) return new HostOrderObjects.QueryOrdersSort();
            if (iid == typeof(IOMAcctID).GUID) return new HostOrderObjects.AcctId();
            if (iid == typeof(IOMDuration).GUID) return new HostOrderObjects.Duration();
            if (iid == typeof(IOMOrderStatus).GUID) return new HostOrderObjects.OrderStatus();
            if (iid == typeof(IOMPlaceMarketOrder).GUID) return new HostOrderObjects.PlaceMarketOrder();
            if (iid == typeof(IOMPlaceLimitOrder).GUID) return new HostOrderObjects.PlaceLimitOrder();
            if (iid == typeof(IOMPlaceStopOrder).GUID) return new HostOrderObjects.PlaceStopOrder();
            if (iid == typeof(IOMPlaceStopLimitOrder).GUID) return new HostOrderObjects.PlaceStopLimitOrder();
            if (iid == typeof(IOMC2SModOrder).GUID) return new HostOrderObjects.ModOrder();
            if (iid == typeof(IOMC2SCancelOrder).GUID) return new HostOrderObjects.CancelOrder();
            if (iid == typeof(IOMC2SQuoteRequest).GUID) return new HostOrderObjects.QuoteRequest();
            throw new NotSupportedException(string.Format("[HostOrderManager.Create] No object of interface {0}.", iid));
        }

        /// <inheritdoc />
        public object CreateCollection(ref Guid iid, object size)
        {
            int count = Convert.ToInt32(size, CultureInfo.InvariantCulture);
            if (iid == typeof(IOMAccountList).GUID) return new HostOrderObjects.AccountList(count);
            if (iid == typeof(IOMQueryOrdersSortItemList).GUID) return new HostOrderObjects.QueryOrdersSortItemList(count);
            if (iid == typeof(IPositionQuantityCollection).GUID) return new HostOrderObjects.PositionQuantityCollection(count);
            throw new NotSupportedException(string.Format("[HostOrderManager.CreateCollection] No collection of interface {0}.", iid));
        }

        /// <inheritdoc />
        public IOMAccount CreateIOMAccount()
        {
            return new HostOrderObjects.Account();
        }

        /// <inheritdoc />
        public IOMAcctID CreateIOMAcctID()
        {
            return new HostOrderObjects.AcctId();
        }

        #endregion

        #region IAccountProvider, IAccountStructCollection

        /// <summary>The host's accounts; each has a gateway account.</summary>
        public IAccountStructCollection GetAccountCollection(bool gatewayAccountsOnly)
        {
            return this;
        }

        /// <summary>Connects the account and tells the account consumers.</summary>
        public void ConnectAccount(int gatewayAccountId)
        {
            HostAccount account = findAccount(gatewayAccountId);
            if (account == null)
            {
                Log.Warn("[HostOrderManager.ConnectAccount] No account {0}.", gatewayAccountId);
                return;
            }

            account.ConnectionStatus = eOMAccountConnectionStatus.eOM_ACS_Connected;
            post(() => Consumers<IAccountConsumer>().ToList().ForEach(c => c.OnAccountConnectionStateChanged(gatewayAccountId, account.ConnectionStatus)));
        }

        /// <inheritdoc />
        public uint GetCount()
        {
            return (uint)_accounts.Count;
        }

        /// <inheritdoc />
        public OPAccountStruct GetItem(uint index, ref GWAccountStruct gwAccount)
        {
            HostAccount account = _accounts[(int)index];
            gwAccount = new GWAccountStruct
            {
                AccountID = account.GatewayAccountId, Name = account.Name, FCMAccountID = account.Name,
                fcmid = account.FcmId, fcmname = account.FcmName, ConnectionStatus = account.ConnectionStatus,
            };
            return new OPAccountStruct { AccountID = account.OpAccountId, MasterID = 0 };
        }

        #endregion

        #region IGatewayConnectionProvider

        /// <inheritdoc />
        public EConnectionState State { get; private set; }

        /// <inheritdoc />
        public string StateText { get; private set; }

        /// <summary>Brings every link of the gateway connection up and tells the gateway consumers.</summary>
        public void Logon()
        {
            SetConnectionState(EConnectionState.Read | EConnectionState.Order | EConnectionState.RealtimeData, "Logged on to the stand-in gateway");
        }

        /// <summary>Changes the links that are up and tells the gateway connection consumers.</summary>
        public void SetConnectionState(EConnectionState state, string stateText)
        {
            State = state;
            StateText = stateText ?? string.Empty;
            post(() => Consumers<IGatewayConnectionConsumer>().ToList().ForEach(c => c.UpdateState(State, StateText, "127.0.0.1", 1, 0)));
        }

        #endregion

        #region IASTIEnablementsProvider

        /// <inheritdoc />
        public IASTIEnablementsData GetEnablementsData()
        {
            return this;
        }

        /// <summary>Every trading interface is enabled for the host's own accounts.</summary>
        public bool IsTIEnabled(EOEMTradingInterface tradingInterface, int gatewayAccountId)
        {
            return findAccount(gatewayAccountId) != null;
        }

        #endregion

        #region IInstrumentEnablementsProvider, IContractRootSettingsCollection

        /// <inheritdoc />
        public IContractRootSettingsCollection GetAllContractRootSettings()
        {
            return this;
        }

        /// <summary>The host has received all its enablements and is connected.</summary>
        public void GetEnablementManagerState(out bool currencyConverterReceived, out bool clientEnablementsReceived,
            out bool instrumentsEnablementsReceived, out bool enablementConnectionState, out bool gwExchangeEnablementsReceived)
        {
            currencyConverterReceived = clientEnablementsReceived = instrumentsEnablementsReceived = true;
            enablementConnectionState = gwExchangeEnablementsReceived = true;
        }

        uint IContractRootSettingsCollection.GetCount()
        {
            return (uint)_contractRoots.Count;
        }

        SContractRootSettings IContractRootSettingsCollection.GetItem(uint index)
        {
            return _contractRoots[(int)index];
        }

        #endregion

        #region ITradingPreferencesManager

        /// <inheritdoc />
        public ITradingPreferences GetGlobalTP()
        {
            return getPreferences(TRADING_PREFERENCES_SECTION);
        }

        /// <summary>The preferences of a contract (and account), which fall back to the global ones.</summary>
        public ITradingPreferences GetCAPrefs(int preferencesType, string contract, int gatewayAccountId, bool readOnly)
        {
            return getPreferences(string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", TRADING_PREFERENCES_SECTION, contract, gatewayAccountId));
        }

        /// <summary>Tells the trading preference consumers that preferences changed.</summary>
        internal void OnPreferencesApplied(uint flag)
        {
            post(() => Consumers<ITPNotificationConsumer>().ToList().ForEach(c => c.OnTPChanged(flag)));
        }

        private HostTradingPreferences getPreferences(string section)
        {
            lock (_sync)
            {
                HostTradingPreferences preferences;
                if (!_preferences.TryGetValue(section, out preferences))
                {
                    preferences = new HostTradingPreferences(this, _data, section, TRADING_PREFERENCES_SECTION);
                    _preferences.Add(section, preferences);
                }

                return preferences;
            }
        }

        #endregion

        #region ITCAMetricInfoCollection

        uint ITCAMetricInfoCollection.Count
        {
            get { return (uint)_tcaMetrics.Count; }
        }

        sTCAMetricInfo ITCAMetricInfoCollection.this[uint index]
        {
            get { return _tcaMetrics[(int)index]; }
        }

        #endregion

        #region ISynthStrategyProvider, ILiquidatePositionsManager, IUENameProvider

        /// <inheritdoc />
        public void AddSynthStrategy(string symbol)
        {
            Log.Info("[HostOrderManager.AddSynthStrategy] '{0}': the stand-in has no synthetic strategies; ignored.", symbol);
        }

        /// <summary>
        /// Places the market order that closes (or, with <paramref name="liquidate"/> false,
        /// reverses) the net position of the symbol in the account.
        /// </summary>
        public void LiquidateReverseSymbolAccountPositions(int opAccountId, string symbol, eOMSpeculationType speculationType,
            PlaceOrderInterfaceType interfaceType, bool liquidate)
        {
            HostAccount account = _accounts.FirstOrDefault(a => a.OpAccountId == opAccountId);
            if (account == null)
            {
                Log.Warn("[HostOrderManager.LiquidateReverseSymbolAccountPositions] No account {0}.", opAccountId);
                return;
            }

            decimal net = netPosition(account.GatewayAccountId, symbol).Quantity;
            if (net == 0)
            {
                return;
            }

            var order = new HostOrderObjects.PlaceMarketOrder
            {
                Account = account.ToOmAccount(), Symbol = symbol, poguid = Guid.NewGuid().ToString(),
                side = net > 0 ? eOMOrderSide.eOM_OS_Sell : eOMOrderSide.eOM_OS_Buy,
                size = Math.Abs(net) * (liquidate ? 1 : 2), speculationtype = speculationType,
            };
            IOrderRoutingResult result;
            PlaceOrder(symbol, true, order, default(AlgoIdStruct), State, EUILevel.eullOperator, interfaceType, null, null, 0, false, out result);
        }

        /// <inheritdoc />
        public string GetNextPlaceOrderUEName(PlaceOrderInterfaceType interfaceType, PlaceOrderInterfaceSubtype interfaceSubtype,
            SmartOrderType smartOrderType, string algoId, string algoDescription)
        {
            return nextUserEventName("Place", interfaceType.ToString());
        }

        /// <inheritdoc />
        public string GetNextCancelOrderUEName(CancelOrderInterfaceType interfaceType)
        {
            return nextUserEventName("Cancel", interfaceType.ToString());
        }

        /// <inheritdoc />
        public string GetNextModifyOrderUEName(ModifyOrderInterfaceType interfaceType)
        {
            return nextUserEventName("Modify", interfaceType.ToString());
        }

        private string nextUserEventName(string action, string interfaceType)
        {
            lock (_sync)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1} #{2}", action, interfaceType, _nextUserEventNumber++);
            }
        }

        #endregion

        /// <summary>
        /// Stops working the orders.
        /// </summary>
        public void Dispose()
        {
            if (_marketData != null)
            {
                _marketData.QuotesChanged -= onQuotesChanged;
            }
        }

        /// <summary>Runs the action on the host's application thread (or at once without one).</summary>
        private void post(Action action)
        {
            Action guarded = () =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[HostOrderManager.post] A consumer's callback failed.");
                }
            };

            if (_invoker != null)
            {
                _invoker.BeginInvoke(guarded, null);
            }
            else
            {
                guarded();
            }
        }

        /// <summary>Whether the gateway account is one of the host's.</summary>
        internal bool IsAccount(int gatewayAccountId)
        {
            return findAccount(gatewayAccountId) != null;
        }

        private HostAccount findAccount(int gatewayAccountId)
        {
            return _accounts.FirstOrDefault(a => a.GatewayAccountId == gatewayAccountId);
        }

        private object createSubscription(Type providerType, object consumer)
        {
            if (providerType == typeof(ORILib.IPositionProvider)) return new PositionSubscription(this, (IPositionConsumer)consumer);
            if (providerType == typeof(IOrderEventProvider)) return new OrderEventSubscription(this, (IOrderEventConsumer)consumer);
            if (providerType == typeof(IPlaceInQueueProvider)) return new PlaceInQueueSubscription(this, (IPlaceInQueueConsumer)consumer);
            if (providerType == typeof(ITCAMetricValueProvider)) return new TcaMetricValueSubscription(this, (ITCAMetricValueConsumer)consumer);
            if (providerType == typeof(ICurrentDayChangeProvider)) return new CurrentDayChangeSubscription(consumer);
            if (providerType == typeof(ITCAMetricsListProvider)) return new TcaMetricsListSubscription(consumer);
            throw new NotSupportedException(string.Format("[HostOrderManager.GetProviderAsync] No provider {0}.", providerType));
        }

        private static EConnectionState parseConnectionState(string text)
        {
            EConnectionState state = EConnectionState.ecsAdded;
            foreach (string link in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                state |= (EConnectionState)Enum.Parse(typeof(EConnectionState), link.Trim(), true);
            }

            return state;
        }

        /// <summary>One account of the host's data file.</summary>
        private sealed class HostAccount
        {
            public HostAccount(int opAccountId, int gatewayAccountId, string name, string fcmId, string fcmName)
            {
                OpAccountId = opAccountId;
                GatewayAccountId = gatewayAccountId;
                Name = name;
                FcmId = fcmId;
                FcmName = fcmName;
                ConnectionStatus = eOMAccountConnectionStatus.eOM_ACS_Connected;
            }

            public int OpAccountId { get; private set; }
            public int GatewayAccountId { get; private set; }
            public string Name { get; private set; }
            public string FcmId { get; private set; }
            public string FcmName { get; private set; }
            public eOMAccountConnectionStatus ConnectionStatus { get; set; }

            public IOMAccount ToOmAccount()
            {
                return new HostOrderObjects.Account
                {
                    AcctID = new HostOrderObjects.AcctId { gwacctid = GatewayAccountId },
                    Name = Name, fcmacctid = Name, fcmid = FcmId, fcmname = FcmName,
                };
            }
        }

        /// <summary>A consumer's own provider, which keeps what the consumer asked for.</summary>
        private abstract class HostSubscription
        {
            protected HostSubscription(object consumer)
            {
                Consumer = consumer;
            }

            public object Consumer { get; private set; }
        }

        private sealed class CurrentDayChangeSubscription : HostSubscription, ICurrentDayChangeProvider
        {
            public CurrentDayChangeSubscription(object consumer)
                : base(consumer)
            {
            }

            /// <summary>The stand-in's session stays on one trading day: no change is reported.</summary>
            public void SetFilter(int[] gatewayAccountIds, int vintage)
            {
            }
        }

        private sealed class TcaMetricsListSubscription : HostSubscription, ITCAMetricsListProvider
        {
            public TcaMetricsListSubscription(object consumer)
                : base(consumer)
            {
            }
        }
    }
}
