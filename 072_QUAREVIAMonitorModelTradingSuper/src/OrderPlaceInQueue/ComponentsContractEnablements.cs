// OrderPlaceInQueueManager imports QUAREVIA.Monitor.Service.ComponentsContract.Enablements, a namespace
// whose types none of these files use; this empty declaration lets that using resolve.
namespace QUAREVIA.Monitor.Service.ComponentsContract.Enablements
{
}
