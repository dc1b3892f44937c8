/*
 * Keeps a local view of the orders reported by an order and position tracking manager: each
 * tracked order gets a locally generated OrderId, its latest state is stored, and every add,
 * update and removal is passed on to three value output managers (general, TCA and TCA metric).
 * Columns, called order entities, are registered by type; each column instance gets its own
 * OrderEntityId, while the matching output manager hears of a type only when its first instance is
 * added and when its last is removed. Start must be called to subscribe to order and column
 * changes, and Dispose removes those subscriptions and clears the maps. Serialization writes a
 * version byte, then the entity map, the order manager and the three output managers; version 0
 * archives hold only the first two, so entity types are re-registered after reading them. After
 * either version is read, every order already in the state map is added to all three output
 * managers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Model.OrderValueOutputs;
using OrderFilterData = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderFilterData;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
	internal sealed class OrderSupervisor
		: IOrderSupervisor
		, IArchiveSerializable
		, IDisposable
	{
		#region Private fields
		/// <summary>
		/// Written first by Serialize; Deserialize accepts this value and 0 and throws on any
		/// other.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 1;

		private readonly IOrderGraphics _orderGraphics;
		private readonly ITradingAccountManager _tradingAccountManager;
		private readonly IOrderEntityMetadataProvider _orderEntityMetadataProvider;
		private readonly OrderManager _orderManager;
		private readonly OrderValueOutputManager _orderValueOutputManager;
		private readonly TcaOrderValueOutputManager _tcaOutputManager;
		private readonly TcaMetricOrderValueOutputManager _tcaMetricOutputManager;
		private readonly ICdpAdapter _cdpAdapter;
		/// <summary>
		/// Maps the tracker's UniqueOrderId to the local OrderId; onOrderCollectionChanged adds and
		/// removes entries here and in _orderIdToOrderStateMap together, so both maps hold the same
		/// orders.
		/// </summary>
		private readonly IDictionary<UniqueOrderId, OrderId> _ordPosTrkOrderIdToOrderIdMap;
		/// <summary>
		/// Latest state per local id; the parent and child tree is built from its GatewayOrderId
		/// and ParentGatewayOrderId values.
		/// </summary>
		private readonly IDictionary<OrderId, IOrderState> _orderIdToOrderStateMap;
		/// <summary>
		/// Not readonly because deserializeVersion0 replaces it with a new dictionary. Several
		/// entity ids may map to the same type id, one for each column instance.
		/// </summary>
		private IDictionary<OrderEntityId, ColumnTypeId> _orderEntityIdToOrderEntityTypeIdMap;
		/// <summary>
		/// Sorted and distinct; updateUniqueOrderSymbols replaces it with a new list instead of
		/// changing it, so a list returned earlier by GetOrderSymbols keeps its old content.
		/// </summary>
		private List<string> _uniqueSymbols;
		#endregion Private fields

		#region Constructors
		/// <summary>
		/// Builds the order manager and the three output managers from the given services; the
		/// general and metric managers share the CDP adapter's ScaleProvider, and the metric
		/// manager reads values from the tracker adapter's TcaMetricValueProvider. No events are
		/// subscribed here; that happens in Start.
		/// </summary>
		public OrderSupervisor(
			  IOrdPosTrkAdapter ordPosTrkAdapter
			, IOrdPosTrkUtility ordPosTrkUtility
			, IOrderGraphics orderGraphics
			, ITradingAccountManager tradingAccountManager
			, IStudyFactory studyFactory
			, IOrderEntityMetadataProvider orderEntityMetadataProvider
			, ICdpAdapter cdpAdapter
			, IIniFile iniFile
			, IExpressionResolutionManager expressionResolutionManager
			, string defaultSymbol)
		{
			this._orderGraphics = orderGraphics;
			this._tradingAccountManager = tradingAccountManager;
			this._orderEntityMetadataProvider = orderEntityMetadataProvider;
			this._orderManager = new OrderManager(ordPosTrkAdapter, ordPosTrkUtility, tradingAccountManager, expressionResolutionManager);
			this._cdpAdapter = cdpAdapter;
			this._orderValueOutputManager = new OrderValueOutputManager(this._orderGraphics, this._tradingAccountManager, this._cdpAdapter.ScaleProvider, this._orderEntityMetadataProvider);
			this._tcaOutputManager = new TcaOrderValueOutputManager(this._orderEntityMetadataProvider, studyFactory, defaultSymbol);
			this._tcaMetricOutputManager = new TcaMetricOrderValueOutputManager(this._orderEntityMetadataProvider, ordPosTrkAdapter.TcaMetricValueProvider, this._cdpAdapter.ScaleProvider, iniFile);

			this._ordPosTrkOrderIdToOrderIdMap = new Dictionary<UniqueOrderId, OrderId>();
			this._orderIdToOrderStateMap = new Dictionary<OrderId, IOrderState>();
			this._orderEntityIdToOrderEntityTypeIdMap = new Dictionary<OrderEntityId, ColumnTypeId>();
			this._uniqueSymbols = new List<string>();
		}
		#endregion Constructors

		#region Public contract
		public event EventHandler<EventArgs> OrderCollectionChanged;
		public event EventHandler<EventArgs> OrderSymbolsChanged;
		/// <summary>
		/// Subscriptions are forwarded to the order manager rather than stored in this class.
		/// </summary>
		public event EventHandler<EventArgs> CanRequestOrderCollectionChanged
		{
			add => this._orderManager.CanRequestOrderCollectionChanged += value;
			remove => this._orderManager.CanRequestOrderCollectionChanged -= value;
		}
		public event EventHandler<EventArgs> AccountCollectionChanged
		{
			add => this._orderManager.AccountCollectionChanged += value;
			remove => this._orderManager.AccountCollectionChanged -= value;
		}

		public bool CanRequestOrderCollection => this._orderManager.CanRequestOrderCollection;

		/// <summary>
		/// The handler is attached before the order manager starts, so a collection change it
		/// raises while starting already reaches onOrderCollectionChanged.
		/// </summary>
		public void Start()
		{
			this._orderManager.OrderCollectionChanged += this.onOrderCollectionChanged;
			this._orderManager.Start();

			this._orderEntityMetadataProvider.ColumnsChanged += this.onOrderEntityMetadataProviderColumnsChanged;
		}

		public void SetOrderFilterData(OrderFilterData orderFilterData)
		{
			// A non-empty filter symbol is added to the symbol list before any order with it
			// arrives, so it shows up in GetOrderSymbols; null filter data is still passed on to
			// the order manager.
			if (orderFilterData != null && !string.IsNullOrEmpty(orderFilterData.Symbol) && !this._uniqueSymbols.Contains(orderFilterData.Symbol))
				this.updateUniqueOrderSymbols(new string[] { orderFilterData.Symbol });

			this._orderManager.SetOrderFilterData(orderFilterData);
		}

		public void SetOrderSortingData(OrderSortingData orderSortingData)
			=> this._orderManager.SetOrderSortingData(orderSortingData);

		public void RequestOrderCollection(int ordersCount)
			=> this._orderManager.RequestOrderCollection(ordersCount);

		public void RequestChildOrdersCollection(OrderId parentOrderId)
		{
			// The indexer throws for an unknown parent id. An order without a gateway id has
			// nothing to match children against, so no request is made.
			string gateawoyOrderId = this._orderIdToOrderStateMap[parentOrderId].GatewayOrderId;

			if (!string.IsNullOrEmpty(gateawoyOrderId))
				this._orderManager.RequestChildOrdersCollection(gateawoyOrderId);
		}

		public void ReleaseChildOrdersCollection(OrderId parentOrderId)
		{
			string gateawoyOrderId = this._orderIdToOrderStateMap[parentOrderId].GatewayOrderId;

			if (!string.IsNullOrEmpty(gateawoyOrderId))
				this._orderManager.ReleaseChildOrdersCollection(gateawoyOrderId);
		}

		/// <summary>
		/// Top-level orders are those with no ParentGatewayOrderId, whether or not IsParent is set.
		/// The query is lazy and reads the live map when enumerated.
		/// </summary>
		public IEnumerable<OrderId> GetParentOrderIds() => this._orderIdToOrderStateMap
			.Where(pair => string.IsNullOrEmpty(pair.Value.ParentGatewayOrderId))
			.Select(pair => pair.Key);

		public IEnumerable<OrderId> GetChildOrderIds(OrderId parentOrderId)
		{
			// An unknown parent or one without a gateway id gives an empty list instead of
			// throwing. Otherwise children are matched by gateway id: a parent with GatewayOrderId
			// "G1" gets every order whose ParentGatewayOrderId is "G1".
			if (!this._orderIdToOrderStateMap.TryGetValue(parentOrderId, out IOrderState parentOrderState) || string.IsNullOrEmpty(parentOrderState.GatewayOrderId))
				return new List<OrderId>();

			return this._orderIdToOrderStateMap
				.Where(pair => pair.Value.ParentGatewayOrderId == parentOrderState.GatewayOrderId)
				.Select(pair => pair.Key);
		}

		/// <summary>
		/// Reads the flag from the tracker state; an unknown id throws.
		/// </summary>
		public bool CanHaveChildOrders(OrderId parentOrderId)
			=> this._orderIdToOrderStateMap[parentOrderId].IsParent;

		public IEnumerable<OrderEntityId> GetOrderEntityIds() => this._orderEntityIdToOrderEntityTypeIdMap.Keys;

		public void AddOrderEntity(ColumnTypeId orderEntityTypeId)
		{
			// Only order columns are accepted; any other column type fails Verify with this
			// message.
			ExceptionUtility.Verify(orderEntityTypeId.ColumnType == ColumnType.OrderColumn,
				"Unexpected column added. orderEntityTypeId: {0}.", orderEntityTypeId.ColumnType);

			// The output manager is told about a type only the first time; a second column of the
			// same type just gets another entity id and shares the first one's outputs. Adding
			// type A twice calls AddOrderEntity on the manager once and leaves two keys mapped to
			// A.
			if (!this._orderEntityIdToOrderEntityTypeIdMap.Values.Contains(orderEntityTypeId))
				this.getOrderValueOutputManager(orderEntityTypeId).AddOrderEntity(orderEntityTypeId);

			OrderEntityId orderEntityId = OrderEntityId.GenerateNew();
			this._orderEntityIdToOrderEntityTypeIdMap.Add(orderEntityId, orderEntityTypeId);
		}

		public void RemoveOrderEntity(OrderEntityId orderEntityId)
		{
			// An unknown id fails Verify before anything is changed.
			ExceptionUtility.Verify(this._orderEntityIdToOrderEntityTypeIdMap.TryGetValue(orderEntityId, out ColumnTypeId orderEntityTypeId),
				"Requested entity id {0} not found.", orderEntityId);

			this._orderEntityIdToOrderEntityTypeIdMap.Remove(orderEntityId);

			// The manager drops a type only when its last entity id is gone; with two columns of
			// type A, removing one leaves the manager untouched.
			if (!this._orderEntityIdToOrderEntityTypeIdMap.Values.Contains(orderEntityTypeId))
				this.getOrderValueOutputManager(orderEntityTypeId).RemoveOrderEntity(orderEntityTypeId);
		}

		public ColumnTypeId GetOrderEntityTypeId(OrderEntityId orderEntityId) => this._orderEntityIdToOrderEntityTypeIdMap[orderEntityId];

		public OrderEntityTypeSpecification GetOrderEntityTypeSpecification(OrderEntityId orderEntityId)
		{
			ColumnTypeId orderEntityTypeId = this._orderEntityIdToOrderEntityTypeIdMap[orderEntityId];
			return this.getOrderValueOutputManager(orderEntityTypeId).GetOrderEntityTypeSpecification(orderEntityTypeId);
		}

		/// <summary>
		/// Outputs are looked up by type, so columns of the same type get the same output object.
		/// The cast gives null when that output is not an IOrderValueOutput of the requested T.
		/// </summary>
		public IOrderValueOutput<T> GetOrderValueOutput<T>(OrderId orderId, OrderEntityId orderEntityId)
		{
			ColumnTypeId orderEntityTypeId = this._orderEntityIdToOrderEntityTypeIdMap[orderEntityId];
			return this.getOrderValueOutputManager(orderEntityTypeId).GetOrderValueOutput(orderId, orderEntityTypeId) as IOrderValueOutput<T>;
		}

		public IOrderState GetOrderState(OrderId orderId) => this._orderIdToOrderStateMap[orderId];

		public IEnumerable<string> GetOrderSymbols() => this._uniqueSymbols;

		/// <summary>
		/// True while the order manager has data requests running or the TCA manager has operations
		/// in progress.
		/// </summary>
		public bool HasDataRequestsInProgress => this._orderManager.HasDataRequestsInProgress || this._tcaOutputManager.TcaManager.HasOperationsInProgress;

		public bool IsTcaOrderEntityType(OrderEntityId orderEntityId)
		{
			OrderEntityType orderEntityType = this._orderEntityIdToOrderEntityTypeIdMap[orderEntityId].GetColumnKey<OrderEntityType>();
			// A type counts as TCA when either the TCA manager or the metric manager claims it.
			return this._tcaOutputManager.TcaManager.IsTcaOrderEntityType(orderEntityType)  || this._tcaMetricOutputManager.IsTcaMetricOrderEntityType(orderEntityType);
		}
		public Guid GetTcaStudyTypeId(OrderEntityId orderEntityId)
		{
			OrderEntityType orderEntityType = this._orderEntityIdToOrderEntityTypeIdMap[orderEntityId].GetColumnKey<OrderEntityType>();
			// Any type the TCA manager does not claim gets TcaMetricStudyTypeId, including a type
			// that neither manager claims.
			return !this._tcaOutputManager.TcaManager.IsTcaOrderEntityType(orderEntityType) ? StudyTypeId.TcaMetricStudyTypeId : this._tcaOutputManager.TcaManager.GetTcaStudyTypeId(orderEntityType);
		}

		public OrderFilterData GetOrderFilterData() => this._orderManager.GetOrderFilterData();

		public OrderSortingData GetOrderSortingData() => this._orderManager.GetOrderSortingData();
		#endregion Public contract

		#region Private methods
		/// <summary>
		/// Metric types are checked first, so a type both checks accept goes to the metric manager;
		/// a type neither accepts goes to the general manager.
		/// </summary>
		private OrderValueOutputManagerBase getOrderValueOutputManager(ColumnTypeId orderEntityTypeId)
		{
			OrderEntityType orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
			if (this._tcaMetricOutputManager.IsTcaMetricOrderEntityType(orderEntityType))
				return this._tcaMetricOutputManager;

			return this._tcaOutputManager.TcaManager.IsTcaOrderEntityType(orderEntityType)
				? this._tcaOutputManager
				: this._orderValueOutputManager as OrderValueOutputManagerBase;
		}

		private void onOrderCollectionChanged(object sender, EventArgs eventArgs)
		{
			try
			{
				// Every known tracker id starts out marked as removed; each id found in the new
				// collection is taken off the list, so what remains are orders that are gone.
				IEnumerable<IOrderState> orderStates = this._orderManager.GetOrderCollection();
				var removedUniqueOrderIds = new List<UniqueOrderId>(this._ordPosTrkOrderIdToOrderIdMap.Keys);
				bool hasChanges = false;
				foreach (IOrderState orderState in orderStates)
				{
					if (this._ordPosTrkOrderIdToOrderIdMap.TryGetValue(orderState.Id, out OrderId orderId))
					{
						// A known order: all three managers get the new state before the stored
						// state is compared and replaced.
						this._orderValueOutputManager.UpdateOrder(orderId, orderState);
						this._tcaOutputManager.UpdateOrder(orderId, orderState);
						this._tcaMetricOutputManager.UpdateOrder(orderId, orderState);
						// The stored state is always replaced; only a change of the parent flag or
						// of the gateway ids raises OrderCollectionChanged, because the tree of
						// parents and children depends on them; other field changes reach the value
						// outputs through UpdateOrder without a collection event.
						IOrderState prevOrderState = this._orderIdToOrderStateMap[orderId];
						if (orderState.IsParent != prevOrderState.IsParent
							|| orderState.GatewayOrderId != prevOrderState.GatewayOrderId
							|| orderState.ParentGatewayOrderId != prevOrderState.ParentGatewayOrderId)
						{
							hasChanges = true;
						}
						this._orderIdToOrderStateMap[orderId] = orderState;
						removedUniqueOrderIds.Remove(orderState.Id);
					}
					else
					{
						// An unknown tracker id gets a fresh local id, is put into both maps and
						// then added to each output manager.
						orderId = OrderId.GenerateNew();
						this._ordPosTrkOrderIdToOrderIdMap.Add(orderState.Id, orderId);
						this._orderIdToOrderStateMap.Add(orderId, orderState);
						this._orderValueOutputManager.AddOrder(orderId, orderState);
						this._tcaOutputManager.AddOrder(orderId, orderState);
						this._tcaMetricOutputManager.AddOrder(orderId, orderState);
						hasChanges = true;
					}
				}
				foreach (UniqueOrderId uniqueOrderId in removedUniqueOrderIds)
				{
					// A vanished order is taken out of both maps and out of each output manager.
					OrderId orderId = this._ordPosTrkOrderIdToOrderIdMap[uniqueOrderId];
					this._ordPosTrkOrderIdToOrderIdMap.Remove(uniqueOrderId);
					this._orderIdToOrderStateMap.Remove(orderId);
					this._orderValueOutputManager.RemoveOrder(orderId);
					this._tcaOutputManager.RemoveOrder(orderId);
					this._tcaMetricOutputManager.RemoveOrder(orderId);
					hasChanges = true;
				}

				// The event is raised once per pass, after the maps and managers are all updated,
				// rather than once per order.
				if (hasChanges)
					EventsHelper.InvokeEventHandler(this.OrderCollectionChanged, this, EventArgs.Empty);

				// Symbols of every order in this pass are merged in; symbols of removed orders
				// stay, because the list is only ever extended.
				IEnumerable<string> orderSymbols = orderStates.Select(orderState => orderState.Symbol);
				this.updateUniqueOrderSymbols(orderSymbols);
			}
			catch (Exception exception)
			{
				// Exceptions are logged and not rethrown to the order manager raising the event;
				// maps may then be left partly updated.
				Log.Error(exception, "[OrderSupervisor.onOrderCollectionChanged] Error occurred.");
			}
		}

		/// <summary>
		/// Column changes only make the metric manager refresh its output subscriptions.
		/// </summary>
		private void onOrderEntityMetadataProviderColumnsChanged(object sender, EventArgs e) => this._tcaMetricOutputManager.UpdateOrderValueOutputsSusbscription();

		private void updateUniqueOrderSymbols(IEnumerable<string> orderSymbols)
		{
			List<string> prevUniqueSymbols = this._uniqueSymbols;
			// Merge, remove duplicates, then sort: a previous [B] merged with [A, B] gives [A, B],
			// which differs, so OrderSymbolsChanged is raised; merging [B] again leaves [A, B] and
			// raises nothing.
			this._uniqueSymbols = prevUniqueSymbols.Concat(orderSymbols).Distinct().OrderBy(symbol => symbol).ToList();
			if (!this._uniqueSymbols.SequenceEqual(prevUniqueSymbols))
				EventsHelper.InvokeEventHandler(this.OrderSymbolsChanged, this, EventArgs.Empty);
		}
		/// <summary>
		/// Distinct, so each type is registered with its manager once even when several columns
		/// share it.
		/// </summary>
		private IEnumerable<ColumnTypeId> getOrderEntityTypeIds() => this._orderEntityIdToOrderEntityTypeIdMap.Values.Distinct();
		#endregion Private methods

		#region IArchiveSerializable
		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[OrderSupervisor.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
			ExceptionUtility.EnsureArgumentNotNull(archive, nameof(archive));
			// The version byte comes first so Deserialize can choose the matching reader.
			archive.WriteByte(SERIALIZATION_VERSION);

			this.serializeRecentVersion(archive);
			Log.Debug("[OrderSupervisor.Serialize] Finish.");
		}

		public void Deserialize(IBitReader archive)
		{
			ExceptionUtility.EnsureArgumentNotNull(archive, nameof(archive));
			byte version = archive.ReadByte();
			Log.Debug("[OrderSupervisor.Deserialize] Start. Version: {0}.", version);
			switch (version)
			{
				// Version 0 archives carry no output manager state, so the entity types read from
				// the map are registered with their managers afterwards.
				case 0:
					this.deserializeVersion0(archive);
					this.adjustStateAfterDeserializeVersion0();
					break;
				case SERIALIZATION_VERSION:
					// Version 1 starts with the version 0 layout and then reads the three output
					// managers.
					this.deserializeVersion1(archive);
					break;
				default:
					throw ExceptionUtility.Create("Not supported serialization version {0}.", version);
			}
			// Deserialize itself reads no order states; it adds to the output managers every order
			// the state map holds at this point.
			foreach (KeyValuePair<OrderId, IOrderState> keyValuePair in this._orderIdToOrderStateMap)
			{
				this._orderValueOutputManager.AddOrder(keyValuePair.Key, keyValuePair.Value);
				this._tcaOutputManager.AddOrder(keyValuePair.Key, keyValuePair.Value);
				this._tcaMetricOutputManager.AddOrder(keyValuePair.Key, keyValuePair.Value);
			}
			Log.Debug("[OrderSupervisor.Deserialize] Finish.");
		}
		private void serializeRecentVersion(IBitWriter archive)
		{
			// The entity map goes into its own buffer as a count followed by each entity id and
			// type id pair, and is written as a counted byte array.
			IBitWriter orderEntityIdToOrderEntityTypeIdMapArchive = new BitWriter();
			ArchiveUtils.WriteInt32(orderEntityIdToOrderEntityTypeIdMapArchive, this._orderEntityIdToOrderEntityTypeIdMap.Count);

			foreach (KeyValuePair<OrderEntityId, ColumnTypeId> keyValuePair in this._orderEntityIdToOrderEntityTypeIdMap)
			{
				keyValuePair.Key.Serialize(orderEntityIdToOrderEntityTypeIdMapArchive);
				keyValuePair.Value.Serialize(orderEntityIdToOrderEntityTypeIdMapArchive);
			}

			archive.WriteCountedByteArray(orderEntityIdToOrderEntityTypeIdMapArchive.Bytes);
			// The write order after the map (order manager, general, TCA, metric) must match the
			// read order in deserializeVersion1.
			SerializationUtils.Serialize(archive, this._orderManager);

			SerializationUtils.Serialize(archive, this._orderValueOutputManager);
			SerializationUtils.Serialize(archive, this._tcaOutputManager);

			SerializationUtils.Serialize(archive, this._tcaMetricOutputManager);
		}
		private void deserializeVersion0(IBitReader archive)
		{
			IBitReader orderEntityIdToOrderEntityTypeIdMapArchive = new BitReader(archive.ReadCountedByteArray());
			int entityCount = ArchiveUtils.ReadInt32(orderEntityIdToOrderEntityTypeIdMapArchive);

			// Replaces the whole map, so entity entries that existed before reading are dropped.
			this._orderEntityIdToOrderEntityTypeIdMap = new Dictionary<OrderEntityId, ColumnTypeId>(entityCount);
			for (int i = 0; i < entityCount; i++)
			{
				// Each entry is read as an entity id followed by its type id, the order
				// serializeRecentVersion writes them in.
				var orderEntityId = new OrderEntityId(orderEntityIdToOrderEntityTypeIdMapArchive);
				var orderEntityTypeId = new ColumnTypeId(orderEntityIdToOrderEntityTypeIdMapArchive);
				this._orderEntityIdToOrderEntityTypeIdMap.Add(orderEntityId, orderEntityTypeId);
			}

			SerializationUtils.Deserialize(archive, this._orderManager);
		}
		private void adjustStateAfterDeserializeVersion0()
		{
			foreach (ColumnTypeId orderEntityTypeId in this.getOrderEntityTypeIds())
				this.getOrderValueOutputManager(orderEntityTypeId).AddOrderEntity(orderEntityTypeId);
		}
		private void deserializeVersion1(IBitReader archive)
		{
			this.deserializeVersion0(archive);
			SerializationUtils.Deserialize(archive, this._orderValueOutputManager);
			SerializationUtils.Deserialize(archive, this._tcaOutputManager);

			SerializationUtils.Deserialize(archive, this._tcaMetricOutputManager);
		}
		#endregion IArchiveSerializable

		#region IDisposable implementation
		public void Dispose()
		{
			// Handlers are removed first, so no order or column event arrives while the maps are
			// being cleared and the managers disposed.
			this._orderManager.OrderCollectionChanged -= this.onOrderCollectionChanged;
			this._orderManager.Release();
			this._orderEntityMetadataProvider.ColumnsChanged -= this.onOrderEntityMetadataProviderColumnsChanged;
			this._ordPosTrkOrderIdToOrderIdMap.Clear();
			this._orderIdToOrderStateMap.Clear();
			this._orderEntityIdToOrderEntityTypeIdMap.Clear();

			this._orderValueOutputManager.Dispose();
			this._tcaOutputManager.Dispose();

			this._tcaMetricOutputManager.Dispose();
		}
		#endregion IDisposable implementation
	}
}
