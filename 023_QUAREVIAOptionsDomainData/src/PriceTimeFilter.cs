/*
 * Holds an optional price, an optional time and a set of PriceFilterFlags as one immutable value.
 * Two filters with the same three contents compare equal and hash alike.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Options.Domain.Data
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// PriceTimeFilter input parameter for GetMarketDataEx method.
	/// </summary>
	[DebuggerStepThrough]
	public struct PriceTimeFilter
	{
		#region Data members

		private readonly double? _price;
		private readonly DateTime? _time;
		private readonly PriceFilterFlags _filter;

		/// <summary>
		/// Both values null and no flags; any filter built the same way equals it by value.
		/// </summary>
		public static readonly PriceTimeFilter EMPTY_DATA = new PriceTimeFilter(null, null, PriceFilterFlags.None);

		#endregion

		#region Constructors

		public PriceTimeFilter(double? price, DateTime? time)
			: this(price, time, PriceFilterFlags.None)
		{
		}

		public PriceTimeFilter(double? price, DateTime? time, PriceFilterFlags filter)
		{
			this._price = price;
			this._time = time;
			this._filter = filter;
		}

		#endregion
		
		#region Public properties

		public double? Price
		{
			get
			{ 
				return this._price; 
			}
		}

		public DateTime? Time
		{
			get
			{ 
				return this._time; 
			}
		}

		public PriceFilterFlags Filter
		{
			get
			{ 
				return this._filter; 
			}
		}

		#endregion

		#region Public methods

		public override bool Equals(object obj)
		{
			if (!(obj is PriceTimeFilter))
			{
				return false;
			}

			return Equals((PriceTimeFilter) obj);
		}

		/// <summary>
		/// Folds the hashes of price, then time, then flags into the seed. These are the same three
		/// fields that Equals compares, so equal filters give equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _price), _time),
				_filter);
		}

		public bool Equals(PriceTimeFilter priceTimeFilter)
		{
			// A price or time missing on both sides counts as equal, since each empty nullable
			// boxes to null.
			return Object.Equals(_price, priceTimeFilter._price) && Object.Equals(_time, priceTimeFilter._time)
				&& Object.Equals(_filter, priceTimeFilter._filter);
		}

		#endregion
	}
}
