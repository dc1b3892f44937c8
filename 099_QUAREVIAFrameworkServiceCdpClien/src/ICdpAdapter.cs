/*
 * Single entry point that hands out one provider per data kind: expressions, labels, bars, scales,
 * enablement, label lists, DOM data, tick size info, ticks, instrument groups and system info.
 * Each provider returns IObserver subscriptions. The generic ones take an IDataMapper that turns
 * each IDataRow into the caller's type, so callers pick a provider here and then subscribe through
 * it.
 */
using QUAREVIA.Framework.Service.CdpClientContract.Bar;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public interface ICdpAdapter
	{
		IExpressionProvider ExpressionProvider { get; }
		ILabelProvider LabelProvider { get; }
		IBarProvider BarProvider { get; }
		IScaleProvider ScaleProvider { get; }
		IEnablementProvider EnablementProvider { get; }
		ILabelListProvider LabelListProvider { get; }
		IDomDataProvider DomDataProvider { get; }
		ITickSizeInfoProvider TickSizeInfoProvider { get; }
		ITickProvider TickProvider { get; }
		IInstrumentGroupProvider InstrumentGroupProvider { get; }
		ISysInfoProvider SysInfoProvider { get; }
	}
}
