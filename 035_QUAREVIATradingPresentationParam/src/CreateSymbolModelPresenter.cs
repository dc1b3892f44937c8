/*
 * Builds the presenter that matches a symbol model's concrete type. From stores the settings, lets
 * the model call back the Visit overload for its own kind, and returns the presenter that overload
 * constructed.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Aggregation;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    internal sealed class CreateSymbolModelPresenter : InlineSymbolModelVisitor
    {
        /// <summary>
        /// Held in a field because the Visit overloads receive only the model, so From must set it
        /// before dispatching.
        /// </summary>
        private ISettingsBag _settings;
        private SymbolModelPresenter _result;

        public CreateSymbolModelPresenter()
        {
        }

        public SymbolModelPresenter From(SymbolModel symbolModel, ISettingsBag settings)
        {
            symbolModel.VerifyArgumentNotNull(nameof(symbolModel));
            _settings = settings.EnsureArgumentNotNull();

            symbolModel.AcceptVisitor(this);

            return _result;
        }

        public override void Visit(QUAREVIA.Trading.Parameters.Spread.Model spreadModel)
        {
            _result = new SpreadModelPresenter(spreadModel, _settings);
        }

        public override void Visit(QUAREVIA.Trading.Parameters.Aggregation.Model aggregationModel)
        {
            _result = new AggregationModelPresenter(aggregationModel, _settings);
        }
    }
}
