/*
 * Describes how bars are built: a time interval, tick filters, a price scale and an update mode. A
 * new instance starts at a one-minute interval, with the other three at their type defaults; the
 * interval setter passes each value through an argument check before storing it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Framework.Service.CdpClientContract.Bar
{
	public sealed class BarSpecification
	{
		private TimeInterval _timeInterval;
		private TickFilters _tickFilters;
		private PriceScale _priceScale;
		private DataUpdateMode _dataUpdateMode;

		public BarSpecification()
		{
			_timeInterval = TimeInterval.Minutely(1);
			_tickFilters = default(TickFilters);
			_priceScale = default(PriceScale);
			_dataUpdateMode = default(DataUpdateMode);
		}

		public TimeInterval TimeInterval
		{
			get => _timeInterval;
			set => _timeInterval = QUAREVIAUtils.EnsureArgumentNotNull(value);
		}

		public TickFilters TickFilters
		{
			get => _tickFilters;
			set => _tickFilters = value;
		}

		public PriceScale PriceScale
		{
			get => _priceScale;
			set => _priceScale = value;
		}

		public DataUpdateMode DataUpdateMode
		{
			get => _dataUpdateMode;
			set => _dataUpdateMode = value;
		}
	}
}
