// The study manager imports this namespace of the study engine contract; none of the contract's files
// declares it, so it is declared here, empty, for the import to resolve.
namespace QUAREVIA.Market.Service.StudyEngineContract.Internal
{
}
