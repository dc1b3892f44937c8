// The models import QUAREVIA.Trading.ParametersContract, the contract namespace of the trading
// parameters (ISymbolModel, ISettingsBag, ITradingParametersDialog), which is missing. This part
// uses none of its types; the namespace is declared here, empty, so that those using lines compile.
namespace QUAREVIA.Trading.ParametersContract
{
}
