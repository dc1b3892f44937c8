/*
 * Hands out shared PositionObserver instances, one for each distinct combination of Subscribe
 * arguments, through an ObserverKeyedCache. On a cache miss, the factory given in the constructor
 * maps the AccountId to an OP account ID and creates the observer with releaseObserver as its
 * release callback. Calling Release on an observer then gives its reference back to the cache.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using QUAREVIA.Framework.Core.Cache.ReferenceCache;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	using QUAREVIA.Framework.Service.OptProviderAccessorContract;
	using QUAREVIA.Market.Domain.Data;
	using QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys;
	using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
	using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

	internal sealed class PositionProvider
		: IPositionProvider
	{
		private readonly IOptProviderAccessor _accessor;
		private readonly AccountProvider _accountProvider;
		/// <summary>
		/// Keyed by all eight Subscribe arguments, so two requests that differ only in one flag,
		/// such as needQuoteUpdates, get separate observers with separate filters.
		/// </summary>
		private readonly ObserverKeyedCache<PositionObserverIdentityKey, PositionObserver> _observerCache;

		public PositionProvider(IOptProviderAccessor accessor, AccountProvider accountProvider)
		{
			_accessor = accessor.EnsureArgumentNotNull(nameof(accessor));
			_accountProvider = accountProvider.EnsureArgumentNotNull(nameof(accountProvider));
			// The account mapping happens once, when the observer is built, not on every
			// Subscribe.
			_observerCache = new ObserverKeyedCache<PositionObserverIdentityKey, PositionObserver>(key =>
				PositionObserver.Create(
					_accessor,
					key.Contract,
					_accountProvider.GetOpAccountId(key.AccountId),
					key.PositionTrackingType,
					key.OrderSide,
					key.PositionTrackingDay,
					key.IsPreferredSymbol,
					key.NeedQuoteUpdates,
					key.NeedOutrightClearingPositions,
					releaseObserver));
		}

		#region IPositionProvider Members

		public IObserver<CompositePositionData> Subscribe(
			string contract,
			AccountId accountId,
			PositionTrackingType positionTrackingType,
			OrderSide orderSide,
			PositionTrackingDay positionTrackingDay,
			bool isPreferredSymbol,
			bool needQuoteUpdates,
			bool needOutrightClearingPositions)
		{
			var key = new PositionObserverIdentityKey(
				contract,
				accountId,
				positionTrackingType,
				orderSide,
				positionTrackingDay,
				isPreferredSymbol,
				needQuoteUpdates,
				needOutrightClearingPositions);

			// Returns the existing observer for an equal key, so the caller may receive an
			// instance that is already Ready, with its data available through GetLast.
			var observer = _observerCache.GetOrCreateItem(key);
			Log.Debug("[PositionProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.",
				observer.GetHashCode(), key);
			return observer;
		}

		#endregion

		/// <summary>
		/// Reached through the observer's Release; it hands the reference back to the cache rather
		/// than unsubscribing the observer directly.
		/// </summary>
		private void releaseObserver(PositionObserver observer)
		{
			_observerCache.ReleaseReference(observer);
			Log.Debug("[PositionProvider.releaseObserver] Reference count of instance with HashCode:{0} decrecmented.",
				observer.GetHashCode());
		}
	}
}
