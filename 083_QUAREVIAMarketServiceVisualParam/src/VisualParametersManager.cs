/*
 * Supplies the visual parameters variant of the shared manager. The base constructor calls the
 * preferences override once, and the base class calls CreateDialog each time it needs a new
 * dialog. That dialog shows the full grouped parameter editor, with its header and copy/paste
 * buttons left at their defaults.
 */
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.UI.VisualParameters;
using QUAREVIA.Market.UI.VisualParameters.GridBuilders;
using QUAREVIA.Market.UI.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters
{
    internal sealed class VisualParametersManager : VisualParametersManagerBase
    {
        public VisualParametersManager(IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager) : base(aoObjectsFactory, preferencesManager)
        { }

        protected override IVisualParametersDialog CreateDialog(IMetadataProvider metadataProvider)
        {
            IVisualParametersDialog dialog = new VisualParametersDialog();
            dialog.Title = Resources.VisualParametersDialogTitle;
            dialog.NoneContextMessage = Resources.NoneVisualParametersContextMessage;

            // Each builder contributes one group of parameters, and the array is wrapped in a
            // single composite VisualParametersGridBuilder that the presenter uses together with
            // the metadata provider.
            var builders = new VisualParametersGridBuilder[]
            {
                new BasicFormattingGroupBuilder(),
                new MarketDepthColoringGroupBuilder(),
                new HeatmapGroupBuilder(),
                new ConditionalColoringGroupBuilder(),
                new HistogramGroupBuilder()
            };

            var presenter = new VisualParametersPresenter(new VisualParametersGridBuilder(builders), metadataProvider);
            dialog.SetVisualParametersPresenter(presenter);

            return dialog;
        }

        /// <summary>
        /// Returns the consumer whose height, font and location the base class restores when it
        /// creates the dialog and saves when the dialog is destroyed.
        /// </summary>
        protected override DialogPreferencesConsumerBase CreateDialogPreferencesConsumer(IPreferenceManager preferencesManager)
        {
            return new VisualParametersDialogPreferencesConsumer(preferencesManager);
        }
    }
}
