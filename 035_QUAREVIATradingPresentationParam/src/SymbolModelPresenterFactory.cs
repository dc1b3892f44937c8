/*
 * Builds the presenter for a symbol model after checking that neither argument is null, by handing
 * both to a new CreateSymbolModelPresenter and returning what its From method produces.
 */
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    public static class SymbolModelPresenterFactory
    {
        public static SymbolModelPresenter CreateSymbolModelPresenter(SymbolModel symbolModel, ISettingsBag settings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolModel, "symbolModel");
            QUAREVIAUtils.VerifyArgumentNotNull(settings, "settings");

            CreateSymbolModelPresenter creatorPresenter = new CreateSymbolModelPresenter();
            return creatorPresenter.From(symbolModel, settings);
        }
    }
}
