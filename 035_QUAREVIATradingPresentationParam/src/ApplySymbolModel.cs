/*
 * Pushes a symbol model and its settings into an existing presenter by double dispatch. To hands
 * itself to the presenter, whose AcceptVisitor calls back the Visit overload for the presenter's
 * concrete type. Each overload applies the model only when its runtime type is the matching kind,
 * and records that in a flag that To returns.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Aggregation;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    public sealed class ApplySymbolModel : InlineSymbolModelPresenterVisitor
    {
        private readonly SymbolModel _symbolModel;
        private readonly ISettingsBag _settingsBag;

        /// <summary>
        /// Stays false unless a Visit overload found a matching model kind and applied it.
        /// </summary>
        private bool _result;

        public ApplySymbolModel(SymbolModel symbolModel, ISettingsBag settingsBag)
        {
            _symbolModel = symbolModel.EnsureArgumentNotNull(nameof(symbolModel));
            _settingsBag = settingsBag.EnsureArgumentNotNull(nameof(settingsBag));
        }

        public bool To(SymbolModelPresenter symbolModelPresenter)
        {
            symbolModelPresenter.VerifyArgumentNotNull(nameof(symbolModelPresenter));
            symbolModelPresenter.AcceptVisitor(this);

            return _result;
        }

        public override void Visit(SpreadModelPresenter spreadModelPresenter)
        {
            // A mismatch, such as an aggregation model offered to a spread presenter, leaves the
            // presenter untouched and the flag unchanged.
            if (!(_symbolModel is QUAREVIA.Trading.Parameters.Spread.Model spreadModel))
                return;

            spreadModelPresenter.SetSettings(_settingsBag);
            spreadModelPresenter.Model = spreadModel;

            _result = true;
        }

        public override void Visit(AggregationModelPresenter aggregationModelPresenter)
        {
            if (!(_symbolModel is QUAREVIA.Trading.Parameters.Aggregation.Model aggregationModel))
                return;

            aggregationModelPresenter.SetSettings(_settingsBag);
            aggregationModelPresenter.Model = aggregationModel;

            _result = true;
        }
    }
}
