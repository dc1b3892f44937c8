/*
 * Subscribes to label values of a symbol, mapped into TData. The labels come either as names with
 * one shared price scale, or as LabelSubscriptionData entries, which take no separate scale.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	public interface ILabelProvider
	{
		IObserver<TData> Subscribe<TData>(string legacySymbol, IList<string> labels, PriceScale priceScale, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters);
		IObserver<TData> Subscribe<TData>(string legacySymbol, IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters);
	}
}
