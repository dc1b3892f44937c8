/*
 * Stands in for a trading entity in the preview, exposing quote dispatchers built from the given
 * symbols and fixed answers for every other member. The constructor creates native, net-change and
 * synthetic dispatchers, plus a mixed one only for explicit spread futures, and primes each from
 * the model's periodic-generation flag. When that flag is on, each instance gets a timer that now
 * and then re-rolls the trading permissions of its dispatchers, drawing from one static Random
 * shared by all instances under a lock. Trading-mode calls and Dispose do nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Timers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using Timer = System.Timers.Timer;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Preview")]
	internal class MockTradingEntity : ITradingEntity
	{
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "Preview")]
		internal MockTradingEntity(
		    MockSpreadMatrixModel model,
		    TradingEntityType type,
		    string displayName,
		    string symbol,
		    string contractSuffix,
		    string syntheticSpreadSymbol)
		{
		    QUAREVIAUtils.VerifyArgumentNotNull(model, "model");
		    QUAREVIAUtils.VerifyArgumentNotNull(displayName, "displayName");
		    QUAREVIAUtils.VerifyArgumentNotNull(symbol, "symbol");
		    QUAREVIAUtils.VerifyArgumentNotNull(contractSuffix, "contractSuffix");
		    QUAREVIAUtils.VerifyArgumentNotNull(syntheticSpreadSymbol, "syntheticSpreadSymbol");

		    this._type = type;
		    this._model = model;
		    this._symbol = symbol;
		    this._contractSuffix = contractSuffix;
		    // Interlocked.Increment on the static counter gives each instance, on any thread, a
		    // distinct id starting at 1; the third entity created gets 3.
		    this._tradingEntityId = Interlocked.Increment(ref _tradingEntityIds);

		    // Only explicit spread futures get a mixed dispatcher; for every other type
		    // MixedQuoteDispatcher returns null, and the permission re-roll passes over it through
		    // its null check.
		    if (type == TradingEntityType.ExplicitSpreadFutures)
		    {
		        _mixedQuoteDispatcher = initialize(new MockQuoteDispatcher(syntheticSpreadSymbol), model);
		    }
		    else
		    {
		        _mixedQuoteDispatcher = null;
		    }
		    // The synthetic dispatcher uses the same synthetic spread symbol as the mixed one,
		    // while native and net-change are built from the entity's own symbol and type.
		    _syntheticQuoteDispatcher = initialize(new MockQuoteDispatcher(syntheticSpreadSymbol), model);
		    _nativeQuoteDispatcher = initialize(new MockQuoteDispatcher(symbol, type), model);
		    _netChangeQuoteDispatcher = initialize(new MockQuoteDispatcher(symbol, type, true), model);
		    // No timer exists when generation is off at construction, so such an entity never
		    // changes its permissions.
		    if (model.IsPeriodicGenerationEnabled)
		    {
		        _timer = new Timer();
		        _timer.Elapsed += timer_Elapsed;
		        // Random.Next excludes its upper bound, so each entity's interval is fixed once
		        // somewhere between 500 and 1999 ms.
		        _timer.Interval = _randomInterval.Next(500, 2000);
		        _timer.Enabled = true;
		    }
		}

		protected MockSpreadMatrixModel Model
		{
		    get { return _model; }
		}

		#region ITradingEntity Members

		TradingEntityType ITradingEntity.Type
		{
		    get { return _type; }
		}

		public IQuoteDispatcher NativeQuoteDispatcher
		{
			get { return _nativeQuoteDispatcher; }
		}

		public IQuoteDispatcher SyntheticQuoteDispatcher
		{
			get { return _syntheticQuoteDispatcher; }
		}

		public IQuoteDispatcher MixedQuoteDispatcher
		{
			get { return _mixedQuoteDispatcher; }
		}

		public IQuoteDispatcher NetChangeQuoteDispatcher
		{
			get { return _netChangeQuoteDispatcher; }
		}

		/// <summary>
		/// Each read builds a new MockTradingDataDispatcher, so two reads never return the same
		/// object.
		/// </summary>
		public ITradingDataDispatcher NativeTradingDataDispatcher
		{
			get { return new MockTradingDataDispatcher(); }
		}

		public ITradingDataDispatcher SyntheticTradingDataDispatcher
		{
			get { return new MockTradingDataDispatcher(); }
		}

		public bool IsUserEnteredNetChange
		{
			get { return false; }
		}

		public int TradingEntityId
		{
			get { return _tradingEntityId; }
		}

		public string Symbol
		{
			get { return _symbol; }
		}

		public string ContractSuffix
		{
			get { return _contractSuffix; }
		}

		InstrumentTypes ITradingEntity.InstrumentType
		{
			get
			{
				return InstrumentTypes.AllDualLegs;
			}
		}

		public bool IsDataInRequest { get; } = false;

		public event EventHandler<EventArgs> IsDataInRequestChanged;

		public void SetTradingMode()
		{
		}

		public void ResetTradingMode()
		{
		}

		public event EventHandler MetadataChanged;

		public event EventHandler<EventArgs> SymbolsResolutionFinished;

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// Copies the model's generation flag onto the dispatcher; when generation is off,
		/// ApplySampleQuote is called once here instead. Returns null only for a null input.
		/// </summary>
		private static MockQuoteDispatcher initialize(MockQuoteDispatcher quoteDispatcher, MockSpreadMatrixModel model)
		{
		    if (quoteDispatcher == null)
		    {
		        return null;
		    }
		    quoteDispatcher.IsPeriodicGenerationEnabled = model.IsPeriodicGenerationEnabled;
		    if (!model.IsPeriodicGenerationEnabled)
		    {
		        quoteDispatcher.ApplySampleQuote();
		    }

		    return quoteDispatcher;
		}

		/// <summary>
		/// The flag is checked again on every tick, so clearing it on the model stops permission
		/// changes while the timer keeps firing.
		/// </summary>
		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
		    if (_model.IsPeriodicGenerationEnabled)
		    {
		        changeTradingEnablement();
		    }
		}

		private static void generateTradingPermissions(IQuoteDispatcher quoteDispatcher)
		{
		    if (quoteDispatcher == null)
		    {
		        return;
		    }
		    // Next() % 10 gives 0 to 9: 1 makes bid tradable, 2 ask, 3 both, and the other seven
		    // values, 0 and 4 to 9, make the dispatcher untradable.
		    switch (_randomInterval.Next() % 10)
		    {
		        case 1:
		            {
		                quoteDispatcher.TradingPermissions = TradingPermissions.IsBidTradable;
		                break;
		            }
		        case 2:
		            {
		                quoteDispatcher.TradingPermissions = TradingPermissions.IsAskTradable;
		                break;
		            }
		        case 3:
		            {
		                quoteDispatcher.TradingPermissions = TradingPermissions.IsBidTradable | TradingPermissions.IsAskTradable;
		                break;
		            }
		        default:
		            {
		                quoteDispatcher.TradingPermissions = TradingPermissions.Untradable;
		                break;
		            }
		    }
		}

		private void changeTradingEnablement()
		{
		    // Random is not thread-safe and Elapsed is raised on thread-pool threads, so the ticks
		    // of every instance serialize on this lock around the shared generator.
		    lock (_randomInterval)
		    {
		        // Roughly one tick in ten changes anything; then all four dispatchers are
		        // re-rolled independently.
		        if (_randomInterval.NextDouble() < 0.1)
		        {
		            generateTradingPermissions(_syntheticQuoteDispatcher);
		            generateTradingPermissions(_nativeQuoteDispatcher);
		            generateTradingPermissions(_netChangeQuoteDispatcher);
		            generateTradingPermissions(_mixedQuoteDispatcher);
		        }
		    }
		}

		private readonly TradingEntityType _type;
		private readonly MockSpreadMatrixModel _model;
		private readonly string _symbol;
		private readonly string _contractSuffix;
		private readonly int _tradingEntityId;
		private readonly Timer _timer;
		private readonly MockQuoteDispatcher _nativeQuoteDispatcher;
		private readonly MockQuoteDispatcher _netChangeQuoteDispatcher;
		private readonly MockQuoteDispatcher _syntheticQuoteDispatcher;
		private readonly MockQuoteDispatcher _mixedQuoteDispatcher;

		/// <summary>
		/// Seeded from the current millisecond, a value from 0 to 999, and shared by all instances.
		/// </summary>
		private static readonly Random _randomInterval = new Random(DateTime.Now.Millisecond);
		private static int _tradingEntityIds = 0;
	}
}
