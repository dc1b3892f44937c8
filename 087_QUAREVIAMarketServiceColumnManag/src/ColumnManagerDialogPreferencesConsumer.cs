using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides column manager dialog settings consumer.
    /// </summary>
    [PreferenceDescription(CONSUMER_NAME, CONSUMER_VERSION)]
    public sealed class ColumnManagerDialogPreferencesConsumer : DialogPreferencesConsumerBase
    {
        #region Public data

        /// <summary>
        /// The name and version passed to PreferenceDescription identify this consumer's stored
        /// settings.
        /// </summary>
        public const string CONSUMER_NAME = "QUAREVIA.Market.Service.ColumnManager.ColumnManagerDialogPreferencesConsumer";
        public const int CONSUMER_VERSION = 1;
        /// <summary>
        /// Preference key under which the collapsed state of the column sources panel is stored.
        /// </summary>
        public const string COLUMN_SOURCES_PANEL_COLLAPSED = "IsColumnSourcesPanelCollapsed";

        #endregion

        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnManagerDialogPreferencesConsumer"/> class.
        /// </summary>
        /// <param name="preferenceManager">Preference manager.</param>
        public ColumnManagerDialogPreferencesConsumer(IPreferenceManager preferenceManager)
            : base(preferenceManager)
        {
        }

        #endregion

        #region Column Manager dialog Preferences

        /// <summary>
        /// Gets or sets visibility of the left panel (column sources panel).
        /// </summary>
        [Preference(Name = COLUMN_SOURCES_PANEL_COLLAPSED, DefaultValue = true)]
        public bool IsColumnSourcesPanelCollapsed { get; set; }
        #endregion

        #region Preference overridden methods

        /// <inheritdoc />
        protected override int GetDefaultDialogHeight()
        {
            // Height used when no saved dialog size exists.
            return 470;
        }

        /// <inheritdoc />
        protected override int GetDefaultDialogWidth()
        {
            // Width used when no saved dialog size exists.
            return 224;
        }

        #endregion
    }
}
