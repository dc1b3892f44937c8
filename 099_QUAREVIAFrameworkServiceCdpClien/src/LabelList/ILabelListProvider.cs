/*
 * Subscribes to a label list, either mapped into TData with chosen attribute flags or as
 * LabelData.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.LabelList
{
	public interface ILabelListProvider
	{
		IObserver<IEnumerable<TData>> Subscribe<TData>(IDataMapper<TData> dataMapper, LabelAttributes labelAttributes);
		IObserver<IEnumerable<LabelData>> Subscribe();
	}
}
