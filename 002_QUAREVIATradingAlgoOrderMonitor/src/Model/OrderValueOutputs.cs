// OrderSupervisor imports QUAREVIA.Trading.AlgoOrderMonitor.Model.OrderValueOutputs, a namespace
// whose types none of these files use; this empty declaration lets that using resolve.
namespace QUAREVIA.Trading.AlgoOrderMonitor.Model.OrderValueOutputs
{
}
