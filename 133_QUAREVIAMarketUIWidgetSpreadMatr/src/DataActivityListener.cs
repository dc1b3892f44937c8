using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using System.ComponentModel;
using System;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	//0042549: [SMTX] Activity filter for Outrights (I'), (Prices, Traded Volume)
	internal class DataActivityListener
	{
		//////////////////////////////////////////////////////////////////////////
		// Public.

		public DataActivityListener()
		{
			// Starting without a model installs a single commodity with an empty name and no
			// contracts; StartListen treats that key as "nothing to watch".
			Initialize(null, null);
		}

		public bool IsPriceListened
		{
			// Both flag checks test the bit itself, so a filter may carry price and traded volume
			// at once.
			get { return (_filter & DataActivityFilters.PriceFilter) == DataActivityFilters.PriceFilter; }
		}

		public bool IsTradedVolumeListened
		{
			get { return (_filter & DataActivityFilters.TradedVolumeFilter) == DataActivityFilters.TradedVolumeFilter; }
		}

		public bool IsActivityListened
		{
			get { return _filter != DataActivityFilters.EmptyFilter; }
		}

		public DataActivityFilters Filter
		{
			get { return _filter; }
			// Changing the filter while running would leave dispatchers subscribed under the old
			// flags, so it is refused until StopListen.
			set { checkRunning(); _filter = value; }
		}

		public bool IsRunning
		{
			get { return _isRunning; }
		}

		public IDictionary<string, IList<int>> ActiveMonthIndices
		{
			get
			{
				//Business logic demands ActiveMonthIndices be empty dictionary rather than null if listening is running.
				return _activeMonthIndices;
			}
		}

		//Though current widget design do not require to bring the property, it might be necessary in the future,
		//Currently this property used fir unit tests.
		public IDictionary<string, IList<int>> ConfiguredMonthIndices
		{
			get { return _configuredMonthIndices; }
			set
			{
				checkRunning();
				// A null map is rejected outright; a map that omits a commodity is tolerated and
				// logged below.
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");

				Log.Info(getLogMessage("ConfiguredMonthIndices", "Setter is called."));

				//Though the Widget apparently initializes any data associated
				//with a new commodity before making an actual filter change request
				//we refer to appointment of AllContracts to avoid possible null
				//exception and operate with empty set instead.
				foreach (var contractEntry in _allModelContracts)
				{
					var commodity = contractEntry.Key;
					IList<int> monthIndices;
					if (value.TryGetValue(commodity, out monthIndices))
					{
						var validatedIndices = validateMonthIndices(monthIndices, commodity, contractEntry.Value);

						// The sorted order is relied on later: addToSortedList inserts into the
						// active list by position, which assumes ascending order.
						validatedIndices.Sort();	//We need the collection be sorted for performance optimization.

						_configuredMonthIndices[commodity] = validatedIndices;
					}
					else
					{
						//If there is no particular month indices for the commodity, the commodity
						//won't be filtered and ALL of its months considered as active.
						reportError("ConfiguredMonthIndices", "Applied value has no month indices for expected commodity '{0}'.",
							commodity);
						// An empty list means the commodity has no month filter at all, not that
						// no month is shown.
						_configuredMonthIndices[commodity] = new List<int>();
					}
				}
				// Active indices from a previous run no longer match the new configuration and are
				// rebuilt by StartListen.
				_activeMonthIndices.Clear();
			}
		}

		//Unit tests allow to initialize DataActivityListener before start listening so that to avoid all primary Framework validation
		//when dispatchers will be extracted data from model. 
		public void Initialize(ISpreadMatrixModel model, ISynchronizeInvoke syncInvoke)
		{
			checkRunning();

			// Logging must not fail when no model or expression info is present, so a placeholder
			// is printed instead.
			var expression = (model == null || model.SpreadExpressionInfo == null) ? "<null>" : model.SpreadExpressionInfo.ProposedExpression;
			Log.Info(getLogMessage("Initialize", "Model Expression: '{0}'.", expression));

			_syncInvoke = syncInvoke;
			_model = model;

			//For some reasons the model expected to be null!
			if (model == null)
			{
				_allModelContracts = new Dictionary<string, IList<IContractInfo>>(1);
				// Capacity 1 fits the single empty-name commodity; forEachMonth and
				// startWhenActivityIsListened index this map by commodity, so every configured key
				// must exist here.
				_allModelContracts.Add(string.Empty, new List<IContractInfo>());
			}
			else
				_allModelContracts = model.Contracts;


			// Reinitializing drops every previous filter; each commodity restarts with an empty
			// list, meaning unfiltered.
			_configuredMonthIndices.Clear();
			foreach (var commodity in _allModelContracts.Keys)
			{
				//add Empty Array BLL:  Filters are to start, NOT ADD ANY. When Months change, old filters must me cleared.
				_configuredMonthIndices.Add(commodity, new List<int>());
			}
		}

		public void StartListen()
		{
			lock (_syncObj)
			{
				checkRunning();

				Log.Info(getLogMessage("StartListen", "Data Activity Filter: '{0}'.", _filter));

				_isRunning = true;
				// Both result maps are emptied before either start path, because those paths use
				// Add and would throw on a leftover key.
				_activeMonthIndices.Clear();

				//Initialize() implies providing EMPTY contracts collection if there is no model. 
				//To skip any additional execution, we rely upon presence of an empty name commodity and empty indices collection.
				_inactiveMonthIndices.Clear();
				// With no model there are no dispatchers to subscribe to, so the empty-name
				// commodity forces the plain path even when activity is listened.
				if (IsActivityListened && !_allModelContracts.ContainsKey(string.Empty))
				{
					startWhenActivityIsListened();
				}
				else
				{
					startWhenActivityIsNotListened();
				}

				// Raised once on every start so subscribers get the initial active set, even if it
				// is unchanged.
				OnActiveMonthsChanged();
			}
		}

		public void StopListen()
		{
			lock (_syncObj)
			{
				if (_isRunning)
				{
					Log.Info(getLogMessage("StopListen", "Stopping."));

					// Every month still waiting for activity holds event handlers on its
					// dispatcher; they are detached here so the dispatcher does not keep calling a
					// stopped listener.
					forEachMonth(_inactiveMonthIndices, unsubscribeFromAllDataAndAdjustSubscription);
					_inactiveMonthIndices.Clear();
				}

				// Handlers are dropped even when the listener was not running, so no stale
				// subscriber survives a stop.
				ActiveMonthsChanged = null; //To prevent any attempt to work with closed SpreadMatrixWidget after StopListen invocation (MOD-11127)
				_isRunning = false;
			}
		}

		//To remove month from "inactive" collection because it turned to "active", but lost attached data (BestPrice and/or TradedVolume changed).
		public void RemoveMonth(string monthCommodity, int monthIndex)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(monthCommodity, "monthCommodity");
			lock (_syncObj)
			{
				Log.Info(getLogMessage("RemoveMonth", "Started. Commodity: '{0}'. Month Index: '{1}'.", monthCommodity, monthIndex));

				//We just unsubscribe from month data in the collection that needs to be deleted.
				//We do not care if DataActivityListener attached to the widget that uses the month that 
				//recently turned to "off" as still "live" month in "ActiveMonthIndices" collection.
				//DataActivityListener emits "event" and Widget SpreadMatrix makes the decision to 
				//prolong subscription in UI or revoke it. If month has been removed from the collection, 
				//lack of subscription is not critical.
				IList<int> indices;
				// The dispatcher is unsubscribed only when the month was still waiting; an active
				// month holds no handlers.
				if (_inactiveMonthIndices.TryGetValue(monthCommodity, out indices) && indices.Remove(monthIndex))
				{
					//When month is turned to "active", but after that needs to be unsubscribed from data,
					//its dispatcher will be absent in "inactiveMonths", however, we use known index to 
					//find the dispatcher.
					var dispatcher = _model.GetOutright(_allModelContracts[monthCommodity][monthIndex]).NativeQuoteDispatcher;
					unsubscribeFromAllDataAndAdjustSubscription(dispatcher);
				}

				//If "month" is out of Active Filter Scope - make no further actions and exit.
				bool activeMonthsChanged = false;
				IList<int> activeIndices;
				if (_activeMonthIndices.TryGetValue(monthCommodity, out activeIndices))
				{
					// Only a real removal from the active list counts as a change worth
					// announcing.
					activeMonthsChanged = activeIndices.Remove(monthIndex);
				}


				//To prevent indices mismatch (not to remove previous months when new month is added)
				//synchronize both collections (either _configuredMonthIndices or _activeMonthIndices)
				//If _activeMonthIndices - indices were removed, the difference will be nullified here.
				//If _configuredMonthIndices - active indices recalculated again and might be tidy.
				IList<int> configuredMonthIndices;
				if (_configuredMonthIndices.TryGetValue(monthCommodity, out configuredMonthIndices) &&
					 (! object.ReferenceEquals(configuredMonthIndices, activeIndices)))
				{
						configuredMonthIndices.Remove(monthIndex);
				}

				//If no month was active at the moment of widget initialization, but in a while active month is added to the widget,
				//then filters MUST be recalculated, because we assume all months with empty active indices are active 
				//and filtered out at the same time (if inactiveMonthIndices sets are empty).
				if (activeMonthsChanged)
				{
					// The event is raised under the lock, so handlers that call back into this
					// listener from another thread can deadlock.
					OnActiveMonthsChanged();
				}

				Log.Info(getLogMessage("RemoveMonth", "Finished."));
			}
		}

		public event EventHandler<EventArgs> ActiveMonthsChanged;

		//////////////////////////////////////////////////////////////////////////
		// Internal and private methods.

		protected void OnActiveMonthsChanged()
		{
			var tempEvent = ActiveMonthsChanged;
			if (tempEvent != null)
			{
				// Handlers run on the widget's thread when a synchronizing object is supplied;
				// Invoke blocks the caller until they finish.
				if (_syncInvoke != null && _syncInvoke.InvokeRequired)
				{
					_syncInvoke.Invoke(tempEvent, new object[] { this, EventArgs.Empty });
				}
				else
				{
					tempEvent(this, EventArgs.Empty);
				}
			}
		}

		private static string getLogMessage(string methodName, string messageFormat, params object[] args)
		{
			string message = string.Format(messageFormat, args);
			return string.Format("[DataActivityListener.{0}]: {1}", methodName, message);
		}

		private static void reportError(string methodName, string messageFormat, params object[] args)
		{
			//"Log.Error()" does not throw an exception. Use this method to avoid exception throwing
			Log.Error(getLogMessage(methodName, messageFormat, args));
		}

		//0038768: [STMX] No error message in log when filter applied (error in one of ATP custom filters), the filter do not apply behavior
		private static List<int> validateMonthIndices(IList<int> monthIndices, string commodity, IList<IContractInfo> contracts)
		{
			if (monthIndices == null)
			{
				reportError("validateMonthIndices", "Null collection of month indices is applied as filter for  commodity '{0}'.",
					commodity);
				return new List<int>();
			}

			var result = new List<int>(monthIndices.Count);
			foreach (var monthIndex in monthIndices)
			{
				if (validateMonthIndex(monthIndex, commodity, contracts))
				{
					//0039307: [SMTX] Duplication in list of months during the process of data filtration 
					if (result.Contains(monthIndex))
					{
						reportError("validateMonthIndices", "Duplicated month index '{0}' is applied as filter for commodity '{1}'.",
									   monthIndex, commodity);
					}
					else
					{
						result.Add(monthIndex);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// An empty or null commodity name is the no-model placeholder, which has no contracts, so
		/// the range check is skipped for it.
		/// </summary>
		private static bool validateMonthIndex(int monthIndex, string commodity, IList<IContractInfo> contracts)
		{
			if (monthIndex < 0)
			{
				reportError("validateMonthIndex", "Negative month index '{0}' is applied as filter for  commodity '{1}'.",
					monthIndex, commodity);
				return false;
			}

			if (string.IsNullOrEmpty(commodity))
			{
				//Using indices for some months of commodity does not make sense because there are no months for the commodity in the model.
				//So information about particular commodity is skipped for their further analysis.
				return true;
			}

			if (monthIndex >= contracts.Count)
			{
				reportError("validateMonthIndex", "Out of range index '{0}' is applied as filter for commodity '{1}' " +
					"with number of contracts '{2}'.", monthIndex, commodity, contracts.Count);
				return false;
			}

			return true;
		}

		private static void addToSortedList(List<int> list, int item)
		{
			// Finds the first element greater than the item; inserting there keeps an ascending
			// list ascending, e.g. 5 into [2,4,7] gives [2,4,5,7].
			Predicate<int> predicate = delegate (int comparedItem) { return item < comparedItem; };

			var index = list.FindIndex(predicate);
			if (index == -1)
			{
				list.Add(item);
			}
			else
			{
				list.Insert(index, item);
			}
		}

		private void forEachMonth(IEnumerable<KeyValuePair<string, IList<int>>> monthIndices, Action<IQuoteDispatcher> action)
		{
			foreach (var commodityMonthIndices in monthIndices)
			{
				// Throws if a commodity in the given map is missing from the model contracts.
				var contracts = _allModelContracts[commodityMonthIndices.Key];
				foreach (var monthIndex in commodityMonthIndices.Value)
				{
					action(_model.GetOutright(contracts[monthIndex]).NativeQuoteDispatcher);
				}
			}
		}

		private void startWhenActivityIsNotListened()
		{
			//One simple assignment command instead of A LOT OF different business logic if-cases.
			//Use configured indices as INITIAL "active"
			foreach (var entry in _configuredMonthIndices)
			{
				// The configured list objects are shared, not copied, so edits to one map show in
				// the other.
				_activeMonthIndices.Add(entry.Key, entry.Value);
			}
		}

		private void startWhenActivityIsListened()
		{
			Log.Info(getLogMessage("startWhenActivityIsListened", "Started."));
			foreach (var commodityIndices in _configuredMonthIndices)
			{
				var allContractsOfCommodity = _allModelContracts[commodityIndices.Key];
				var indices = commodityIndices.Value;
				var activeIndices = new List<int>(indices.Count);
				var inactiveIndices = new List<int>(indices.Count);

				foreach (var monthIndex in indices)
				{
					// Indices are validated again here because the configured lists can come from
					// Initialize without passing the setter.
					if (!validateMonthIndex(monthIndex, commodityIndices.Key, allContractsOfCommodity))
					{
						continue;
					}

					var contract = allContractsOfCommodity[monthIndex];
					var dispatcher = _model.GetOutright(contract).NativeQuoteDispatcher;
					// A month already active gets no subscription; only inactive months are
					// watched for their first price or volume.
					if (isActiveMonth(dispatcher))
					{
						activeIndices.Add(monthIndex);
					}
					else
					{
						if (IsPriceListened)
						{
							dispatcher.BestBidAskPriceChanged += dispatcher_BestBidAskPriceChanged;
						}
						if (IsTradedVolumeListened)
						{
							dispatcher.TradedVolumeChanged += dispatcher_TradedVolumeChanged;
						}
						inactiveIndices.Add(monthIndex);
					}
				}

				_activeMonthIndices.Add(commodityIndices.Key, activeIndices);
				_inactiveMonthIndices.Add(commodityIndices.Key, inactiveIndices);
			}

			// Runs after all handlers are attached so every dispatcher's subscription reflects its
			// new listeners.
			forEachMonth(_inactiveMonthIndices, adjustSubscription);

			Log.Info(getLogMessage("startWhenActivityIsListened", "Finished."));
		}

		private void unsubscribeFromAllDataAndAdjustSubscription(IQuoteDispatcher dispatcher)
		{
			unsubscribeFromPrice(dispatcher);
			unsubscribeFromTradedVolume(dispatcher);
			adjustSubscription(dispatcher);
		}

		private static void adjustSubscription(IQuoteDispatcher dispatcher)
		{
			dispatcher.AdjustSubscription();
		}

		private void unsubscribeFromTradedVolume(IQuoteDispatcher dispatcher)
		{
			dispatcher.TradedVolumeChanged -= dispatcher_TradedVolumeChanged;
		}

		private void unsubscribeFromPrice(IQuoteDispatcher dispatcher)
		{
			dispatcher.BestBidAskPriceChanged -= dispatcher_BestBidAskPriceChanged;
		}

		private void dispatcher_TradedVolumeChanged(object sender, EventArgs e)
		{
			onDispatcherDataChanged(sender as IQuoteDispatcher, isActiveTradeVolume, unsubscribeFromTradedVolume, unsubscribeFromPrice);
		}

		private void dispatcher_BestBidAskPriceChanged(object sender, EventArgs e)
		{
			onDispatcherDataChanged(sender as IQuoteDispatcher, isActivePrice, unsubscribeFromPrice, unsubscribeFromTradedVolume);
		}

		private void onDispatcherDataChanged(IQuoteDispatcher dispatcher, Predicate<IQuoteDispatcher> isDataActivePredicate,
			Action<IQuoteDispatcher> unsubscribeFromChangedDataAction, Action<IQuoteDispatcher> unsubscribeFromAllDataAction)
		{
			var monthTurnedActive = false;
			var monthHandled = false;
			lock (_syncObj)
			{
				// A change in data that is still not active leaves the month waiting and all its
				// handlers in place.
				if (dispatcher == null || (!isDataActivePredicate(dispatcher)))
				{
					return;
				}

				foreach (var entry in _inactiveMonthIndices)
				{
					var indices = entry.Value;
					var index = -1;
					foreach (var monthIndex in indices)
					{
						++index;
						if (_model.GetOutright(_allModelContracts[entry.Key][monthIndex]).NativeQuoteDispatcher != dispatcher)
						{
							continue;
						}

						//Unsubscribe from only changed data and wait for the rest of any previously subscribed data change to determine the month activity
						unsubscribeFromChangedDataAction(dispatcher);

						//We will confirm or deny the activity. If the dispatcher Gets active statuse let's indicate the change.
						var isActiveMonthIncreased = false;
						if (isActiveMonth(dispatcher))
						{
							//If the month is active - then all data associated with it can be unsubscribed.
							//...do not work with traded vol. and prices, because they will not be updated after adjustSubscription()
							unsubscribeFromAllDataAction(dispatcher);
							indices.RemoveAt(index);
							// The cast assumes the active list is a List<int>;
							// startWhenActivityIsListened always creates one.
							addToSortedList((List<int>)_activeMonthIndices[entry.Key], monthIndex);

							if (indices.Count == 0)
							{
								_inactiveMonthIndices.Remove(entry.Key);
								if (_inactiveMonthIndices.Count == 0)
								{
									// With nothing left to watch the listener marks itself
									// stopped; this also lets the filter be reconfigured without
									// calling StopListen.
									_isRunning = false; //Optimization, There are no more inactive indices to listen Price and Traded Volume changes.
								}
							}

							isActiveMonthIncreased = true;
						}

						//If the month is active - then after the loop adjustSubscription() implied,
						//otherwise dispatcher should be renewed.
						dispatcher.AdjustSubscription();

						monthTurnedActive = isActiveMonthIncreased;
						monthHandled = true;
						// A dispatcher appears at most once in the inactive lists, and the loop
						// must end because indices was just modified while being enumerated.
						break;
					}
					if (monthHandled)
					{
						break;
					}
				}
			}

			//Notify any listener that month has turned active, outside the lock.
			if (monthTurnedActive)
			{
				OnActiveMonthsChanged();
			}
		}

		private bool isActiveTradeVolume(IQuoteDispatcher dispatcher)
		{
			// An unlistened kind of data counts as active, so isActiveMonth only tests the flags
			// that are enabled.
			var result = true;
			if (IsTradedVolumeListened)
			{
				result = dispatcher.TotalTradedVolume > decimal.Zero;
			}
			return result;
		}

		private bool isActivePrice(IQuoteDispatcher dispather)
		{
			var result = true;
			if (IsPriceListened)
			{
				// A month counts as priced when either side, ask or bid, holds a valid price.
				result = PriceVolumePair.IsValidPrice(dispather.AskPrice) || PriceVolumePair.IsValidPrice(dispather.BidPrice);
			}
			return result;
		}

		private bool isActiveMonth(IQuoteDispatcher dispather)
		{
			//Use lazy evaluations to value only on "IsActiveXXX" on-off flag.
			return isActivePrice(dispather) && isActiveTradeVolume(dispather);
		}

		private void checkRunning()
		{
			QUAREVIAUtils.Verify(!_isRunning, "Stop Activity Listener component before its reconfiguration!");
		}

		private DataActivityFilters _filter;

		private IDictionary<string, IList<IContractInfo>> _allModelContracts;
		private IDictionary<string, IList<int>> _configuredMonthIndices = new Dictionary<string, IList<int>>();
		private IDictionary<string, IList<int>> _activeMonthIndices = new Dictionary<string, IList<int>>();
		private IDictionary<string, IList<int>> _inactiveMonthIndices = new Dictionary<string, IList<int>>();

		private ISynchronizeInvoke _syncInvoke;
		private ISpreadMatrixModel _model;

		private bool _isRunning;
		private object _syncObj = new object();
	}
}
