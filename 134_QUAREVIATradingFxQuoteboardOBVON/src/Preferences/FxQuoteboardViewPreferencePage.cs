using System;

using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// Represents the Split Quote Board views preference page.
    /// Allows user to set the preferences for Split Quote Board display.
    /// </summary>
    public sealed class FxQuoteboardViewPreferencePage : PreferencePage<FxQuoteboardViewPreferenceControl>
    {
        #region Private fields

        private GlobalFxQuoteboardViewPreferences _globalPreferences;

        #endregion

        #region Ctors

        /// <summary>
        /// Creates instance of the <see cref="FxQuoteboardViewPreferencePage"/> class.
        /// </summary>
        public FxQuoteboardViewPreferencePage()
            : base(new FxQuoteboardViewPreferenceControl())
        { }

        #endregion

        #region Overrides

        /// <summary>
        /// Implements custom initialization logic. It realizes interaction between the <see cref="GlobalFxQuoteboardViewPreferences"/> class and the hosted control.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The preferences are stored through the shared preferences manager, so this page
            // edits the global settings used by every Split Quote Board display.
            var preferencesManagerComponent = ComponentManagerAx.ComponentManagerInstance.CreateObject<PreferencesManagerComponent>();
            _globalPreferences = new GlobalFxQuoteboardViewPreferences(preferencesManagerComponent.PreferenceManager);
            // Load must run before the reads below. Otherwise the control would show whatever the
            // wrapper held before loading and not the stored choices.
            _globalPreferences.Load();
            HostedControl.SetSymbolDisplay(_globalPreferences.SymbolDisplay);
            HostedControl.SetNetChangeDisplay(_globalPreferences.NetChangeDisplay);
            HostedControl.SetCardSize(_globalPreferences.CardSize);
            HostedControl.IsSelectionBeforeTradingRequired = _globalPreferences.IsSelectionBeforeTradingRequired;
            // Subscribing only after the stored values are pushed in keeps those Set calls from
            // marking the page as modified as soon as it opens.
            HostedControl.Modified += onPreferencesControlModified;
        }

        /// <summary>
        /// Occurs when the user clicks the "Ok" or "Apply" button in the preferences dialog box.
        /// </summary>
        protected override void OnApply()
        {
            base.OnApply();
            // Each getter falls back to a default after logging when no button is checked, so Save
            // always receives a defined value.
            _globalPreferences.SymbolDisplay = HostedControl.GetSymbolDisplay();
            _globalPreferences.NetChangeDisplay = HostedControl.GetNetChangeDisplay();
            _globalPreferences.CardSize = HostedControl.GetCardSize();
            _globalPreferences.IsSelectionBeforeTradingRequired = HostedControl.IsSelectionBeforeTradingRequired;
            _globalPreferences.Save();
        }

        /// <summary>
        /// Disposes the page.
        /// </summary>
        /// <param name="disposing">Indicates whether need to dispose all referenced resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The page detaches from the hosted control before the base disposal. This way, late
            // CheckedChanged events during teardown cannot call SetModified.
            HostedControl.Modified -= onPreferencesControlModified;
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles <see cref="FxQuoteboardViewPreferenceControl.Modified"/> event and mark the page as modified.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onPreferencesControlModified(object sender, EventArgs e)
        {
            SetModified();
        }

        #endregion
    }
}
