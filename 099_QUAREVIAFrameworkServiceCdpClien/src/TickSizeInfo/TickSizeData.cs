using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo
{
	/// <summary>
	/// Tick size data.
	/// </summary>
	public sealed class TickSizeData
	{
		/// <summary>Creates instance of <see cref="TickSizeData"/> containing specified values.</summary>
		/// <param name="tickSizeType">Specifies type of tick size.</param>
		/// <param name="lowerPriceBound">Lower price border.</param>
		/// <param name="upperPriceBound">Upper price border.</param>
		/// <param name="lowerMonthBound">Lower year-month border (YYYYMM format).</param>
		/// <param name="upperMonthBound">Upper year-month border (YYYYMM format).</param>
		/// <param name="tickSize">Tick size.</param>
		/// <param name="tickValue">Tick value.</param>
		public TickSizeData(TickSizeType tickSizeType, double? lowerPriceBound, double? upperPriceBound,
			short? lowerMonthBound, short? upperMonthBound, double tickSize, double tickValue)
		{
			// Every value is stored as given. Nothing checks that a lower bound lies below its
			// upper bound or that tick size and tick value are positive. The nullable bounds may
			// each be left out independently.
			TickSizeType = tickSizeType;
			LowerPriceBound = lowerPriceBound;
			UpperPriceBound = upperPriceBound;
			LowerMonthBound = lowerMonthBound;
			UpperMonthBound = upperMonthBound;
			TickSize = tickSize;
			TickValue = tickValue;
		}

		/// <summary>Gets type of tick size.</summary>
		public TickSizeType TickSizeType { get; private set; }

		/// <summary>Gets lower price border.</summary>
		public double? LowerPriceBound { get; private set; }

		/// <summary>Gets upper price border.</summary>
		public double? UpperPriceBound { get; private set; }

		/// <summary>Gets lower year-month border (YYYYMM format).</summary>
		public short? LowerMonthBound { get; private set; }

		/// <summary>Gets upper year-month border (YYYYMM format).</summary>
		public short? UpperMonthBound { get; private set; }

		/// <summary>Gets tick size.</summary>
		public double TickSize { get; private set; }

		/// <summary>Gets tick value.</summary>
		public double TickValue { get; private set; }

		/// <summary>Represents empty <see cref="TickSizeData"/>.</summary>
		public static TickSizeData Empty = new TickSizeData(TickSizeType.Undefined, null, null, null, null,
			double.NaN, double.NaN);
	}
}
