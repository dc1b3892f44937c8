/*
 * Follows one position, selected by symbol, account, tracking type, side, day and three option
 * flags, by registering with the accessor as an IPositionConsumer for an ORILib position provider.
 * Create builds the instance and initialize registers it; SetProviderAsync then receives the
 * provider and sends it the filter, and updates come back through UpdatePosition. Subscribers
 * follow the state through StateChanged and GetState, and the data through LastChanged and
 * GetLast. The state moves from Initial to Ready on the first update, or to Unavailable when
 * setting the provider fails. Release hands the instance back through the supplied delegate, while
 * Unsubscribe ends the registration.
 */
using System;
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using System.Collections.Generic;
	using ORILib;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	using QUAREVIA.Framework.Service.OptProviderAccessorContract;
	using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

	internal class PositionObserver
		: IObserver<CompositePositionData>, IPositionConsumer, IUnsubscribable
	{
		private readonly IOptProviderAccessor _accessor;
		private ObserverState _state;
		private ORILib.IPositionProvider _provider;
		private CompositePositionData _position;
		private readonly string _symbol;
		/// <summary>
		/// An account ID already mapped by the caller; it goes into the filter unchanged.
		/// </summary>
		private readonly int _opAccountId;
		private readonly PositionTrackingType _positionTrackingType;
		private readonly OrderSide _orderSide;
		private readonly PositionTrackingDay _positionTrackingDay;
		private readonly bool _isPreferredSymbol;
		private readonly bool _needQuoteUpdates;
		private readonly bool _needOutrightClearingPositions;
		/// <summary>
		/// Supplied by the owner. Release calls it with this instance instead of tearing anything
		/// down itself.
		/// </summary>
		private readonly Action<PositionObserver> _releaseMethod;

		private PositionObserver(
			IOptProviderAccessor accessor,
			string symbol,
			int opAccountId,
			PositionTrackingType positionTrackingType,
			OrderSide orderSide,
			PositionTrackingDay positionTrackingDay,
			bool isPreferredSymbol,
			bool needQuoteUpdates,
			bool needOutrightClearingPositions,
			Action<PositionObserver> releaseMethod)
		{
			_accessor = accessor.EnsureArgumentNotNull(nameof(accessor));
			_symbol = symbol.EnsureArgumentNotNullOrEmpty(nameof(symbol));
			_releaseMethod = releaseMethod.EnsureArgumentNotNull(nameof(releaseMethod));
			_opAccountId = opAccountId;
			_positionTrackingType = positionTrackingType;
			_orderSide = orderSide;
			_positionTrackingDay = positionTrackingDay;
			_isPreferredSymbol = isPreferredSymbol;
			_needQuoteUpdates = needQuoteUpdates;
			_needOutrightClearingPositions = needOutrightClearingPositions;
			// Starts as Initial with an empty position, so GetState and GetLast return values
			// before any data arrives.
			_state = new ObserverState(ObserverStatus.Initial, string.Empty);
			_position = CompositePositionData.Empty;
		}

		#region IReleasable Members

		public void Release()
		{
			_releaseMethod(this);
		}

		#endregion

		#region IUnsubscribable Members

		public void Unsubscribe()
		{
			try
			{
				// Errors are logged, not thrown, and _provider is cleared in finally, so failure
				// paths can call Unsubscribe without raising a second exception.
				_accessor.Unsubscribe<IPositionConsumer>(this);
				Log.Info("[PositionObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[PositionObserver] Release failed.");
			}
			finally
			{
				_provider = null;
			}
		}

		#endregion

		#region IObserver Members

		public event DataEventHandler<ObserverState> StateChanged;
		public event DataEventHandler<CompositePositionData> LastChanged;

		public ObserverState GetState()
		{
			return _state;
		}

		public CompositePositionData GetLast()
		{
			return _position;
		}

		#endregion

		#region IPositionConsumer Members

		public void SetProviderAsync(ORILib.IPositionProvider provider, IPositionConsumer consumer)
		{
			try
			{
				_provider = provider;
				// A null provider is stored and nothing else happens: no filter is sent and the
				// state stays as it was.
				if (_provider == null)
				{
					return;
				}

				var positionFilter = new PositionInfoContext();
				positionFilter.AccountID = _opAccountId;
				positionFilter.FullSymbol = _symbol;
				positionFilter.TrackingType = OrdPosTrkUtil.Convert(_positionTrackingType);
				positionFilter.PositionSide = OrdPosTrkUtil.Convert(_orderSide);
				positionFilter.PositionDay = OrdPosTrkUtil.Convert(_positionTrackingDay);
				// The flags are built bit by bit: 1 for preferred symbol, 2 for outright clearing
				// positions, 4 for quote updates, and 8 always set. For example, preferred and
				// quotes without outrights gives 1|4|8 = 13.
				positionFilter.flags = 0;
				positionFilter.flags |= _isPreferredSymbol ? (uint) 1 : 0;
				positionFilter.flags |= _needOutrightClearingPositions ? (uint) 2 : 0;
				positionFilter.flags |= _needQuoteUpdates ? (uint) 4 : 0;
				positionFilter.flags |= 8;

				_provider.SetFilterParams(positionFilter, 0, true);
			}
			catch (Exception ex)
			{
				// A failure unregisters this observer, empties the position and moves the state to
				// Unavailable before the error is logged.
				Unsubscribe();
				setUnavailableStatus("Failed to set provider.");
				Log.Error(
					ex, "[PositionObserver] Method failed (OP Account Id: {0}, symbol: {1}).", _opAccountId, _symbol);
			}
		}

		public void UpdatePosition(int vintage, INetPositionData positionData, uint positionUpdateMode)
		{
			try
			{
				// If the conversion throws, this field keeps its previous value because the
				// exception comes before the assignment, and the error is only logged.
				_position = convertToPositionData(positionData, positionUpdateMode);
				// The first update raises only StateChanged with Ready, not LastChanged, so a
				// subscriber reacting to Ready should read the data through GetLast. Later updates
				// raise LastChanged. An update after Unavailable also returns the observer to
				// Ready through this branch.
				if (_state.Status != ObserverStatus.Ready)
				{
					_state = new ObserverState(ObserverStatus.Ready, "Data is ready to be observed.");
					StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
				}
				else
				{
					LastChanged.SafeInvoke(this, new DataEventArgs<CompositePositionData>(_position));
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[PositionObserver] Failed to update position.");
			}
		}

		#endregion

		public static PositionObserver Create(
			IOptProviderAccessor accessor,
			string symbol,
			int accountId,
			PositionTrackingType positionTrackingType,
			OrderSide orderSide,
			PositionTrackingDay positionTrackingDay,
			bool isPreferredSymbol,
			bool needQuoteUpdates,
			bool needOutrightClearingPositions,
			Action<PositionObserver> releaseMethod)
		{
			try
			{
				var observer = new PositionObserver(
					accessor,
					symbol,
					accountId,
					positionTrackingType,
					orderSide,
					positionTrackingDay,
					isPreferredSymbol,
					needQuoteUpdates,
					needOutrightClearingPositions,
					releaseMethod);
				return initialize(observer, accessor);
			}
			catch (OrdPosTrkException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[PositionObserver] Failed to create an instance of position observer.");
				throw new OrdPosTrkException("[PositionObserver] Error happened during an position observer instance creating.",
					ex);
			}
		}

		/// <summary>
		/// StateChanged fires only when the status actually changes, so a repeated failure replaces
		/// the reason without raising the event again.
		/// </summary>
		private void setUnavailableStatus(string reason)
		{
			_position = CompositePositionData.Empty;
			var lastState = _state.Status;
			_state = new ObserverState(ObserverStatus.Unavailable, reason);
			if (lastState != _state.Status)
			{
				StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
			}
		}

		private static PositionObserver initialize(PositionObserver instance, IOptProviderAccessor accessor)
		{
			try
			{
				instance._state = new ObserverState(ObserverStatus.Initial, string.Empty);
				// Registers the instance as a consumer. If this throws, the instance is
				// unsubscribed before the exception propagates, which undoes the registration
				// attempt.
				accessor.GetProviderAsync<ORILib.IPositionProvider, IPositionConsumer>(instance);
				Log.Info("[PositionObserver.initialize] Instance with HashCode:{0} created.", instance.GetHashCode());
				return instance;
			}
			catch (Exception)
			{
				instance.Unsubscribe();
				throw;
			}
		}

		private CompositePositionData convertToPositionData(INetPositionData positionData, uint positionUpdateMode)
		{
			var positionSummary = positionData.GetPositionSummary();
			// The low three bits of the mode decide whether the summary replaces the master
			// position; when all three are clear, the previous master is kept. For example, mode 8
			// keeps the master and rebuilds the legs, while mode 1 rebuilds the master and keeps
			// the legs. GetPositionSummary is called in either case.
			var masterPosition = (positionUpdateMode & 7u) == 0
				? _position.PositionData
				: convert(positionSummary);

			// When bit 8 is clear, the previous leg list is carried over unchanged.
			if ((positionUpdateMode & 8u) == 0)
			{
				return new CompositePositionData(masterPosition, _position.LegsPositionData);
			}

			// Legs are rebuilt from scratch, so a leg missing from this update disappears from the
			// result; a size of zero gives an empty list.
			var legsCount = (int) positionData.GetOutrightClearingPositionDetailsSize();
			var outrights = new List<LegPositionData>(legsCount);
			for (uint i = 0; i < legsCount; i++)
			{
				var positionDetail = positionData.GetOutrightClearingPositionDetailsItem(i);
				var legPositionData = convert(positionDetail);
				outrights.Add(legPositionData);
			}

			return new CompositePositionData(masterPosition, outrights);
		}

		private static PositionData convert(sNetOpenPosition positionSummary)
		{
			// Each numeric field that fails OrdPosTrkUtil.IsValidValue becomes null rather than
			// passing the raw value on.
			double? averagePrice = null;
			if (OrdPosTrkUtil.IsValidValue(positionSummary.AveragePrice))
			{
				averagePrice = positionSummary.AveragePrice;
			}

			double? ote = null;
			if (OrdPosTrkUtil.IsValidValue(positionSummary.OTE))
			{
				ote = positionSummary.OTE;
			}

			double? profitLost = null;
			if (OrdPosTrkUtil.IsValidValue(positionSummary.ProfitLost))
			{
				profitLost = positionSummary.ProfitLost;
			}

			int? currencyDecimalPlaces = null;
			if (OrdPosTrkUtil.IsValidValue(positionSummary.CurrencyDecimalPlaces))
			{
				currencyDecimalPlaces = positionSummary.CurrencyDecimalPlaces;
			}

			// The argument order here is ote then averagePrice, while LegPositionData takes
			// averagePrice then ote; keep this in mind when editing either call.
			return new PositionData(
				positionSummary.Quantity,
				ote,
				averagePrice,
				profitLost,
				currencyDecimalPlaces,
				Convert.ToBoolean(positionSummary.IsOption),
				Convert.ToBoolean(positionSummary.IsFIT),
				Convert.ToBoolean(positionSummary.IsOTECalculatedAsRequested),
				Convert.ToBoolean(positionSummary.IsCombinedPosition),
				Convert.ToBoolean(positionSummary.WereManualFillsInvolved),
				Convert.ToBoolean(positionSummary.IsSpreadPosition));
		}

		private static LegPositionData convert(sNetOpenPositionDetail positionDetail)
		{
			double? averagePrice = null;
			if (OrdPosTrkUtil.IsValidValue(positionDetail.AveragePrice))
			{
				averagePrice = positionDetail.AveragePrice;
			}

			double? ote = null;
			if (OrdPosTrkUtil.IsValidValue(positionDetail.OTE))
			{
				ote = positionDetail.OTE;
			}

			double? profitLost = null;
			if (OrdPosTrkUtil.IsValidValue(positionDetail.ProfitLost))
			{
				profitLost = positionDetail.ProfitLost;
			}

			int? currencyDecimalPlaces = null;
			if (OrdPosTrkUtil.IsValidValue(positionDetail.CurrencyDecimalPlaces))
			{
				currencyDecimalPlaces = positionDetail.CurrencyDecimalPlaces;
			}

			// Leg records also carry the contract name plus the day and side converted by
			// OrdPosTrkUtil, and only one flag, for manual fills.
			return new LegPositionData(
				positionDetail.ContractName,
				OrdPosTrkUtil.Convert(positionDetail.PositionDay),
				OrdPosTrkUtil.Convert(positionDetail.PositionSide),
				positionDetail.Quantity,
				averagePrice,
				ote,
				profitLost,
				currencyDecimalPlaces,
				Convert.ToBoolean(positionDetail.WereManualFillsInvolved));
		}
	}
}
