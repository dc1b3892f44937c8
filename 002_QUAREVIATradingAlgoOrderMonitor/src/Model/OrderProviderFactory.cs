/*
 * Lets order lists be filtered and shown with dialect symbols, while the order tracking adapter
 * works with QUAREVIA symbols. Every provider made by Create shares one SymbolMapper. Each
 * provider first has its filter symbol turned into a QUAREVIA symbol, either at once or through a
 * later callback. Only then does it build the real OrderCollectionProvider, replay any pending
 * order request and forward that provider's change events. When orders are read, each QUAREVIA
 * symbol is looked up in the mapper's cache, and the order is wrapped with its dialect symbol or
 * skipped until a mapping exists; SymbolMapped tells listeners when a new read may return more.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
using System;
using System.Linq;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponents.OrderProvider;

using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using OrderFilterData = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFilterData;
using OrderStatus = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderStatus;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using ExpressionType = QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType;

/// <summary>
/// Produces order collection providers and order post-processors.
/// </summary>
internal sealed class OrderProviderFactory : IDisposable
	{
	private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
	private readonly IOrdPosTrkUtility _ordPosTrkUtility;
	/// <summary>
	/// Shared by every provider from Create. Dispose releases its requests and detaches it from the
	/// resolution manager, so those providers then get no further mappings.
	/// </summary>
	private SymbolMapper _symbolMapper;
	
	/// <summary>
	/// Initializes new instance.
	/// </summary>
	/// <param name="ordPosTrkAdapter"></param>
	/// <param name="ordPosTrkUtility"></param>
	/// <param name="expressionResolutionManager"></param>
	public OrderProviderFactory(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility, IExpressionResolutionManager expressionResolutionManager)
		{
		_ordPosTrkAdapter = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkAdapter);
		_ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility);
		_symbolMapper = new SymbolMapper(expressionResolutionManager);
		}

	/// <summary>
	/// Frees resources.
	/// </summary>
	public void Dispose()
		{
		_symbolMapper.Dispose();
		}

	/// <summary>
	/// Occurs when symbol, expression is resolved, mapped.
	/// </summary>
	public event EventHandler<EventArgs> SymbolMapped
		{
		// Subscriptions go straight to the shared mapper, so listeners learn when any mapping
		// arrives and can read GetOrders again.
		add
			{
			_symbolMapper.SymbolMapped += value;
			}
		remove
			{
			_symbolMapper.SymbolMapped -= value;
			}
		}

	/// <summary>
	/// Creates order collection provider for given filter and sorting.
	/// </summary>
	/// <param name="filter"></param>
	/// <param name="sorting"></param>
	/// <returns></returns>
	public IOrderCollectionProvider Create(OrderFilterData filter, OrderSortingData sorting)
		{
		return new OrderCollectionProviderWrapper(_ordPosTrkAdapter, _ordPosTrkUtility, _symbolMapper, filter, sorting);
		}
		
	/// <summary>
	/// Two-way symbol cache. QUAREVIA to dialect results are kept in a map; dialect to QUAREVIA
	/// requests are one-shot and end in a callback.
	/// </summary>
	private class SymbolMapper : IDisposable
		{
		private readonly IExpressionResolutionManager _expressionResolutionManager;
		/// <summary>
		/// An entry appears on the first ToDialect call for a symbol, which stops the same symbol
		/// from being requested twice. Its value stays empty while resolution is pending or after
		/// the resolver removed the expression.
		/// </summary>
		private readonly IDictionary<string, string> _quareviaToDialectSymbolMap = new Dictionary<string, string>();
		/// <summary>
		/// These requests stay open after resolving, because later resolutions keep updating the
		/// map; they are dropped only when the resolver removes the expression.
		/// </summary>
		private readonly HashSet<uint> _dialectRequests = new HashSet<uint>();
		/// <summary>
		/// One-shot callbacks keyed by request ID; an entry leaves on resolution or on
		/// ReleaseRequest.
		/// </summary>
		private readonly IDictionary<uint, Action<string>> _quareviaSymbolHandlers = new Dictionary<uint, Action<string>>();
	
		public SymbolMapper(IExpressionResolutionManager expressionResolutionManager)
			{
			_expressionResolutionManager = QUAREVIAUtils.EnsureArgumentNotNull(expressionResolutionManager);
			_expressionResolutionManager.ExpressionResolved += onExpressionResolved;
			_expressionResolutionManager.ExpressionRemoved += onExpressionRemoved;
			}

		public void Dispose()
			{
			foreach(uint requestId in _dialectRequests.Concat(_quareviaSymbolHandlers.Keys))
				_expressionResolutionManager.ReleaseRequest(requestId);
			_quareviaSymbolHandlers.Clear();
			
			_expressionResolutionManager.ExpressionResolved -= onExpressionResolved;
			_expressionResolutionManager.ExpressionRemoved -= onExpressionRemoved;
			}

		public event EventHandler<EventArgs> SymbolMapped;

		/// <summary>
		/// Maps QUAREVIA symbol to dialect symbol.
		/// </summary>
		/// <param name="quareviaSymbol"></param>
		/// <param name="dialectSymbol"></param>
		/// <returns>True if dialect symbol is mapped, false otherwise.</returns>
		public bool ToDialect(string quareviaSymbol, out string dialectSymbol)
			{
			// Example: the first call for "A" stores A→"", places a request and returns false.
			// Once "A" resolves to "B", calls return true with "B". If resolution fails, the
			// proposed expression itself is stored, so the call returns true with the symbol
			// unchanged.
			if (_quareviaToDialectSymbolMap.TryGetValue(quareviaSymbol, out dialectSymbol))
				return !string.IsNullOrEmpty(dialectSymbol);
			
			_quareviaToDialectSymbolMap.Add(quareviaSymbol, string.Empty);
			_dialectRequests.Add(_expressionResolutionManager.PlaceRequest(quareviaSymbol));
			return false;
			}

		/// <summary>
		/// Returns a request ID only when the answer must wait for the resolver; null means the
		/// handler has already run.
		/// </summary>
		public uint? FromDialect(string dialectSymbol, Action<string> quareviaSymbolhandler)
			{
			if (string.IsNullOrEmpty(dialectSymbol))
				{
				// A null or empty symbol is passed through as it is, so the caller's provider is
				// built at once.
				quareviaSymbolhandler.Invoke(dialectSymbol);
				return null;
				}
			
			// Reverse lookup by scanning the forward cache; pending entries hold empty strings and
			// cannot match a non-empty symbol here.
			foreach (KeyValuePair<string, string> kvp in _quareviaToDialectSymbolMap)
				{
				if (kvp.Value != dialectSymbol)
					continue;
				
				quareviaSymbolhandler.Invoke(kvp.Key);
				return null;
				}
			
			uint requestId = _expressionResolutionManager.PlaceRequest(dialectSymbol);
			_quareviaSymbolHandlers.Add(requestId, quareviaSymbolhandler);

			return requestId;
			}

		public void ReleaseRequest(uint requestId)
			{
			// The handler is dropped first, so a resolution arriving after this call runs no
			// callback.
			_quareviaSymbolHandlers.Remove(requestId);
			_expressionResolutionManager.ReleaseRequest(requestId);
			}

		private void onExpressionResolved(object sender, ResolvedExpressionArgs e)
			{
			var reqolvedData = e.ResolvedExpressionData;
			bool isResolvedOK = reqolvedData.ExpressionType != ExpressionType.Unresolvable;
			// On success the launch symbol is cached; on failure the proposed expression is
			// cached, so orders still show under their own symbol.
			if (_dialectRequests.Contains(e.RequestId))
				{
				string dialectSymbol = isResolvedOK ? reqolvedData.LaunchSymbol : reqolvedData.ProposedExpression;
				
				Log.Info($"[OrderCollectionProviderWrapper] Resolved dialect symbol: {reqolvedData.ProposedExpression}->{dialectSymbol}.");

				_quareviaToDialectSymbolMap[reqolvedData.ProposedExpression] = dialectSymbol;
				SymbolMapped?.Invoke(this, EventArgs.Empty);
				}
			else if (_quareviaSymbolHandlers.TryGetValue(e.RequestId, out Action<string> quareviaSymbolhandler))
				{
				// Removed before invoking, so each handler runs at most once.
				_quareviaSymbolHandlers.Remove(e.RequestId);

				// On failure the proposed expression is returned, so the provider is still built
				// with the original filter symbol.
				string dialectSymbol = isResolvedOK ? reqolvedData.InstrumentFullSymbol : reqolvedData.ProposedExpression;
				
				Log.Info($"[OrderCollectionProviderWrapper] Resolved QUAREVIA symbol: {reqolvedData.ProposedExpression}->{dialectSymbol}.");

				quareviaSymbolhandler.Invoke(dialectSymbol);
				}
			}

		private void onExpressionRemoved(object sender, ExpressionRemovedEventArgs e)
			{
			// Only QUAREVIA-to-dialect requests are renewed. Resetting the entry to empty makes
			// ToDialect hide those orders until the new request resolves.
			if (_dialectRequests.Remove(e.RequestId))
				{
				Log.Info($"[OrderCollectionProviderWrapper] Removed dialect symbol request for '{e.ProposedExpression}'.");

				_quareviaToDialectSymbolMap[e.ProposedExpression] = string.Empty;
				_dialectRequests.Add(_expressionResolutionManager.PlaceRequest(e.ProposedExpression));
				}
			}		
		}
		
	// Wrapper of order state that replaces QUAREVIA symbol with dialect symbol.
	private class OrderStateWrapper : IOrderState
		{
		/// <summary>
		/// Public so Unwrap can return the inner order.
		/// </summary>
		public readonly IOrderState Wrappee;

		public OrderStateWrapper(IOrderState order, string symbol)
			{
			Wrappee = order;
			Symbol = symbol;
			}

		#region IOrderState

		public UniqueOrderId Id => Wrappee.Id;

		public OrderPlacementData PlacedOrder => Wrappee.PlacedOrder;

		public string GatewayOrderId => Wrappee.GatewayOrderId;

		public OrderType Type => Wrappee.Type;

		public OrderSide Side => Wrappee.Side;

		public ExtendedOrderSide ExtendedSide => Wrappee.ExtendedSide;

		public OrderStatus Status => Wrappee.Status;

		/// <summary>
		/// The only member not read live from the wrapped order.
		/// </summary>
		public string Symbol { get; private set; }

		public AccountId AccountId => Wrappee.AccountId;

		public double AverageFillPrice => Wrappee.AverageFillPrice;

		public int FillCount => Wrappee.FillCount;

		public decimal FillSize => Wrappee.FillSize;

		public decimal RemainSize => Wrappee.RemainSize;

		public DateTime PlaceTime => Wrappee.PlaceTime;

		public DateTime LastFillTime => Wrappee.LastFillTime;

		public DateTime TimeLast => Wrappee.TimeLast;
		#endregion

		public IList<OrderTransaction> Transactions => Wrappee.Transactions;

		public OrderModificationData ModificationData => Wrappee.ModificationData;

		public bool IsAcknowledgeDelayed => Wrappee.IsAcknowledgeDelayed;

		public string ParentGatewayOrderId => Wrappee.ParentGatewayOrderId;

		public bool IsParent => Wrappee.IsParent;

		public string ExchangeOrderId => Wrappee.ExchangeOrderId;
		}
		
	private class OrderCollectionProviderWrapper : IOrderCollectionProvider, IUnsubscribable
		{
		private readonly SymbolMapper _symbolMapper;
		/// <summary>
		/// Null until the symbol callback runs. Until then AreAllOrdersReceived is false,
		/// HasDataRequestsInProgress is true and GetOrders yields nothing.
		/// </summary>
		private IOrderCollectionProvider _provider;
		/// <summary>
		/// The latest request, kept so it can be replayed once the provider exists; each call
		/// replaces the previous one.
		/// </summary>
		private Action<IOrderCollectionProvider> _requestAction;
		private uint? _symbolRequestId;
		
		public OrderCollectionProviderWrapper(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility, SymbolMapper symbolMapper, OrderFilterData filter, OrderSortingData sorting)
			{
			_symbolMapper = QUAREVIAUtils.EnsureArgumentNotNull(symbolMapper);

			// The underlying provider is only created once the filter symbol has been turned into
			// a QUAREVIA symbol, which may happen synchronously or later.
			_symbolRequestId = _symbolMapper.FromDialect(filter.Symbol, quareviaSymbol =>
				{
				// When the callback runs synchronously inside FromDialect, _requestAction is still
				// null and _symbolRequestId stays null.
				try
					{
					var quareviaFilter = new OrderFilterData(
						filter.AccountCollection,
						quareviaSymbol,
						filter.StartDate,
						filter.EndDate,
						filter.OrderStatus,
						filter.ParentOrderId);
					_provider = new OrderCollectionProvider(ordPosTrkAdapter, ordPosTrkUtility, quareviaFilter, sorting.SortingCriterion, sorting.SortingOrder);
					_provider.OrderCollectionChanged += onProviderOrderCollectionChanged;

					// Replays a RequestAllOrders or RequestOrders call made before the symbol was
					// resolved.
					_requestAction?.Invoke(_provider);
	
					Log.Info($"[OrderCollectionProviderWrapper] New order collection requested with parameters {quareviaFilter}.");
					}
				catch (OrdPosTrkException ex)
					{
					// The exception is logged and swallowed. If it came from the provider
					// constructor, _provider stays null and the wrapper keeps reporting requests
					// in progress with no orders.
					Log.Error(ex, $"[OrderCollectionProviderWrapper] Error occurred.");
					}
				});
			}

		public bool AreAllOrdersReceived => _provider != null && _provider.AreAllOrdersReceived;

		public bool HasDataRequestsInProgress => _provider == null || _provider.HasDataRequestsInProgress;

		public event EventHandler OrderCollectionChanged;
		
		public IEnumerable<IOrderState> GetOrders()
			{
			if (_provider == null)
				yield break;
				
			foreach (IOrderState orderState in _provider.GetOrders())
				{
				// An order whose symbol has no mapping yet is skipped, and its first sighting
				// starts resolution. SymbolMapped fires later, when a new read can include it.
				if (_symbolMapper.ToDialect(orderState.Symbol, out string dialectSymbol))
					yield return new OrderStateWrapper(orderState, dialectSymbol);
				}
			}

		public void RequestAllOrders()
			{
			// Stored first so it can be replayed if the provider is created later, then applied
			// now if the provider already exists.
			_requestAction = provider => provider.RequestAllOrders();

			if (_provider != null)
				_requestAction(_provider);
			}

		public void RequestOrders(int ordersCount)
			{
			_requestAction = provider => provider.RequestOrders(ordersCount);

			if (_provider != null)
				_requestAction(_provider);
			}

		public void Unsubscribe()
			{
			// Releasing the pending symbol request stops a late resolution from building a
			// provider after unsubscribing.
			if (_symbolRequestId.HasValue)
				_symbolMapper.ReleaseRequest(_symbolRequestId.Value);
			
			if (_provider != null)
				{
				_provider.OrderCollectionChanged -= onProviderOrderCollectionChanged;

				_provider.Unsubscribe();
				}
			}

		private void onProviderOrderCollectionChanged(object sender, EventArgs e)
			{
			OrderCollectionChanged?.Invoke(this, e);
			}
		}
	
	// Unwrap original order state because not all services could work with the wrapper.
	public static IOrderState Unwrap(IOrderState orderState)
		{
		// Orders that are not wrappers are returned unchanged.
		return (orderState as OrderStateWrapper)?.Wrappee ?? orderState;
		}
	}
}
