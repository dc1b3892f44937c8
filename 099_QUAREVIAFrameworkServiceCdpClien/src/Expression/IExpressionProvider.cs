/*
 * Subscribes to a list of expression strings over a time series, yielding the latest
 * TimeStampedArray or a series of them chosen by an offset and a lookback range.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Expression
{
	public interface IExpressionProvider
	{
		IObserver<TimeStampedArray> SubscribeOnLast(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification);
		IObserver<ISeries<TimeStampedArray>> SubscribeOnRange(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification, int offset, uint lookbackRange);
	}
}
