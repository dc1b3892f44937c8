using System;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences
{
	#region GlobalFxQuoteboardViewPreferences

    /// <summary>
    /// Defines preferences related to FxQuoteboard view.
    /// </summary>
	[PreferenceDescription(GLOBAL_FX_QUOTEBOARD_VIEW_PREFERENCE_CONSUMER, GLOBAL_FX_QUOTEBOARD_VIEW_PREFERENCE_VERSION)]
	internal sealed class GlobalFxQuoteboardViewPreferences : PreferenceConsumerBase
    {

        #region constants
        /// <summary>
        /// FxQuoteboard preferences identifier.
        /// </summary>
        private const string GLOBAL_FX_QUOTEBOARD_VIEW_PREFERENCE_CONSUMER = 
            "QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences.GlobalFxQuoteboardViewPreferences";

        /// <summary>
        /// Written with the stored values through PreferenceDescription; change it only together
        /// with the stored layout of the properties below.
        /// </summary>
        private const int GLOBAL_FX_QUOTEBOARD_VIEW_PREFERENCE_VERSION = 0;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
		public GlobalFxQuoteboardViewPreferences(IPreferenceManager preferenceManager) : base(preferenceManager, Guid.Empty)
        {
        }

        /// <summary>
        /// User preference: symbol display (symbol or description)
        /// </summary>
		[Preference(DefaultValue = SymbolDisplay.Symbol)]
		public SymbolDisplay SymbolDisplay { get; set; }

        /// <summary>
        /// User preference: net change display (absolute or percentage)
        /// </summary>
		[Preference(DefaultValue = NetChangeDisplay.Value)]
		public NetChangeDisplay NetChangeDisplay { get; set; }

        /// <summary>
        /// User preference: card size display (Collapsed, Regular, Extended)
        /// </summary>
        [Preference(DefaultValue = CardSize.Regular)]
		public CardSize CardSize { get; set; }

        /// <summary>
        /// User preference: submit order using the single click (False) or double-click selection and trade an order using the single click (True)
        /// </summary>
        [Preference(DefaultValue = true)]
        public bool IsSelectionBeforeTradingRequired { get; set; }
    }
    #endregion
}
