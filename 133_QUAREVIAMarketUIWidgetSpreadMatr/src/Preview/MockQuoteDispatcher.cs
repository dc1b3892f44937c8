/*
 * Produces made-up market data for a preview: bid/ask prices, book volumes, traded volume, an
 * orders position and working buy/sell orders, all drawn from shared static Random generators.
 * After handlers subscribe, AdjustSubscription works out a subscription level from which event
 * fields have handlers, and a change of level either resets data or raises events, then starts or
 * stops a timer. Each timer tick calls generateNewSampleData. That method builds new values in
 * local copies under _syncRoot, then passes them through ApplyQuote, ApplyOrdersPosition and
 * applyOrdersState. Those compare old and new values and raise only the matching events, outside
 * the lock. ResetPriceGenerator sets the shared price range; while that range is zero, every drawn
 * price is zero.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
	public sealed class MockQuoteDispatcher : IQuoteDispatcher
	{
		/// <summary>
		/// Starts with an uninitialized quote and both trading permissions. _instrumentType keeps
		/// its Spread initializer when only this constructor runs.
		/// </summary>
		public MockQuoteDispatcher(string name)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(name, "name");
			_symbol = name;
			_lastQuoteData = QuoteData.Uninitialized;
			_tradingPermissions = TradingPermissions.EntryAllowed | TradingPermissions.PlacingModifyingCancelingOrdersAllowed;
		}

		/// <summary>
		/// Same as the three-argument overload with isNetChangeDispatcher false.
		/// </summary>
		public MockQuoteDispatcher(string name, TradingEntityType instrumentType) : this(name, instrumentType, false)
		{
		}

		/// <summary>
		/// Runs the name-only constructor first, then sets the readonly instrument type and
		/// net-change flag, which steer the price ranges and position texts.
		/// </summary>
		public MockQuoteDispatcher(string name, TradingEntityType instrumentType, bool isNetChangeDispatcher) : this(name)
		{
			_instrumentType = instrumentType;
			_isNetChangeDispatcher = isNetChangeDispatcher;
		}

		/// <summary>
		/// When true (the default), timer ticks generate data and a newly subscribed level resets
		/// that part of the data. When false, ticks do nothing, every generation section runs, and
		/// a level change raises events instead.
		/// </summary>
		public bool IsPeriodicGenerationEnabled
		{
			[DebuggerStepThrough]
			get
			{
				return _isPeriodicGenerationEnabled;
			}
			[DebuggerStepThrough]
			set
			{
				_isPeriodicGenerationEnabled = value;
			}
		}

		/// <summary>
		/// Forces every generation section to run whatever the subscription level is; still does
		/// nothing for an empty symbol.
		/// </summary>
		public void ApplySampleQuote()
		{
			generateNewSampleData(true);
		}

		#region IQuoteDispatcher Members

		/// <summary>
		/// Subscribing alone does not start data flow: AdjustSubscription must be called afterwards
		/// to recompute the level from the non-null handler fields.
		/// </summary>
		event EventHandler IQuoteDispatcher.BestBidAskVolumeChanged
		{
			add
			{
				_bestBidAskVolumeChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_bestBidAskVolumeChanged, value);
			}
			remove
			{
				_bestBidAskVolumeChanged -= value;
			}
		}

		event EventHandler IQuoteDispatcher.BestBidAskPriceChanged
		{
			add
			{
				_bestBidAskPriceChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_bestBidAskPriceChanged, value);
			}
			remove
			{
				_bestBidAskPriceChanged -= value;
			}
		}

		event EventHandler IQuoteDispatcher.TradedVolumeChanged
		{
			add
			{
				_tradedVolumeChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_tradedVolumeChanged, value);
			}
			remove
			{
				_tradedVolumeChanged -= value;
			}
		}

		event EventHandler IQuoteDispatcher.OrdersPositionChanged
		{
			add
			{
				_ordersPositionChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_ordersPositionChanged, value);
			}
			remove
			{
				_ordersPositionChanged -= value;
			}
		}

		event EventHandler IQuoteDispatcher.WorkingOrdersStateChanged
		{
			add
			{
				_workingOrdersStateChanged = (EventHandler)EventsHelper.AddUniqueSubscriber(_workingOrdersStateChanged, value);
			}
			remove
			{
				_workingOrdersStateChanged -= value;
			}
		}

		/// <summary>
		/// A plain event outside the subscription level, raised only by the TradingPermissions
		/// setter.
		/// </summary>
		public event EventHandler TradingPermissionsChanged;

        public string Symbol
		{
			[DebuggerStepThrough]
			get
			{
				return _symbol;
			}
		}

		public string LaunchSymbol
		{
			get { return Symbol; }
		}

        /// <summary>
        /// Any non-empty name counts as resolved; an empty one also blocks timer creation and data
        /// generation.
        /// </summary>
        public bool IsSymbolResolved
		{
			[DebuggerStepThrough]
			get
			{
				return !string.IsNullOrEmpty(_symbol);
			}
		}

		string IQuoteDispatcher.Description
		{
			get
			{
				return Symbol;
			}
		}

		/// <summary>
		/// Reads the last applied quote, which is QuoteData.Uninitialized until the first
		/// ApplyQuote.
		/// </summary>
		double IQuoteDispatcher.AskPrice
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.AskPrice;
			}
		}

		decimal IQuoteDispatcher.AskCombinedVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.AskCombinedVolume;
			}
		}

		decimal IQuoteDispatcher.AskExplicitVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.AskExplicitVolume;
			}
		}

		decimal IQuoteDispatcher.AskImpliedVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.AskImpliedVolume;
			}
		}

		double IQuoteDispatcher.BidPrice
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.BidPrice;
			}
		}

		decimal IQuoteDispatcher.BidCombinedVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.BidCombinedVolume;
			}
		}

		decimal IQuoteDispatcher.BidExplicitVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.BidExplicitVolume;
			}
		}

		public decimal BidImpliedVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.BidImpliedVolume;
			}
		}

		decimal IQuoteDispatcher.TotalTradedVolume
		{
			[DebuggerStepThrough]
			get
			{
				return _lastQuoteData.TradeVolume;
			}
		}

		OrdersPositionData IQuoteDispatcher.OrdersPosition
		{
			[DebuggerStepThrough]
			get
			{
				return _ordersPosition;
			}
		}

		/// <summary>
		/// Reports Unknown unless both working-order states are subscribed, even if a generated
		/// value is stored.
		/// </summary>
		WorkingOrdersData IQuoteDispatcher.WorkingBuyOrdersData
		{
			get
			{
				if (!isSubscribedToWorkignOrders())
				{
					return WorkingOrdersData.Unknown;
				}
				return _workingBuyOrdersData;
			}
		}

		WorkingOrdersData IQuoteDispatcher.WorkingSellOrdersData
		{
			get
			{
				if (!isSubscribedToWorkignOrders())
				{
					return WorkingOrdersData.Unknown;
				}
				return _workingSellOrdersData;
			}
		}

		int IQuoteDispatcher.LegsCount
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Assigning an equal value raises nothing; a different value is stored first, then
		/// TradingPermissionsChanged is raised.
		/// </summary>
		public TradingPermissions TradingPermissions
		{
			get
			{
				return _tradingPermissions;
			}
			set
			{
				if (value != _tradingPermissions)
				{
					_tradingPermissions = value;
					EventsHelper.SafeInvoke(TradingPermissionsChanged, this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Set by ApplyQuote, and reset to NotApplicable on a level change while periodic
		/// generation is on.
		/// </summary>
		ChangeDirection IQuoteDispatcher.TickDirection
		{
			get { return _tickDirection; }
		}

		/// <summary>
		/// Builds the level from the handlers present; for example, only price and volume handlers
		/// give BidAskPrice | DomVolume.
		/// </summary>
		void IQuoteDispatcher.AdjustSubscription()
		{
			MarketDataSubscriptionLevel subscriptionLevel = MarketDataSubscriptionLevel.None;
			if (_bestBidAskVolumeChanged != null)
				subscriptionLevel |= MarketDataSubscriptionLevel.DomVolume;
			if (_bestBidAskPriceChanged != null)
				subscriptionLevel |= MarketDataSubscriptionLevel.BidAskPrice;
			if (_tradedVolumeChanged != null)
				subscriptionLevel |= MarketDataSubscriptionLevel.TradedVolume;
			if (_ordersPositionChanged != null)
				subscriptionLevel |= MarketDataSubscriptionLevel.OrdersPosition;
			if (_workingOrdersStateChanged != null)
				subscriptionLevel |= MarketDataSubscriptionLevel.BothWorkingOrderStates;

			lock (_syncRoot)
			{
				// Nothing happens, timer included, when the level is unchanged.
				if (_lastRequestedLevel != subscriptionLevel)
				{
					if (_isPeriodicGenerationEnabled)
					{
						// For each part whose level is newly gained, IsSubscribing picks it and
						// that part is cleared to its reset or unknown state.
						if (SubscriptionLevelUtils.IsSubscribing(_lastRequestedLevel, subscriptionLevel, MarketDataSubscriptionLevel.DomVolume))
							_lastQuoteData.ResetVolumes();
						if (SubscriptionLevelUtils.IsSubscribing(_lastRequestedLevel, subscriptionLevel, MarketDataSubscriptionLevel.BidAskPrice))
							_lastQuoteData.ResetPrices();
						if (SubscriptionLevelUtils.IsSubscribing(_lastRequestedLevel, subscriptionLevel, MarketDataSubscriptionLevel.TradedVolume))
							_lastQuoteData.ResetTradedVolume();
						if (SubscriptionLevelUtils.IsSubscribing(_lastRequestedLevel, subscriptionLevel, MarketDataSubscriptionLevel.OrdersPosition))
							_ordersPosition = OrdersPositionData.UnknownPosition;
						if (SubscriptionLevelUtils.IsSubscribing(_lastRequestedLevel, subscriptionLevel, MarketDataSubscriptionLevel.BothWorkingOrderStates))
						{
							_workingBuyOrdersData = WorkingOrdersData.Unknown;
							_workingSellOrdersData = WorkingOrdersData.Unknown;
						}
						_tickDirection = ChangeDirection.NotApplicable;
					}
					else
					{
						// Without periodic generation, price, volume and traded-volume events are
						// raised so listeners re-read the current values. Position and
						// working-order events are not among them, and they run while _syncRoot is
						// held.
						notifyListeners(MarketDataChangeType.AskPrice | MarketDataChangeType.BidPrice |
							MarketDataChangeType.AskVolume | MarketDataChangeType.BidVolume | MarketDataChangeType.TradedVolume);
					}
					// Stored before onSubscriptionChanged, which reads _lastRequestedLevel to
					// decide on the timer.
					_lastRequestedLevel = subscriptionLevel;
					onSubscriptionChanged();
				}
			}
		}

		string IQuoteDispatcher.FormatPrice(double price)
		{
			// Uses plain ToString with the current culture and no tick or decimal formatting.
			return price.ToString();
		}

		string IQuoteDispatcher.FormatVolume(decimal volume)
		{
			return volume.ToString();
		}

		string IQuoteDispatcher.FormatVolumeHiPrecision(decimal volume)
		{
			return volume.ToString();
		}

		#endregion

		public void ApplyQuote(QuoteData newQuoteData)
		{
			MarketDataChangeType dataChangeType;
			lock (_syncRoot)
			{
				// Compare yields the flags of the parts that differ; those flags both steer the
				// tick direction and choose the events raised.
				dataChangeType = _lastQuoteData.Compare(newQuoteData);

				if ((((dataChangeType & MarketDataChangeType.AskPrice) == MarketDataChangeType.AskPrice) ||
					 ((dataChangeType & MarketDataChangeType.BidAskPrice) == MarketDataChangeType.BidAskPrice)) &&
					 (_lastQuoteData.AskPrice != InvalidPriceOrVolumeValue))
				{
					// Ask is checked first and bid second, so bid wins when both moved: ask 10→12
					// sets Up, then bid 9→8 sets Down. If the previous price is the invalid marker
					// or neither price moved, the direction stays as it was.
					if (_lastQuoteData.AskPrice < newQuoteData.AskPrice)
					{
						_tickDirection = ChangeDirection.Up;
					}
					else if (_lastQuoteData.AskPrice > newQuoteData.AskPrice)
					{
						_tickDirection = ChangeDirection.Down;
					}
				}
				if ((((dataChangeType & MarketDataChangeType.BidPrice) == MarketDataChangeType.BidPrice) ||
					 ((dataChangeType & MarketDataChangeType.BidAskPrice) == MarketDataChangeType.BidAskPrice)) &&
					 (_lastQuoteData.BidPrice != InvalidPriceOrVolumeValue))
				{
					if (_lastQuoteData.BidPrice > newQuoteData.BidPrice)
					{
						_tickDirection = ChangeDirection.Down;
					}
					else if (_lastQuoteData.BidPrice < newQuoteData.BidPrice)
					{
						_tickDirection = ChangeDirection.Up;
					}
				}
				_lastQuoteData = newQuoteData;
			}
			// Events are raised after the lock is released and the new quote stored, so handlers
			// see the new values.
			notifyListeners(dataChangeType);
		}

		public void ApplyOrdersPosition(OrdersPositionData ordersPosition)
		{
			MarketDataChangeType change = MarketDataChangeType.None;
			lock (_syncRoot)
			{
				// Only an unequal position yields the OrdersPosition change; otherwise None is
				// passed and no event fires.
				if (!Object.Equals(_ordersPosition, ordersPosition))
				{
					change = MarketDataChangeType.OrdersPosition;
					_ordersPosition = ordersPosition;
				}
			}
			notifyListeners(change);
		}

		/// <summary>
		/// currentState is a ref to one of the working-order fields, so the comparison and
		/// assignment both happen under _syncRoot and the event fires after.
		/// </summary>
		private void applyOrdersState(ref WorkingOrdersData currentState, WorkingOrdersData newSate)
		{
			MarketDataChangeType dataChangeType;
			lock (_syncRoot)
			{
				dataChangeType = currentState.Compare(newSate);
				currentState = newSate;
			}
			notifyListeners(dataChangeType);
		}

		private void onSubscriptionChanged()
		{
			// Dropping to no subscription stops and unhooks the timer and clears it, so a later
			// subscription builds a new one.
			if ((_lastRequestedLevel == MarketDataSubscriptionLevel.None) && (_timer != null))
			{
				_timer.Stop();
				_timer.Elapsed -= timer_Elapsed;
				_timer = null;
				return;
			}
			if ((_timer == null) && !String.IsNullOrEmpty(_symbol))
			{
				_timer = new Timer();
				_timer.Elapsed += timer_Elapsed;
				// Random.Next's upper bound is exclusive, so the interval is 500 to 1999 ms. The
				// System.Timers.Timer raises Elapsed on pool threads, which is why generation
				// takes locks.
				_timer.Interval = _randomInterval.Next(500, 2000);
				_timer.Enabled = true;
			}
		}

		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer stays alive while periodic generation is off; its ticks just do nothing.
			if(_isPeriodicGenerationEnabled)
			{
				generateNewSampleData(false);
			}
		}

		/// <summary>
		/// Maps change flags to events: AskPrice | TradedVolume raises the price and traded-volume
		/// events, and None raises nothing.
		/// </summary>
		private void notifyListeners(MarketDataChangeType marketDataChangeType)
		{
			if ((marketDataChangeType & (MarketDataChangeType.AskPrice | MarketDataChangeType.BidPrice)) != MarketDataChangeType.None)
			{
				EventsHelper.InvokeEventHandler(_bestBidAskPriceChanged, this, EventArgs.Empty);
			}
			if ((marketDataChangeType & (MarketDataChangeType.AskVolume | MarketDataChangeType.BidVolume)) != MarketDataChangeType.None)
			{
				EventsHelper.InvokeEventHandler(_bestBidAskVolumeChanged, this, EventArgs.Empty);
			}
			if ((marketDataChangeType & MarketDataChangeType.TradedVolume) != MarketDataChangeType.None)
			{
				EventsHelper.InvokeEventHandler(_tradedVolumeChanged, this, EventArgs.Empty);
			}
			if ((marketDataChangeType & MarketDataChangeType.OrdersPosition) != MarketDataChangeType.None)
			{
				EventsHelper.InvokeEventHandler(_ordersPositionChanged, this, EventArgs.Empty);
			}
			if ((marketDataChangeType & MarketDataChangeType.WorkingOrderStates) != MarketDataChangeType.None)
			{
				EventsHelper.InvokeEventHandler(_workingOrdersStateChanged, this, EventArgs.Empty);
			}
		}

		private void generateNewSampleData(bool isForcedGeneration)
		{
			if (String.IsNullOrEmpty(_symbol))
				return;

			// Copies are taken before the lock and then overwritten section by section, so
			// unchanged sections pass the old values on.
			QuoteData tmpQuoteData = _lastQuoteData;
			int changesCount = 0;
			OrdersPositionData tmpOrdersPositionData = _ordersPosition;
			WorkingOrdersData tmpWorkingBuyOrderData = _workingBuyOrdersData;
			WorkingOrdersData tmpWorkingSellOrederData = _workingSellOrdersData;

			lock (_syncRoot)
			{
				// Each section runs when forced, when its level is subscribed, or when periodic
				// generation is off.
				if (isForcedGeneration || SubscriptionLevelUtils.IsSubscribedToLevel(_lastRequestedLevel, MarketDataSubscriptionLevel.BidAskPrice) || (!_isPeriodicGenerationEnabled))
				{
					double bidPrice;
					double askPrice;
					lock (_randomPrice)
					{
						// With _priceCounter 1000, a spread draws bid from [-1000,1000) and ask
						// from [bid,1000). An outright uses [0,100000).
						int priceCounter = _priceCounter;
						int priceCounterReversed = -_priceCounter;
						if (_isNetChangeDispatcher)
						{
							// Next(-1,1) returns -1 or 0; on 0, both bounds become 0, so both
							// prices come out 0.
							if (_randomPrice.Next(-1, 1) == 0)
							{
								priceCounter = 0;
								priceCounterReversed = 0;
							}
						}
						else if (_instrumentType == TradingEntityType.Outright)
						{
							priceCounter *= 100;
							priceCounterReversed = 0;
						}
						int loopBase = _randomPrice.Next(priceCounterReversed, priceCounter);
						bidPrice = loopBase;
						askPrice = _randomPrice.Next(loopBase, priceCounter);
					}
					// A bid divisible by 3 keeps the previous bid and an ask divisible by 5 keeps
					// the previous ask. That can put bid above ask: new bid 300 keeps an old 450,
					// ask 320, and the swap gives bid 320 and ask 450.
					if ((((int) bidPrice) % 3 == 0) && (_lastQuoteData.BidPrice != InvalidPriceOrVolumeValue))
					{
						bidPrice = _lastQuoteData.BidPrice;
					}
					if ((((int) askPrice) % 5 == 0) && (_lastQuoteData.AskPrice != InvalidPriceOrVolumeValue))
					{
						askPrice = _lastQuoteData.AskPrice;
					}
					if (bidPrice > askPrice)
					{
						double tempPrice = bidPrice;
						bidPrice = askPrice;
						askPrice = tempPrice;
					}
					// Only the local copy changes here; the field is updated later by ApplyQuote.
					tmpQuoteData.ApplyAskPrice(askPrice);
					tmpQuoteData.ApplyBidPrice(bidPrice);

					++changesCount;
				}

				if (isForcedGeneration || SubscriptionLevelUtils.IsSubscribedToLevel(_lastRequestedLevel, MarketDataSubscriptionLevel.DomVolume) || (!_isPeriodicGenerationEnabled))
				{
					lock (_randomVolume)
					{
						// Explicit and reserve volumes are each 1 to 99 and combined is their sum.
						// The pairs use the prices in tmpQuoteData, which are the previous ones if
						// the price section was skipped.
						int volumeBid = _randomVolume.Next(1, 100);
						int volumeReserveBid = _randomVolume.Next(1, 100);
						int combinedVolumeBid = volumeBid + volumeReserveBid;
						PriceVolumePair bidPair = new PriceVolumePair(tmpQuoteData.BidPrice, combinedVolumeBid, volumeBid, volumeReserveBid);

						int volumeAsk = _randomVolume.Next(1, 100);
						int volumeReserveAsk = _randomVolume.Next(1, 100);
						int combinedVolumeAsk = volumeAsk + volumeReserveAsk;
						PriceVolumePair askPair = new PriceVolumePair(tmpQuoteData.AskPrice, combinedVolumeAsk, volumeAsk, volumeReserveAsk);

						tmpQuoteData.ApplyAsk(askPair);
						tmpQuoteData.ApplyBid(bidPair);
					}

					++changesCount;
				}

				if (isForcedGeneration || SubscriptionLevelUtils.IsSubscribedToLevel(_lastRequestedLevel, MarketDataSubscriptionLevel.TradedVolume) || (!_isPeriodicGenerationEnabled))
				{
					lock (_randomVolume)
					{
						// Traded volume is 0 to 99.
						tmpQuoteData.ApplyTradedVolume(_randomVolume.Next(100));
					}

					++changesCount;
				}

				if (isForcedGeneration || SubscriptionLevelUtils.IsSubscribedToLevel(_lastRequestedLevel, MarketDataSubscriptionLevel.OrdersPosition) || (!_isPeriodicGenerationEnabled))
				{
					lock (_randomOrdersPosition)
					{
						// Quarters of the range give unknown, flat, short or long. For example,
						// 0.6 with a drawn volume of 42 gives size -42 and "S42".
						double random = _randomOrdersPosition.NextDouble();
						if (random < 0.25)
						{
							tmpOrdersPositionData.Reset();
							tmpOrdersPositionData.PositionString = "Orders position is unknown.";
						}
						else if (random < 0.5)
						{
							tmpOrdersPositionData.PositionSize = 0;
							tmpOrdersPositionData.PositionString = String.Empty;
						}
						else
						{
							int volume = _randomOrdersPosition.Next(1, 100);
							if (random < 0.75)
							{
								tmpOrdersPositionData.PositionSize = -volume;
								tmpOrdersPositionData.PositionString = String.Format("S{0}", volume);
							}
							else
							{
								tmpOrdersPositionData.PositionSize = volume;
								tmpOrdersPositionData.PositionString = String.Format("L{0}", volume);
							}
						}
						generatePositionDescription(ref tmpOrdersPositionData);
					}

					++changesCount;
				}

				if (isForcedGeneration || isSubscribedToWorkignOrders() || (!_isPeriodicGenerationEnabled))
				{
					lock (_randomOrdersPosition)
					{
						// Each side is Unknown a quarter of the time; otherwise it gets size 1
						// (about 80%) or 0 and a single price 0 to 999.
						if (_randomOrdersPosition.NextDouble() < 0.25)
						{
							tmpWorkingBuyOrderData = WorkingOrdersData.Unknown;
						}
						else
						{
							int totalSize = _randomOrdersPosition.NextDouble() > 0.2 ? 1 : 0;
							int minPrice = _randomOrdersPosition.Next(0, 1000);
							tmpWorkingBuyOrderData = new WorkingOrdersData(totalSize, new double[] {minPrice});
							// The buy current price is either that price or the bid, while the
							// sell side always takes the ask.
							tmpWorkingBuyOrderData.SetCurrentPrice(_randomOrdersPosition.NextDouble() > 0.5 ? minPrice : tmpQuoteData.BidPrice);
						}

						if (_randomOrdersPosition.NextDouble() < 0.25)
						{
							tmpWorkingSellOrederData = WorkingOrdersData.Unknown;
						}
						else
						{
							int totalSize = _randomOrdersPosition.NextDouble() > 0.2 ? 1 : 0;
							int minPrice = _randomOrdersPosition.Next(0, 1000);
							tmpWorkingSellOrederData = new WorkingOrdersData(totalSize, new double[] {minPrice});
							tmpWorkingSellOrederData.SetCurrentPrice(tmpQuoteData.AskPrice);
						}
					}

				    ++changesCount;
				}
                }

			// Any generated section pushes all four values, each through its own apply method,
			// which takes _syncRoot again and raises only what differs.
			if (changesCount > 0)
			{
				ApplyQuote(tmpQuoteData);
				ApplyOrdersPosition(tmpOrdersPositionData);
				applyOrdersState(ref _workingBuyOrdersData, tmpWorkingBuyOrderData);
				applyOrdersState(ref _workingSellOrdersData, tmpWorkingSellOrederData);
			}
		}

		private bool isSubscribedToWorkignOrders()
		{
			// Needs both working-order states, not just one.
			return SubscriptionLevelUtils.IsSubscribedToLevel(_lastRequestedLevel, MarketDataSubscriptionLevel.BothWorkingOrderStates);
		}

		private void generatePositionDescription(ref OrdersPositionData positionData)
		{
			// Titles are set even for an unknown position, before the null-size check below.
			switch (_instrumentType)
			{
				case TradingEntityType.Outright:
					positionData.PositionTitle = "Position:";
					positionData.OutrightClearingPositionTitle = "Clearing Position:";
					break;
				case TradingEntityType.Spread:
					positionData.PositionTitle = "Spread Position:";
					positionData.OutrightClearingPositionTitle = "Outright Clearing Positions:";
					break;
				default:
					positionData.PositionTitle = String.Format("Position of {0}:", _instrumentType);
					positionData.OutrightClearingPositionTitle = 
						String.Format("Clearing Positions of {0}:", _instrumentType);
					break;
			}

			// The reset (unknown) branch leaves no size, so descriptions stay as they were.
			if (positionData.PositionSize == null)
				return;

			switch (_instrumentType)
			{
				case TradingEntityType.Outright:
					positionData.OutrightClearingPositionDescription = (String.Format("{0} {1} @ {2}", 
							"{Long/Short}", "{size}", "{price}")); 
					break;
				case TradingEntityType.Spread:
					positionData.OutrightClearingPositionDescription =
						(String.Format("{0}{1}{2}", "Long {size1} {leg1} @ {price1}", Environment.NewLine,
						"Short {size2} {leg2} @ {price2}"));
					break;
				default:
					positionData.OutrightClearingPositionDescription = 
						String.Format("Description of clearing positions of {0}", _instrumentType);
					break;
			}					

			// NoPosition overrides the clearing description set just above. Long or Short shows
			// the absolute size, so -42 as Short reads "Short 42 @ {price}".
			switch (positionData.PositionType)
			{
				case OrdersPositionType.NoPosition:
					positionData.PositionDescription = "No Position";
					positionData.OutrightClearingPositionDescription = 
						String.Format("No Position {0}", _symbol);
					break;
				case OrdersPositionType.Long:
				case OrdersPositionType.Short:
					positionData.PositionDescription =
						String.Format("{0} {1} @ {2}", positionData.PositionType,
									  (int) Math.Abs(positionData.PositionSize.Value), "{price}");
					break;
				default:
					positionData.PositionDescription = String.Format("Description of {0} type of position", 
						positionData.PositionType);
					break;
			}
		}

		#region Generator of price numbers

		/// <summary>
		/// Shared by every instance and timer thread; each generator is guarded by locking on
		/// itself, since Random is not thread-safe.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		private static readonly Random _randomPrice = new Random(DateTime.Now.Millisecond);
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		private static readonly Random _randomVolume = new Random(DateTime.Now.Millisecond);
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		private static readonly Random _randomInterval = new Random(DateTime.Now.Millisecond);
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		private static readonly Random _randomOrdersPosition = new Random(DateTime.Now.Millisecond);

		/// <summary>
		/// Next(3,5) returns 3 or 4, so the range becomes 1000 or 10000 for all instances at once.
		/// </summary>
		internal static void ResetPriceGenerator()
		{
			lock(_randomPrice)
				_priceCounter = (int) Math.Pow(10, _randomPrice.Next(3, 5));
		}

		/// <summary>
		/// Stays zero until ResetPriceGenerator runs.
		/// </summary>
		private static int _priceCounter;

		#endregion

		/// <summary>
		/// Marks a price that must not drive tick direction or be kept as a previous price.
		/// </summary>
		private const double InvalidPriceOrVolumeValue = 2147483648d;

		private readonly string _symbol;
		/// <summary>
		/// Guards the quote, position, working-order and level fields across caller and timer
		/// threads.
		/// </summary>
		private readonly object _syncRoot = new object();
 
		private QuoteData _lastQuoteData;
		private TradingPermissions _tradingPermissions = TradingPermissions.EntryAllowed | TradingPermissions.PlacingModifyingCancelingOrdersAllowed;
		private ChangeDirection _tickDirection;

		private bool _isPeriodicGenerationEnabled = true;
		/// <summary>
		/// Drives both the timer lifetime and which sections periodic generation fills.
		/// </summary>
		private MarketDataSubscriptionLevel _lastRequestedLevel;
		private Timer _timer;
		private EventHandler _bestBidAskPriceChanged;
		private EventHandler _bestBidAskVolumeChanged;
		private EventHandler _tradedVolumeChanged;
		private EventHandler _ordersPositionChanged;
		private EventHandler _workingOrdersStateChanged;

		private readonly TradingEntityType _instrumentType = TradingEntityType.Spread;
		private readonly bool _isNetChangeDispatcher;

		private OrdersPositionData _ordersPosition = OrdersPositionData.UnknownPosition;

		private WorkingOrdersData _workingBuyOrdersData = WorkingOrdersData.Unknown;
		private WorkingOrdersData _workingSellOrdersData = WorkingOrdersData.Unknown;
	}
}
