/*
 * Holds the saved column templates as one preference, stored as a string through
 * TemplatesConverter. ColumnManagerPreferencesManager loads it on construction, hands Templates to
 * the column source manager on Start, and writes it back with SaveDefaults when the dialog is
 * destroyed.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Market.Service.ColumnManager.DialogModel;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides templates settings consumer.
    /// </summary>
    [PreferenceDescription(CONSUMER_NAME, CONSUMER_VERSION)]
    internal sealed class TemplatesPreferencesConsumer : PreferenceConsumerBase
    {
        #region Public data

        public const string CONSUMER_NAME = "QUAREVIA.Market.Service.ColumnManager.TemplatesPreferencesConsumer";
        public const int CONSUMER_VERSION = 1;

        #endregion

        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesPreferencesConsumer"/> class.
        /// </summary>
        /// <param name="preferenceManager">Preference manager.</param>
        public TemplatesPreferencesConsumer(IPreferenceManager preferenceManager)
            : base(preferenceManager)
        {
        }

        #endregion

        #region Templates Preferences

        /// <summary>
        /// Gets or sets templates.
        /// </summary>
        [Converter(typeof(TemplatesConverter)), Preference]
        public IList<ColumnsTemplate> Templates 
        { 
            [System.Diagnostics.DebuggerStepThrough]
            get { return _templates; }
            // Null becomes an empty list, as does the field's initial value, so Templates is never
            // null; for example, SaveTemplates(null) leaves Templates empty and the converter
            // writes an empty list.
            set { _templates = value ?? new List<ColumnsTemplate>(); }
        }
        #endregion
        
        #region Private data
        
        IList<ColumnsTemplate> _templates = new List<ColumnsTemplate>();
        #endregion
    }
}
