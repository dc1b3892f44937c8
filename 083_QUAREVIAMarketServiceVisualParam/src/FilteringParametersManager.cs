/*
 * Supplies the watch-list variant of the shared parameters manager. The base class calls these two
 * overrides to build its dialog and its preference store, and it handles showing the dialog,
 * tracking contexts and applying parameters itself.
 */
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.UI.VisualParameters;
using QUAREVIA.Market.UI.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters
{
    internal sealed class FilteringParametersManager : VisualParametersManagerBase
    {
        public FilteringParametersManager(IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager) : base(aoObjectsFactory, preferencesManager)
        { }

        /// <summary>
        /// Builds a dialog with the context header and the copy/paste buttons hidden, backed by a
        /// presenter that gets only the metadata provider, with no grid builders.
        /// </summary>
        protected override IVisualParametersDialog CreateDialog(IMetadataProvider metadataProvider)
        {
            IVisualParametersDialog dialog = new VisualParametersDialog();
            dialog.Title = Resources.WatchListBuilderDialogTitle;
            dialog.NoneContextMessage = Resources.NoneWatchListContextMessage;
            dialog.IsContextHeaderVisible = false;
            dialog.AreCopyPasteButtonsVisible = false;

            var presenter = new WatchListBuilderPresenter(metadataProvider);
            dialog.SetVisualParametersPresenter(presenter);

            return dialog;
        }

        /// <summary>
        /// Gives this dialog its own preference consumer, so its height, font and location are
        /// stored apart from the visual parameters dialog's.
        /// </summary>
        protected override DialogPreferencesConsumerBase CreateDialogPreferencesConsumer(IPreferenceManager preferencesManager)
        {
            return new WatchListBuilderDialogPreferencesConsumer(preferencesManager);
        }
    }
}
