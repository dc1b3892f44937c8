/*
 * Manages one monitor instance's preferences alongside the default instance, shared, system-wide,
 * global and color-theme preferences, all built from one IPreferenceManager. The constructor loads
 * every store, makes sure the default instance points at a theme that exists, and may overwrite
 * the instance values with the global ones. Subscribe and Unsubscribe switch change notifications
 * on and off together under one flag, and Dispose undoes both that and any custom-theme
 * subscription. Theme methods keep the instance colors in step with the chosen theme, and the
 * static helpers copy system-wide and trading colors into a MonitorControlStyle. Serialize and
 * Deserialize persist only the instance preferences, behind a version byte.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// Represents Monitor instance generic preferences manager.
    /// </summary>
    sealed internal class MonitorPreferencesManager : IDisposable
    {
        /// <summary>
        /// The instance store is keyed by stylePreferenceInstanceId, while the default instance
        /// store always uses Guid.Empty. Every store is loaded before checkDefaultPreferences and
        /// applyGlobalPreferences run, because both read loaded values.
        /// </summary>
        public MonitorPreferencesManager(IPreferenceManager preferenceManager, bool toApplyGlobalStylePreferences,
            Guid stylePreferenceInstanceId, Guid sharedPreferencesId = default(Guid),
            Guid systemWidePreferencesId = default(Guid))
        {
            // Checked first so that no store is built around a null manager.
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceManager, "preferenceManager");

            // Load reads the persisted values at once, so the properties return data right after
            // construction even before Subscribe is called.
            _instancePreferences = new MonitorPreferences(preferenceManager, stylePreferenceInstanceId);
            _instancePreferences.Load();

            _defaultInstancePreferences = new MonitorPreferences(preferenceManager, Guid.Empty);
            _defaultInstancePreferences.Load();

            // Themes are not loaded here; checkDefaultPreferences and the theme methods query this
            // list directly.
            _themes = new ThemesList(preferenceManager);
            _sharedPreferences = new MonitorsSharedPreferences(preferenceManager, sharedPreferencesId);
            _sharedPreferences.Load();

            _systemWidePreferences = new SystemWidePreferencesConsumer(preferenceManager, systemWidePreferencesId);
            _systemWidePreferences.Load();

            _globalPreferences = new MonitorGlobalPreferences(preferenceManager);
            _globalPreferences.Load();

            // This must come after _themes and _defaultInstancePreferences exist, since it looks
            // up the default theme id in the theme list.
            checkDefaultPreferences();
            // When true, the global values replace whatever the instance store just loaded.
            applyGlobalPreferences(toApplyGlobalStylePreferences);
        }

        /// <summary>
        /// A fresh Guid gives every such manager its own instance store; the shared and system-wide
        /// stores fall back to default(Guid).
        /// </summary>
        public MonitorPreferencesManager(IPreferenceManager preferenceManager, bool toApplyGlobalStylePreferences)
            : this(preferenceManager, toApplyGlobalStylePreferences, Guid.NewGuid())
        {}

        /// <summary>
        /// False is passed to the chained constructor so the global copy happens only once, after
        /// deserialization. With true, global values therefore override the archived instance
        /// values; with false, the archived values stay.
        /// </summary>
        public MonitorPreferencesManager(IBitReader archive, bool isReplication, IPreferenceManager preferenceManager, bool toApplyGlobalStylePreferences)
            : this(preferenceManager, false, Guid.NewGuid())
        {
            Deserialize(archive, isReplication);
            applyGlobalPreferences(toApplyGlobalStylePreferences);
        }

        public ThemesList Themes
        {
            [DebuggerStepThrough] get { return _themes; }
        }

        public MonitorsSharedPreferences SharedPreferences
        {
            [DebuggerStepThrough] get { return _sharedPreferences; }
        }

        public MonitorPreferences InstancePreferences
        {
            [DebuggerStepThrough] get { return _instancePreferences; }
        }

        public MonitorPreferences DefaultInstancePreferences
        {
            [DebuggerStepThrough] get { return _defaultInstancePreferences; }
        }

        public SystemWidePreferencesConsumer SystemWidePreferences
        {
            [DebuggerStepThrough] get { return _systemWidePreferences; }
        }

        /// <summary>
        /// The order matters: the custom theme's Updated handler is removed first so no theme event
        /// reaches an instance store that is being unsubscribed, then the preference stores are
        /// unsubscribed, and only then is the theme list disposed. Unsubscribe returns early when
        /// not subscribed, so Dispose works on a manager that never subscribed.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeFromColorTheme();

            Unsubscribe();

            _themes.Dispose();
        }

        /// <summary>
        /// Only one active subscription is allowed; a second call without Unsubscribe in between
        /// fails the first check. Both group names must be non-empty.
        /// </summary>
        public void Subscribe(string pageGroupName, string tabGroupName)
        {
            QUAREVIAUtils.Verify(!_isSubscribed, "Cannot subscribe until unsubscribed.");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(pageGroupName, "groupName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(tabGroupName, "tabGroupName");

            // The flag is set before the stores subscribe, so Unsubscribe and ChangePageGroup see
            // the subscribed state from here on.
            _isSubscribed = true;
            subscribe(pageGroupName, tabGroupName);
        }

        /// <summary>
        /// Safe to call repeatedly; only the first call after Subscribe does any work.
        /// </summary>
        public void Unsubscribe()
        {
            if (!_isSubscribed)
            {
                return;
            }

            unsubscribe();
            _isSubscribed = false;
        }

        /// <summary>
        /// Three cases are handled. If the instance's theme exists, its colors are pulled into the
        /// instance store. If it is missing but the instance holds a custom theme, a new theme is
        /// rebuilt from the instance colors. Otherwise the instance falls back to the default
        /// instance's theme.
        /// </summary>
        public void RefreshColorTheme()
        {
            if (_themes.ThemeExists(_instancePreferences.ThemeId))
            {
                IColorTheme theme = _themes.GetTheme(_instancePreferences.ThemeId);

                _instancePreferences.CopyFromColorTheme(theme);
                _instancePreferences.Save();
            }
            else
            {
                if (_instancePreferences.IsCustomTheme)
                {
                    // The new theme reuses the missing theme id so the instance's ThemeId points
                    // at it again.
                    ColorTheme theme = _themes.CreateNewTheme(_instancePreferences.ThemeId);

                    _instancePreferences.CopyToColorTheme(theme);
                    // The name gets a "*" suffix and is passed through GenerateUniqueThemeName.
                    // For example, an instance theme named "Dark" yields a name based on "Dark*",
                    // adjusted by the list if that name is already taken.
                    theme.Name = _themes.GenerateUniqueThemeName(_instancePreferences.ThemeName + "*");
                    theme.Save();

                }
                else
                {
                    ResetToDefaultColorTheme();
                }
            }
        }

        /// <summary>
        /// Relies on checkDefaultPreferences having set the default ThemeId to a theme that exists,
        /// so GetTheme finds it.
        /// </summary>
        public void ResetToDefaultColorTheme()
        {
            Guid themeId = DefaultInstancePreferences.ThemeId;
            IColorTheme theme = _themes.GetTheme(themeId);
            InstancePreferences.CopyFromColorTheme(theme);
            InstancePreferences.Save();
        }

        /// <summary>
        /// Tracks at most one custom theme at a time. The early return compares against the last id
        /// seen, and _currentThemeId starts as Guid.Empty.
        /// </summary>
        public void SubscribeToNewColorTheme()
        {
            Guid newThemeId = InstancePreferences.ThemeId;

            if (Equals(_currentThemeId, newThemeId))
            {
                return;
            }

            // The previous custom theme, if any, is released before switching, so its updates no
            // longer reach the instance store.
            UnsubscribeFromColorTheme();

            // The id is recorded before the custom check, so a later call with the same predefined
            // id also returns early.
            _currentThemeId = newThemeId;
            IColorTheme theme = _themes.GetTheme(newThemeId);

            // Predefined themes get no subscription; only custom themes can change and raise
            // Updated.
            if (!theme.IsCustomTheme)
            {
                return;
            }

            IPreferenceConsumer customTheme = theme as IPreferenceConsumer;

            if (customTheme == null)
            {
                QUAREVIAUtils.Verify(false, "Theme does not support IPreferenceConsumer interface.");
                return;
            }

            // Stored so that UnsubscribeFromColorTheme can later detach exactly this handler.
            _currentCustomTheme = customTheme;

            customTheme.Subscribe(string.Empty);
            customTheme.Updated += themeUpdated;
        }

        /// <summary>
        /// After this runs, _currentThemeId still holds the old id, so SubscribeToNewColorTheme
        /// with that same id returns without subscribing again.
        /// </summary>
        public void UnsubscribeFromColorTheme()
        {
            if (_currentCustomTheme != null)
            {
                _currentCustomTheme.Updated -= themeUpdated;
                _currentCustomTheme.Unsubscribe();
                _currentCustomTheme = null;
            }
        }

        /// <summary>
        /// Each system-wide color is copied into its matching SystemWideColors slot. The copies for
        /// delayed quotes, end of day, unknown contract, synthetics, trade direction, aggressive
        /// buy and sell, net change, fast market and new high and low happen inside one nested edit
        /// scope. The new high and low percentage, button style, trade coloring mode and color
        /// picker palettes are set inside the outer scope only.
        /// </summary>
        public void SynchronizeSystemWidePreferencesToStyle(MonitorControlStyle monitorControlStyle)
        {
            // The outer edit scope wraps every change, so all the changes end together when it is
            // disposed.
            using (monitorControlStyle.Edit(true))
            {
                SystemWideColorsStyle systemWideColorsStyle = monitorControlStyle.GridStyle.SystemWideColorsStyle;

                using (systemWideColorsStyle.Edit(true))
                {
                    //sync delayed quotes colors
                    systemWideColorsStyle.SetValue(SystemWideColors.DelayedQuotesBkColor, _systemWidePreferences.DelayedQuoteBkColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.DelayedQuotesTextColor, _systemWidePreferences.DelayedQuoteTextColor);

                    //sync EOD colors
                    systemWideColorsStyle.SetValue(SystemWideColors.EodBkColor, _systemWidePreferences.EodBkColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.EodTextColor, _systemWidePreferences.EodTextColor);

                    //sync Contract not found colors
                    systemWideColorsStyle.SetValue(SystemWideColors.MonitorSymbolUnknownBackColor, _systemWidePreferences.ContractNotFoundBkColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.MonitorSymbolUnknownForeColor, _systemWidePreferences.ContractNotFoundTextColor);

                    //sync synthetics colors
                    systemWideColorsStyle.SetValue(SystemWideColors.SyntheticBackgroundColor, _systemWidePreferences.SyntheticBackgroundColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.SyntheticTextColor, _systemWidePreferences.SyntheticTextColor);

                    //sync trade colors
                    systemWideColorsStyle.SetValue(SystemWideColors.TradeUpTextColor, _systemWidePreferences.TradeUpTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.TradeUpBkColor, _systemWidePreferences.TradeUpBkColor);

                    systemWideColorsStyle.SetValue(SystemWideColors.TradeDownTextColor, _systemWidePreferences.TradeDownTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.TradeDownBkColor, _systemWidePreferences.TradeDownBkColor);

                    systemWideColorsStyle.SetValue(SystemWideColors.TradeFlatTextColor, _systemWidePreferences.TradeFlatTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.TradeFlatBkColor, _systemWidePreferences.TradeFlatBkColor);

                    //sync aggressive buy/aggressive sell colors
                    systemWideColorsStyle.SetValue(SystemWideColors.AggressiveBuyFGColor, _systemWidePreferences.AggressiveBuyTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.AggressiveBuyBGColor, _systemWidePreferences.AggressiveBuyBgColor);

                    systemWideColorsStyle.SetValue(SystemWideColors.AggressiveSellFGColor, _systemWidePreferences.AggressiveSellTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.AggressiveSellBGColor, _systemWidePreferences.AggressiveSellBgColor);

                    //sync net change colors
                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgPosTextColor, _systemWidePreferences.NetChgPosTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgPosBkColor, _systemWidePreferences.NetChgPosBkColor);

                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgNegTextColor, _systemWidePreferences.NetChgNegTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgNegBkColor, _systemWidePreferences.NetChgNegBkColor);

                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgZeroTextColor, _systemWidePreferences.NetChgZeroTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.NetChgZeroBkColor, _systemWidePreferences.NetChgZeroBkColor);

                    //sync Fast Market colors
                    systemWideColorsStyle.SetValue(SystemWideColors.FastMktTextColor, _systemWidePreferences.FastMktTextColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.FastMktBkColor, _systemWidePreferences.FastMktBkColor);

                    //sync New Hi/Lo colors
                    systemWideColorsStyle.SetValue(SystemWideColors.NewHighBkColor, _systemWidePreferences.NewHighBkColor);
                    systemWideColorsStyle.SetValue(SystemWideColors.NewLowBkColor, _systemWidePreferences.NewLowBkColor);
                }

                //sync NewHiLoPercentage
                monitorControlStyle.GridStyle.NewHiLoPercentage = _systemWidePreferences.NewHiLoPercentage;

                // The system-wide button style is converted to the style's appearance type before
                // it is assigned.
                monitorControlStyle.ButtonStyle = ButtonStyleUtils.QuareviaButtonStyleToAppearanceStyle(_systemWidePreferences.QUAREVIAButtonStyle);
                monitorControlStyle.GridStyle.TradeColoringMode = _systemWidePreferences.TradeColoringMode;

                // The color picker style gets its own edit scope, nested inside the outer one,
                // like the system-wide colors.
                ColorPickerStyle cps = monitorControlStyle.ColorPickerStyle;
                using (cps.Edit(true))
                {
                    cps.CustomColors = _systemWidePreferences.ColorPickerCustomColors;
                    cps.PredefinedColors = _systemWidePreferences.ColorPickerPredefinedColors;
                }
            }
        }

        /// <summary>
        /// Copies the nine global trading cell colors into the grid's trading style in one edit
        /// scope, covering buy and sell, bid and ask, working orders at best, aggressive, and
        /// implied bid and ask.
        /// </summary>
        public static void SynchronizeTradingPreferencesToStyle(MonitorControlStyle monitorControlStyle, ITradingPreferencesProvider tradingPreferencesProvider)
        {

            // Only an OrdPosTrkException is caught. It is logged and the method returns, so the
            // style can be left partly updated if it is thrown midway.
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(tradingPreferencesProvider, "tradingPreferencesProvider");
                QUAREVIAUtils.VerifyArgumentNotNull(monitorControlStyle, "monitorControlStyle");

                IGlobalTradingPreferences globalTradingPreferences = tradingPreferencesProvider.GlobalTradingPreferences;

                using (monitorControlStyle.Edit(true))
                {
                    GlobalTradingPreferencesStyle gts = monitorControlStyle.GridStyle.GlobalTradingPreferencesStyle;

                    // synchronize style
                    gts.SellCellColor = globalTradingPreferences.SellCellsColor;
                    gts.BuyCellColor = globalTradingPreferences.BuyCellsColor;
                    gts.CustomBidCellColor = globalTradingPreferences.BidCellsColor;
                    gts.CustomAskCellColor = globalTradingPreferences.AskCellsColor;
                    gts.WorkingBuyAtBestBidColor = globalTradingPreferences.WorkingBuyAtBestBidColor;
                    gts.WorkingSellAtBestAskColor = globalTradingPreferences.WorkingSellAtBestAskColor;
                    gts.AggressiveColor = globalTradingPreferences.AggressiveColor;
                    gts.ImpliedAskColor = globalTradingPreferences.ImpliedAskColor;
                    gts.ImpliedBidColor = globalTradingPreferences.ImpliedBidColor;
                }
            }
            catch (OrdPosTrkException ex)
            {
                Log.Error(ex, "[MonitorPreferencesManager.SynchronizeTradingPreferencesToStyle] Method failed.");
            }
        }

        /// <summary>
        /// Updates a single trading color selected by tradingColorAx. Only the buy and sell
        /// backgrounds and the two working-at-best backgrounds are mapped; any other value opens
        /// and closes the edit scope without changing a color.
        /// </summary>
        public static void SynchronizeTradingPreferencesToStyle(MonitorControlStyle monitorControlStyle, Color color, GlobalTradingColorAx tradingColorAx)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(monitorControlStyle, "monitorControlStyle");

            using (monitorControlStyle.Edit(true))
            {
                GlobalTradingPreferencesStyle gts = monitorControlStyle.GridStyle.GlobalTradingPreferencesStyle;
                switch (tradingColorAx)
                {
                    case GlobalTradingColorAx.BackgroundBuy:
                        gts.BuyCellColor = color;
                        break;

                    case GlobalTradingColorAx.BackgroundSell:
                        gts.SellCellColor = color;
                        break;

                    case GlobalTradingColorAx.BackgroundWorkingBuyAtBestBid:
                        gts.WorkingBuyAtBestBidColor = color;
                        break;

                    case GlobalTradingColorAx.BackgroundWorkingSellAtBestAsk:
                        gts.WorkingSellAtBestAskColor = color;
                        break;
                }
            }
        }

        /// <summary>
        /// The archive layout is one version byte followed by the instance preferences as a counted
        /// byte array. The shared, system-wide, global and theme data are not written.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Must read the same layout that Serialize writes. Version 0 is the only format handled;
        /// any other byte fails Verify, and nothing more is read.
        /// </summary>
        public void Deserialize(IBitReader archive, bool isReplication)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte version = archive.ReadByte();

            if (version == 0)
            {
                // isReplication is passed through unchanged to the instance store's own
                // Deserialize.
                deserializeVersion0(archive, isReplication);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(MonitorPreferencesManager));
            }
        }

        /// <summary>
        /// Moves the instance store's page-group subscription to another group, and does nothing
        /// when the name is unchanged. The old group is unsubscribed only while the manager is
        /// subscribed. The new group is subscribed whether or not Subscribe was called. The tab
        /// group is not touched.
        /// </summary>
        public void ChangePageGroup(string newPageGroupName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(newPageGroupName, "newPageGroupName");

            if (Equals(newPageGroupName, _pageGroupName))
            {
                return;
            }

            if (_isSubscribed)
            {
                _instancePreferences.Unsubscribe(_pageGroupName);
            }

            _pageGroupName = newPageGroupName;
            _instancePreferences.Subscribe(_pageGroupName);
        }

        /// <summary>
        /// Writes the current instance values into the global store and persists them; later
        /// managers built with the apply-global flag then start from these values.
        /// </summary>
        public void SaveInstancePreferencesToGlobal()
        {
            _globalPreferences.CopyFrom(_instancePreferences);
            _globalPreferences.Save();
        }

        /// <summary>
        /// Falls back to PredefinedColorThemes.DefaultThemeId when the stored default theme has
        /// been removed, and saves that choice so later loads see a valid id.
        /// </summary>
        private void checkDefaultPreferences()
        {
            if (!_themes.ThemeExists(DefaultInstancePreferences.ThemeId))
            {
                DefaultInstancePreferences.ThemeId = PredefinedColorThemes.DefaultThemeId;
                DefaultInstancePreferences.Save();
            }
        }

        /// <summary>
        /// The instance store listens on both the page group and the tab group. Only the page group
        /// name is kept, for ChangePageGroup; the other stores subscribe with an empty group name.
        /// </summary>
        private void subscribe(string pageGroupName, string tabGroupName)
        {
            _themes.IsSubscribed = true;
            _pageGroupName = pageGroupName;

            _instancePreferences.Subscribe(pageGroupName);
            _instancePreferences.Subscribe(tabGroupName);

            _defaultInstancePreferences.Subscribe(string.Empty);

            _sharedPreferences.Subscribe(string.Empty);
            _systemWidePreferences.Subscribe(string.Empty);
        }

        /// <summary>
        /// Stores are released in the reverse order of subscribe, and the theme list is marked
        /// unsubscribed last.
        /// </summary>
        private void unsubscribe()
        {
            _systemWidePreferences.Unsubscribe();
            _sharedPreferences.Unsubscribe();
            _defaultInstancePreferences.Unsubscribe();
            _instancePreferences.Unsubscribe();

            _themes.IsSubscribed = false;
        }

        /// <summary>
        /// Handler for the custom theme's Updated event. The sender must be the theme itself, and
        /// its colors are copied into the instance store and saved.
        /// </summary>
        private void themeUpdated(object sender, EventArgs e)
        {
            IColorTheme theme = sender as IColorTheme;
            QUAREVIAUtils.Verify(theme != null, "Theme is Null.");

            InstancePreferences.CopyFromColorTheme(theme);
            InstancePreferences.Save();
        }

        /// <summary>
        /// The version byte is written by Serialize before this runs; adding a new format means
        /// bumping SERIALIZATION_VERSION and adding a matching branch in Deserialize.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteCountedByteArray(_instancePreferences.Serialize());
        }

        private void deserializeVersion0(IBitReader archive, bool isReplication)
        {
            _instancePreferences.Deserialize(archive.ReadCountedByteArray(), isReplication);
        }

        /// <summary>
        /// A no-op when false; when true, the global values replace the instance values and are
        /// saved at once.
        /// </summary>
        private void applyGlobalPreferences(bool toUseGlobalPreferences)
        {
            if (toUseGlobalPreferences)
            {
                _instancePreferences.CopyFrom(_globalPreferences);
                _instancePreferences.Save();
            }
        }

        /// <summary>
        /// Written with WriteByte, so it has to stay within the byte range, and it has to match the
        /// version branch in Deserialize.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        private readonly MonitorsSharedPreferences _sharedPreferences;
        private readonly SystemWidePreferencesConsumer _systemWidePreferences;
        private readonly ThemesList _themes;

        private readonly MonitorPreferences _instancePreferences;

        private readonly MonitorPreferences _defaultInstancePreferences;
        private readonly MonitorGlobalPreferences _globalPreferences;
        /// <summary>
        /// Non-null only while a custom theme subscription is active; SubscribeToNewColorTheme sets
        /// it and UnsubscribeFromColorTheme clears it.
        /// </summary>
        private IPreferenceConsumer _currentCustomTheme;
        /// <summary>
        /// The theme id last handled by SubscribeToNewColorTheme, kept whether or not that theme
        /// was custom.
        /// </summary>
        private Guid _currentThemeId;
        /// <summary>
        /// Set by subscribe and ChangePageGroup, and used to unsubscribe the old page group when it
        /// changes.
        /// </summary>
        private string _pageGroupName;
        /// <summary>
        /// Set by Subscribe and cleared by Unsubscribe; it guards against a double subscription and
        /// makes Unsubscribe idempotent.
        /// </summary>
        private bool _isSubscribed;
    }
}
