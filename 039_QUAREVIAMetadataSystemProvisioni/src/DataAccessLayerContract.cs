// DBStoredProcedure imports QUAREVIA.Framework.Service.DataAccessLayerContract, a framework namespace
// whose types none of these files use; this empty declaration lets that using resolve.
namespace QUAREVIA.Framework.Service.DataAccessLayerContract
{
}
