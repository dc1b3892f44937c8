// Stand-in for the native host application (not part of this code and not rebuilt): the host's market
// data, read from Config/MarketData.csv; its quotes move on a timer as a live feed's do, and the host
// keeps the prices it has seen since it started, from which it builds bars.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// One instrument of the host's market data: a future, an FX pair or an option of a series.
    /// </summary>
    public sealed class HostInstrument
    {
        /// <summary>The symbol the user types and the host resolves.</summary>
        public string Symbol { get; internal set; }
        /// <summary>Future, Fx or Option.</summary>
        public string Kind { get; internal set; }
        public string Description { get; internal set; }
        public string Exchange { get; internal set; }
        public double TickSize { get; internal set; }
        public double Last { get; internal set; }
        /// <summary>The last price's move at the last tick of the quotes (0 before the first).</summary>
        public double Change { get; internal set; }
        public double Bid { get; internal set; }
        public double Ask { get; internal set; }
        public long Volume { get; internal set; }
        public double High { get; internal set; }
        public double Low { get; internal set; }
        /// <summary>The session's opening price (futures and FX pairs).</summary>
        public double Open { get; internal set; }
        /// <summary>The previous day's settlement price (futures and FX pairs).</summary>
        public double Settlement { get; internal set; }
        /// <summary>The volume at the best bid and at the best ask.</summary>
        public long BidSize { get; internal set; }
        public long AskSize { get; internal set; }
        /// <summary>The underlying's symbol of an option, else null.</summary>
        public string Underlying { get; internal set; }
        /// <summary>The expiry, or DateTime.MinValue where there is none.</summary>
        public DateTime Expiry { get; internal set; }
        public double Strike { get; internal set; }
        /// <summary>True for a call, false for a put (options only).</summary>
        public bool IsCall { get; internal set; }

        /// <summary>True for an option of a series.</summary>
        public bool IsOption
        {
            get { return Underlying != null; }
        }
    }

    /// <summary>
    /// A bar of an instrument's prices: its start and its open, high, low and close.
    /// </summary>
    public sealed class HostBar
    {
        public DateTime StartUtc { get; internal set; }
        public double Open { get; internal set; }
        public double High { get; internal set; }
        public double Low { get; internal set; }
        public double Close { get; internal set; }
    }

    /// <summary>
    /// The instruments of Config/MarketData.csv by symbol; <see cref="Start"/> moves the quotes of the
    /// futures and FX pairs by a tick or two at each interval and raises <see cref="QuotesChanged"/>.
    /// The last prices of the futures and FX pairs are kept with their times from the start on
    /// (the file's last price first), and <see cref="GetBars"/> builds bars of them.
    /// </summary>
    public sealed class HostMarketData : IDisposable
    {
        private readonly Dictionary<string, HostInstrument> _instruments = new Dictionary<string, HostInstrument>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<HostInstrument, List<KeyValuePair<DateTime, double>>> _prices = new Dictionary<HostInstrument, List<KeyValuePair<DateTime, double>>>();
        private readonly List<HostInstrument> _ordered = new List<HostInstrument>();
        private readonly Random _random = new Random(17);
        private readonly object _sync = new object();
        private Timer _timer;

        /// <summary>
        /// Reads the instruments of the file (lines starting with ';' are comments).
        /// </summary>
        public HostMarketData(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] f = line.Split(',');
                var instrument = new HostInstrument
                {
                    Symbol = f[0].Trim(), Kind = f[1].Trim(), Description = f[2].Trim(), Exchange = f[3].Trim(),
                    TickSize = number(f[4]), Last = number(f[5]), Bid = number(f[6]), Ask = number(f[7]),
                    Volume = (long)number(f[8]), High = number(f[9]), Low = number(f[10]),
                    Underlying = f[11].Trim().Length == 0 ? null : f[11].Trim(),
                    Expiry = f[12].Trim().Length == 0 ? DateTime.MinValue : DateTime.ParseExact(f[12].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Strike = number(f[13]), IsCall = f[14].Trim() == "C", Open = number(f[15]),
                    Settlement = number(f[16]), BidSize = (long)number(f[17]), AskSize = (long)number(f[18]),
                };
                _instruments[instrument.Symbol] = instrument;
                _ordered.Add(instrument);
                if (!instrument.IsOption && instrument.TickSize > 0)
                {
                    _prices[instrument] = new List<KeyValuePair<DateTime, double>> { new KeyValuePair<DateTime, double>(DateTime.UtcNow, instrument.Last) };
                }
            }
        }

        /// <summary>Raised on the timer's thread with the instruments whose quotes moved.</summary>
        public event EventHandler<HostQuotesChangedEventArgs> QuotesChanged;

        /// <summary>Every instrument, in the file's order.</summary>
        public IList<HostInstrument> Instruments
        {
            get { return _ordered.AsReadOnly(); }
        }

        /// <summary>The instrument of that symbol, or null for a symbol the host does not know.</summary>
        public HostInstrument Find(string symbol)
        {
            HostInstrument instrument;
            return symbol != null && _instruments.TryGetValue(symbol.Trim(), out instrument) ? instrument : null;
        }

        /// <summary>The options whose underlying is that symbol, by expiry and strike (calls before puts).</summary>
        public IList<HostInstrument> GetOptions(string underlying)
        {
            return _ordered.Where(i => i.IsOption && string.Equals(i.Underlying, underlying, StringComparison.OrdinalIgnoreCase))
                .OrderBy(i => i.Expiry).ThenBy(i => i.Strike).ThenBy(i => i.IsCall ? 0 : 1).ToList();
        }

        /// <summary>
        /// The bars of <paramref name="minutes"/> minutes of the prices the host has seen of the
        /// instrument, oldest first, each starting at a whole multiple of the interval; none for an
        /// instrument whose prices do not move (an option).
        /// </summary>
        public IList<HostBar> GetBars(HostInstrument instrument, int minutes)
        {
            var bars = new List<HostBar>();
            long ticks = TimeSpan.FromMinutes(Math.Max(1, minutes)).Ticks;
            lock (_sync)
            {
                List<KeyValuePair<DateTime, double>> prices;
                if (instrument == null || !_prices.TryGetValue(instrument, out prices))
                {
                    return bars;
                }

                foreach (KeyValuePair<DateTime, double> price in prices)
                {
                    var start = new DateTime(price.Key.Ticks - price.Key.Ticks % ticks, DateTimeKind.Utc);
                    HostBar bar = bars.Count == 0 ? null : bars[bars.Count - 1];
                    if (bar == null || bar.StartUtc != start)
                    {
                        bars.Add(new HostBar { StartUtc = start, Open = price.Value, High = price.Value, Low = price.Value, Close = price.Value });
                        continue;
                    }

                    bar.High = Math.Max(bar.High, price.Value);
                    bar.Low = Math.Min(bar.Low, price.Value);
                    bar.Close = price.Value;
                }
            }
            return bars;
        }

        /// <summary>Moves the quotes every <paramref name="intervalMilliseconds"/>.</summary>
        public void Start(int intervalMilliseconds)
        {
            lock (_sync)
            {
                if (_timer == null)
                {
                    _timer = new Timer(state => Tick(), null, intervalMilliseconds, intervalMilliseconds);
                }
            }
        }

        /// <summary>
        /// Moves the last price of each future and FX pair by -2..2 ticks, keeps bid and ask a tick
        /// around it, adds to the volume, widens high and low, and raises <see cref="QuotesChanged"/>.
        /// </summary>
        public void Tick()
        {
            var changed = new List<HostInstrument>();
            lock (_sync)
            {
                foreach (HostInstrument i in _ordered.Where(i => !i.IsOption && i.TickSize > 0))
                {
                    int ticks = _random.Next(-2, 3);
                    i.Last = Math.Round(i.Last + ticks * i.TickSize, 6);
                    i.Change = Math.Round(ticks * i.TickSize, 6);
                    i.Bid = Math.Round(i.Last - i.TickSize, 6);
                    i.Ask = Math.Round(i.Last + i.TickSize, 6);
                    i.Volume += i.Volume > 0 ? _random.Next(1, 50) : 0;
                    i.High = Math.Max(i.High, i.Last);
                    i.Low = Math.Min(i.Low, i.Last);
                    _prices[i].Add(new KeyValuePair<DateTime, double>(DateTime.UtcNow, i.Last));
                    changed.Add(i);
                }
            }

            EventHandler<HostQuotesChangedEventArgs> handler = QuotesChanged;
            if (handler != null)
            {
                handler(this, new HostQuotesChangedEventArgs(changed));
            }
        }

        /// <summary>Stops the timer.</summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        private static double number(string text)
        {
            return text.Trim().Length == 0 ? 0 : double.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The instruments whose quotes moved.</summary>
    public sealed class HostQuotesChangedEventArgs : EventArgs
    {
        public HostQuotesChangedEventArgs(IList<HostInstrument> instruments)
        {
            Instruments = instruments;
        }

        public IList<HostInstrument> Instruments { get; private set; }
    }
}
