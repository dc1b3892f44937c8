/*
 * Computes a rank correlation index over the last period prices. Prices and their ages are each
 * ranked, and Spearman's formula turns the squared rank differences into a value from -100 to 100.
 * Initialize sets the period and the denominator, then Calculate runs per bar and keeps a State
 * between calls through io_state. State.ProduceRanks keeps the window sorted by price: it fully
 * sorts it on first use, and afterwards inserts the newest price and drops the oldest in one pass.
 * A NaN price makes the output NaN and forces a full re-sort on the next call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace studydotnet
{
	using QUAREVIA;
	using QUAREVIA.Operators;


	[QUAREVIAOperator("RciOp(@, period)", FillInvalids = true)]
	public class RciOperator: IOperator
	{
        private int _period = 10;
        /// <summary>
        /// Precomputed n(n²−1) for Spearman's formula; 990 matches the default period of 10 (10 ×
        /// 99).
        /// </summary>
        private int _norma = 990;


        /// <summary>
        /// Returns the period, or -1 when it is below 2, since n(n²−1) is 0 at n = 1; an empty
        /// value keeps the default 10.
        /// </summary>
        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            string val = i_params["period"];
            if (!String.IsNullOrEmpty(val))
            {
                _period = Convert.ToInt32(val);
                if (_period < 2)
                    return -1; //invalid

                _norma = _period * (_period * _period - 1);
            }

            return _period;
        }

        public void Calculate(IList<double>[] i_inputs, double[] io_outputs, ref IDeepCloneable io_state, IList<object> io_primitives)
        {
            if (io_outputs.Length < 1)
                return;

            // Until a full window of period prices exists, the output is NaN.
            if (i_inputs.Length < 1 || i_inputs[0].Count < _period)
            {
                io_outputs[0] = Double.NaN;
                return;
            }

            IList<double> prices = i_inputs[0];
            // State persists across calls through io_state; a new one is created on the first
            // call.
            var state = (State)io_state;
            if (state == null)
            {
                state = new State();
                io_state = state;
            }

            // ProduceRanks is lazy, so the ArgumentOutOfRangeException it throws for a NaN price
            // surfaces inside Sum and is caught below.
            try
            {
                int rankSumSqrDiff = state.ProduceRanks(prices).Sum(rank => {
                    int rankDiff = rank.Price - rank.Time;
                    return rankDiff * rankDiff;
                });


                // Example with period 3 (norma 24): rising prices give identical time and price
                // ranks, sum 0, output 100; falling prices give differences 2, 0, -2, sum 8, so (1
                // - 48/24) × 100 = -100.
                io_outputs[0] = (1 - 6.0 * rankSumSqrDiff / _norma) * 100;
            }
            catch (ArgumentOutOfRangeException) 
            {
                io_outputs[0] = Double.NaN;
            }
        }





		public class State: IDeepCloneable
		{
			/// <summary>
			/// Cache entry holding a price and its time rank, where 1 is the newest price and the
			/// cache length the oldest.
			/// </summary>
			struct PriceWithRankByTime
			{
				public double Price;
                public int Rank;
			}

			PriceWithRankByTime[] _cache;
			
			public bool IsInitialized { get { return _isInitialized; } }
			bool _isInitialized;

			public State() { }
			/// <summary>
			/// Copies the cache array so a clone can advance independently; a clone of a state
			/// without a cache stays uninitialized.
			/// </summary>
			private State(State i_state)
			{
				if(i_state._cache != null)
				{
					_cache = new PriceWithRankByTime[i_state._cache.Length];
					i_state._cache.CopyTo(_cache, 0);
					_isInitialized = i_state._isInitialized;
				}
			}
			public object DeepClone() { return new State(this); }

            public IEnumerable<Rank> ProduceRanks(IList<double> i_prices)
            {
                // cache initialization
                if (!_isInitialized)
                {
                    // The cache length is fixed by the price count at first allocation; a re-sort
                    // after a NaN reuses the existing array and refills it from the start of the
                    // list.
                    if (_cache == null)
                        _cache = new PriceWithRankByTime[i_prices.Count];


                    for (int i = 0; i < _cache.Length; i++)
                    {
                        if (Double.IsNaN(i_prices[i]))
                            throw new ArgumentOutOfRangeException();

                        _cache[i].Price = i_prices[i];
                        // The price at index 0 gets time rank Length and the last one gets 1.
                        _cache[i].Rank = _cache.Length - i;
                    }

                    // ranking prices
                    Array.Sort(_cache, new PriceWithRankByTimeComparer());
                    _isInitialized = true;

                    // After sorting by descending price, the array index plus one is the price
                    // rank.
                    for (int i = 0; i < _cache.Length; i++)
                    {
                        yield return new Rank { Time = _cache[i].Rank, Price = i + 1 };
                    }
                }
                else // add a new price to the cache and reorder cache
                {
                    // Only the last price is taken, so each call after initialization advances the
                    // window by one bar.
                    double price = i_prices[i_prices.Count - 1];

                    if (Double.IsNaN(price))
                    {
                        _isInitialized = false;
                        throw new ArgumentOutOfRangeException();
                    }


                    // insert a new price by sorted position
                    var svc = new PriceWithRankByTimeComparer();
                    PriceWithRankByTime newItem;
                    newItem.Price = price;
                    newItem.Rank = 1;

                    // One pass ages every kept entry by one and bubbles the oldest entry (time
                    // rank Length) toward the end. It also carries the new item until it reaches
                    // its sorted slot, and yields each finished slot's ranks as it goes.
                    for (int i = 0; i < _cache.Length - 1; i++)
                    {
                        // replace the oldest price and shift one step backward
                        if (_cache[i].Rank == _cache.Length) 
                        {
                            var t = _cache[i];
                            _cache[i] = _cache[i + 1];
                            _cache[i + 1] = t;
                        }

                        _cache[i].Rank++;

                        // The carried item takes slot i when it sorts at or before the entry
                        // there, and the displaced entry is carried on.
                        if (svc.Compare(newItem, _cache[i]) <= 0)
                        {
                            var old = _cache[i];
                            _cache[i] = newItem;
                            newItem = old;
                        }

                        yield return new Rank { Time = _cache[i].Rank, Price = i + 1 };
                    }

                    // The oldest entry has been bubbled into the last slot, so writing the carried
                    // item here drops it from the window.
                    _cache[_cache.Length - 1] = newItem;
                    yield return new Rank { Time = newItem.Rank, Price = _cache.Length };
                }
            }


            class PriceWithRankByTimeComparer : IComparer<PriceWithRankByTime>
            {
                public int Compare(PriceWithRankByTime x, PriceWithRankByTime y)
                {
                    // Orders by descending price, then ascending time rank, so the highest price
                    // gets price rank 1 and, among equal prices, the newer one ranks first.
                    int cmp_by_price = y.Price.CompareTo(x.Price);
                    return cmp_by_price == 0 ? x.Rank.CompareTo(y.Rank) : cmp_by_price;
                }
            }
        }

        /// <summary>
        /// Pair of 1-based ranks for one price; Calculate squares their difference.
        /// </summary>
        public struct Rank
        {
            public int Time;
            public int Price;
        }
	}
}
