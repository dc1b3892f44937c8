/*
 * Drives the monitor display preferences page by moving values between a DisplayPreferencesControl
 * and the monitor's stored preferences. OnInitialize borrows the instance's
 * MonitorPreferencesManager from a register, builds a ThemesManager and a second manager for the
 * trading preview, fills the control, and then wires control events. While the page is open, edits
 * to the style are written at once into the trading preview group, and color picker custom colors
 * are saved at once. Color theme rename, duplicate and delete edits are held in the ThemesManager.
 * OnApply validates the control, writes system-wide, instance, default and shared preferences, and
 * commits theme changes. OnDispose unhooks the events and returns the borrowed manager.
 */
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Monitor.Service.MonitorController;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.PortfolioMonitor;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    /// <summary>
    /// Abstract in use because the constructor is protected: a subclass builds the hosted control
    /// and passes it in.
    /// </summary>
    public class MonitorPreferencePage : PreferencePage<DisplayPreferencesControl> {
        #region Private Fields

        /// <summary>
        /// Created as soon as the page object is constructed. It supplies the preference manager,
        /// the register of per-instance managers and the enablement manager.
        /// </summary>
        private readonly MonitorPreferencesManagerComponent _monitorPreferenceComponents = ComponentManagerAx.ComponentManagerInstance.CreateObject<MonitorPreferencesManagerComponent>();
        /// <summary>
        /// Borrowed from the register by InstanceId in OnInitialize and handed back by Release in
        /// OnDispose. It stays null if OnInitialize fails before the Get call.
        /// </summary>
        private MonitorPreferencesManager _monitorPreferencesManager;
        /// <summary>
        /// Writes the live style under the trading preview instance id and the
        /// "TRADING_PREVIEW_GROUP_NAME" owner, which PortfolioMonitorTradingPreviewPage loads and
        /// subscribes to.
        /// </summary>
        private MonitorPreferencesManager _tradingPreviewMonitorPreferencesManager;
        /// <summary>
        /// Owned by this page: created in OnInitialize and disposed in OnDispose.
        /// </summary>
        private ThemesManager _colorThemeManager;

        #endregion

        #region Constructors

        protected MonitorPreferencePage(DisplayPreferencesControl preferencesControl)
            : base(preferencesControl) {
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Shorthand for the editor inside the hosted control; DebuggerStepThrough keeps the
        /// debugger from stepping into this getter.
        /// </summary>
        private IColorThemeEditor ColorThemeEditor {
            [DebuggerStepThrough]
            get { return HostedControl.ColorThemeEditor; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Events are removed first so that no handler runs against the managers while they are
        /// being released. The register entry is released only when OnInitialize got one, so a
        /// failed initialization does not release an id it never took.
        /// </summary>
        protected override void OnDispose() {
            unsubscribeFromPreferencesControl();

            DisposeUtility.Dispose(ref _colorThemeManager);

            if (_monitorPreferencesManager != null) {
                _monitorPreferenceComponents.MonitorPreferencesManagerRegister.Release(InstanceId);
                _monitorPreferencesManager = null;
            }

            base.OnDispose();
        }

        /// <summary>
        /// The three Verify calls guard the nullable values read below: PreferencesTarget.Value,
        /// QuoteMode.Value and the selected theme id. HostedControl.Apply runs before
        /// MonitorControlStyle is read, so that the style reflects the control's latest edits.
        /// </summary>
        protected override void OnApply() {
            base.OnApply();

            QUAREVIAUtils.Verify(HostedControl.PreferencesTarget.HasValue, "Preference target is not set.");
            QUAREVIAUtils.Verify(HostedControl.QuoteMode.HasValue, "Quote Mode is not set.");
            QUAREVIAUtils.Verify(ColorThemeEditor.HasSelectedColorTheme, "Color theme is not set.");

            HostedControl.Apply();

            _monitorPreferencesManager.SystemWidePreferences.QUAREVIAButtonStyle =
                ButtonStyleUtils.AppearanceStyleToQuareviaButtonStyle(HostedControl.MonitorControlStyle.ButtonStyle);
            _monitorPreferencesManager.SystemWidePreferences.Save();

            // Instance preferences are assembled from four sources: the selected theme's metadata,
            // the study parameter flag, the quote mode and the style. They are saved later by the
            // target switch.
            var selectedColorThemeId = ColorThemeEditor.SelectedColorThemeId;
            var selectedTheme = _colorThemeManager.GetTheme(selectedColorThemeId);
            _monitorPreferencesManager.InstancePreferences.CopyMetadataFromColorTheme(selectedTheme);
            _monitorPreferencesManager.InstancePreferences.AreIndicatorParametersShown = HostedControl.IsStudyParametersSelected;
            _monitorPreferencesManager.InstancePreferences.QuoteMode = HostedControl.QuoteMode.Value;

            _monitorPreferencesManager.InstancePreferences.CopyFromStyle(HostedControl.MonitorControlStyle);

            // With "apply to all new monitors" checked, the whole instance set becomes the
            // default. Otherwise the default is only repaired when its theme was deleted in this
            // session: it takes the predefined theme's colors, so that new monitors do not point
            // at a removed theme.
            if (HostedControl.ToApplyToAllNewMonitors) {
                _monitorPreferencesManager.DefaultInstancePreferences.CopyFrom(_monitorPreferencesManager.InstancePreferences);
                _monitorPreferencesManager.DefaultInstancePreferences.Save();
            } else {
                //If theme, selected as default is marked for removal, then copy default predefined theme colors instead.
                var defaultThemeId = _monitorPreferencesManager.DefaultInstancePreferences.ThemeId;
                if (_colorThemeManager.IsMarkedForRemoval(defaultThemeId)) {
                    var defaultPredefinedTheme = _colorThemeManager.GetDefaultPredefinedTheme();

                    _monitorPreferencesManager.DefaultInstancePreferences.CopyFromColorTheme(defaultPredefinedTheme);
                    _monitorPreferencesManager.DefaultInstancePreferences.Save();
                }
            }

            // Runs after the default repair above, so that IsMarkedForRemoval still sees the marks
            // that deleteColorTheme set in this session.
            _colorThemeManager.ApplyChanges();

            // The target chooses the scope of the instance save. Global uses the plain Save. Group
            // saves under this page's GroupName as owner. Instance saves for this instance only.
            // The override case also copies the instance values to global and flags the global
            // colors and fonts as applied.
            switch (HostedControl.PreferencesTarget.Value) {
                case PreferencesTarget.Global:
                    _monitorPreferencesManager.InstancePreferences.Save();

                    break;

                case PreferencesTarget.Group:
                    _monitorPreferencesManager.InstancePreferences.Save(PreferenceApplyingStyle.Owner, GroupName);

                    break;

                case PreferencesTarget.Instance:
                    _monitorPreferencesManager.InstancePreferences.Save(PreferenceApplyingStyle.Instance);

                    break;

                case PreferencesTarget.InstanceOverrideGroupAndGlobal:
                    _monitorPreferencesManager.InstancePreferences.Save(PreferenceApplyingStyle.OverrideHierarchy);
                    _monitorPreferencesManager.SaveInstancePreferencesToGlobal();

                    SetGlobalColorsApplied();
                    SetGlobalFontsApplied();

                    break;

                // Reached only for an enum value that none of the four cases covers. The Verify
                // call receives the value so that it can be reported.
                default:
                    QUAREVIAUtils.Verify(false, "Not supported preferences apply target {0} received.", HostedControl.PreferencesTarget.Value);
                    break;
            }

            // Shared preferences are written for every target, after the switch, and do not depend
            // on the chosen scope.
            _monitorPreferencesManager.SharedPreferences.ShowCloseConfirmationDialog = HostedControl.ShowCloseConfirmationDialog;
            _monitorPreferencesManager.SharedPreferences.SleepingTimeout = HostedControl.SleepingTimeout;
            _monitorPreferencesManager.SharedPreferences.Save();
        }

        /// <summary>
        /// Handlers are subscribed before the managers exist. The handlers that use
        /// _colorThemeManager check it for null and only log.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            try {
                initializeLayout();
                subscribeToPreferencesControl();
                // initializeColorThemeEditor selects a theme, and the selection event then calls
                // loadColorsOfSelectedColorTheme. That handler needs _colorThemeManager, so the
                // ThemesManager is created before initializeColorThemeEditor runs.
                _monitorPreferencesManager = _monitorPreferenceComponents.MonitorPreferencesManagerRegister.Get(InstanceId);

                _tradingPreviewMonitorPreferencesManager = new MonitorPreferencesManager(_monitorPreferenceComponents.PreferenceManager, false, TRADING_PREVIEW_INSTANCE_ID,
                    TRADING_PREVIEW_INSTANCE_ID, TRADING_PREVIEW_INSTANCE_ID);

                _colorThemeManager = new ThemesManager(_monitorPreferenceComponents.PreferenceManager);

                // Initialize controls
                HostedControl.IsStudyParametersSelected = _monitorPreferencesManager.InstancePreferences.AreIndicatorParametersShown;
                HostedControl.ShowCloseConfirmationDialog = _monitorPreferencesManager.SharedPreferences.ShowCloseConfirmationDialog;
                HostedControl.IsStudyParametersEnabled = _monitorPreferenceComponents.EnablementManager.GetAnalyticsInMonitorEnablement();
                HostedControl.SleepingTimeout = _monitorPreferencesManager.SharedPreferences.SleepingTimeout;
                HostedControl.QuoteMode = _monitorPreferencesManager.InstancePreferences.QuoteMode;
                // The target is reset to Global each time the page initializes; it is not read
                // from stored preferences.
                HostedControl.PreferencesTarget = PreferencesTarget.Global;

                initializeColorThemeEditor();

                // System-wide values are copied into the style first and instance values second.
                // Apply then pushes the style into the control.
                _monitorPreferencesManager.SynchronizeSystemWidePreferencesToStyle(HostedControl.MonitorControlStyle);
                _monitorPreferencesManager.InstancePreferences.CopyToStyle(HostedControl.MonitorControlStyle);
                HostedControl.Apply();

                // Called directly so that the trading preview group starts out with the loaded
                // style before the user makes any edit.
                onMonitorControlStyleChanged(this, EventArgs.Empty);
            } catch (Exception e) {
                Log.Error(e, "Initialization of Monitor Preferences Page is failed!");
                Visible = false;
            }
        }

        /// <summary>
        /// Saves the current style and button style under the preview group owner on every style
        /// change, not only on Apply. This lets the preview page follow the user's edits live.
        /// </summary>
        private void onMonitorControlStyleChanged(object sender, EventArgs e) {
            _tradingPreviewMonitorPreferencesManager.InstancePreferences.CopyFromStyle(HostedControl.MonitorControlStyle);
            _tradingPreviewMonitorPreferencesManager.InstancePreferences.Save(PreferenceApplyingStyle.Owner, "TRADING_PREVIEW_GROUP_NAME");

            _tradingPreviewMonitorPreferencesManager.SystemWidePreferences.QUAREVIAButtonStyle =
                ButtonStyleUtils.AppearanceStyleToQuareviaButtonStyle(HostedControl.MonitorControlStyle.ButtonStyle);
            _tradingPreviewMonitorPreferencesManager.SystemWidePreferences.Save(PreferenceApplyingStyle.Owner, "TRADING_PREVIEW_GROUP_NAME");
        }

        /// <summary>
        /// Each of the six handlers added here is removed by unsubscribeFromPreferencesControl.
        /// </summary>
        private void subscribeToPreferencesControl() {
            HostedControl.Modified += onPreferencesControlModified;
            HostedControl.ColorThemeEditor.SelectedColorThemeChanged += onPreferencesControlColorThemeChanged;
            HostedControl.ColorThemeEditor.CommandRequested += onColorThemeEditorCommandRequested;
            HostedControl.MonitorControlStyle.ColorPickerStyle.Changed += onColorPickerStyleChanged;
            HostedControl.ThemeColorsChanged += onPreferencesControlThemeColorsChanged;
            HostedControl.MonitorControlStyle.Changed += onMonitorControlStyleChanged;
        }

        /// <summary>
        /// Custom colors are saved as soon as they change. They do not wait for OnApply, so they
        /// are kept even if the page is cancelled.
        /// </summary>
        private void onColorPickerStyleChanged(object sender, EventArgs e) {
            _monitorPreferencesManager.SystemWidePreferences.ColorPickerCustomColors = HostedControl.MonitorControlStyle.ColorPickerStyle.CustomColors;
            _monitorPreferencesManager.SystemWidePreferences.Save();
        }

        private void unsubscribeFromPreferencesControl() {
            HostedControl.Modified -= onPreferencesControlModified;
            HostedControl.ColorThemeEditor.SelectedColorThemeChanged -= onPreferencesControlColorThemeChanged;
            HostedControl.ColorThemeEditor.CommandRequested -= onColorThemeEditorCommandRequested;
            HostedControl.ThemeColorsChanged -= onPreferencesControlThemeColorsChanged;
            HostedControl.MonitorControlStyle.ColorPickerStyle.Changed -= onColorPickerStyleChanged;
            HostedControl.MonitorControlStyle.Changed -= onMonitorControlStyleChanged;
        }

        private void onPreferencesControlThemeColorsChanged(object sender, EventArgs e) {
            saveModifiedThemeColors();
        }

        /// <summary>
        /// Copies the control's edited colors into the selected theme object and updates that
        /// theme's swatch to the new header background color. The edit goes to the object held by
        /// _colorThemeManager, and OnApply later calls ApplyChanges on that manager. With no theme
        /// selected, the call does nothing.
        /// </summary>
        private void saveModifiedThemeColors() {
            if (_colorThemeManager == null) {
                logErrorAndFail("[MonitorPreferencesManager.saveModifiedThemeColors] Attempt to save modified theme colors for not initialized Display Preferences page.");
                return;
            }

            if (!ColorThemeEditor.HasSelectedColorTheme)
                return;

            var selectedColorThemeId = ColorThemeEditor.SelectedColorThemeId;
            var selectedTheme = _colorThemeManager.GetTheme(selectedColorThemeId);
            selectedTheme.Assign(HostedControl.ThemeColors);
            ColorThemeEditor.SetColorThemeBaseColor(selectedColorThemeId, selectedTheme.HeaderBackgroundColor);
        }

        /// <summary>
        /// Rename and Duplicate first ask for a name, using the current name as the starting text.
        /// They act only when RequestColorThemeName returns true, and return either way. Delete
        /// acts without asking. Any other command falls through to the error log.
        /// </summary>
        private void onColorThemeEditorCommandRequested(object sender, DataEventArgs<ColorThemeEditorCommand> e) {
            if (_colorThemeManager == null) {
                logErrorAndFail("[MonitorPreferencesManager.onColorThemeEditorCommandRequested] Attempt to handle command of color theme editor for not initialized Display Preferences page.");
                return;
            }

            if (!ColorThemeEditor.HasSelectedColorTheme)
                return;

            var selectedColorThemeId = ColorThemeEditor.SelectedColorThemeId;
            string selectedColorThemeName;

            switch (e.Data) {
                case ColorThemeEditorCommand.Rename:
                case ColorThemeEditorCommand.Duplicate:
                    selectedColorThemeName = ColorThemeEditor.GetColorThemeName(selectedColorThemeId);
                    if (ColorThemeEditor.RequestColorThemeName(e.Data, ref selectedColorThemeName)) {
                        if (e.Data == ColorThemeEditorCommand.Rename) {
                            renameColorTheme(selectedColorThemeId, selectedColorThemeName);
                        } else {
                            duplicateColorTheme(selectedColorThemeId, selectedColorThemeName);
                        }

                        return;
                    }

                    return;

                case ColorThemeEditorCommand.Delete:
                    deleteColorTheme(selectedColorThemeId);
                    return;
            }

            logErrorAndFail("[MonitorPreferencesManager.onColorThemeEditorCommandRequested] Not supported command '{0}' is requested to perform.", e.Data);
        }

        /// <summary>
        /// Updates the theme object first and the editor list second. SetModified marks the page as
        /// changed, so that Apply saves the new name.
        /// </summary>
        private void renameColorTheme(Guid colorThemeId, string newColorThemeName) {
            _colorThemeManager.GetTheme(colorThemeId).Name = newColorThemeName;
            ColorThemeEditor.SetColorThemeName(colorThemeId, newColorThemeName);
            SetModified();
        }

        /// <summary>
        /// Duplicate returns a theme with its own Id. The editor gets that Id, together with the
        /// copy's header color and custom flag.
        /// </summary>
        private void duplicateColorTheme(Guid colorThemeId, string newColorThemeName) {
            var duplicateTheme = _colorThemeManager.Duplicate(colorThemeId, newColorThemeName);
            ColorThemeEditor.AddColorTheme(duplicateTheme.Id, newColorThemeName, duplicateTheme.HeaderBackgroundColor, duplicateTheme.IsCustomTheme);
            SetModified();
        }

        /// <summary>
        /// The theme is only marked in the ThemesManager. OnApply checks the same mark when it
        /// decides whether the default preferences need the predefined theme.
        /// </summary>
        private void deleteColorTheme(Guid colorThemeId) {
            _colorThemeManager.MarkForRemoval(colorThemeId);
            ColorThemeEditor.RemoveColorTheme(colorThemeId);
            SetModified();
        }

        private void onPreferencesControlColorThemeChanged(object sender, EventArgs e) {
            loadColorsOfSelectedColorTheme();
        }

        /// <summary>
        /// Loads the selected theme's colors into the control. It runs on every selection change,
        /// including the one made by initializeColorThemeEditor.
        /// </summary>
        private void loadColorsOfSelectedColorTheme() {
            if (_colorThemeManager == null) {
                logErrorAndFail("[MonitorPreferencesManager.loadColorsOfSelectedColorTheme] Attempt to load colors of color theme for not initialized Display Preferences page.");
                return;
            }

            if (!ColorThemeEditor.HasSelectedColorTheme)
                return;

            var selectedTheme = _colorThemeManager.GetTheme(ColorThemeEditor.SelectedColorThemeId);
            HostedControl.ThemeColors.Assign(selectedTheme);
        }

        private void onPreferencesControlModified(object sender, EventArgs e) {
            SetModified();
        }

        /// <summary>
        /// The list is cleared before it is filled, so that the editor never holds the same theme
        /// twice. Suspending layout groups the additions into one layout pass.
        /// </summary>
        private void initializeColorThemeEditor() {
            ColorThemeEditor.SuspendLayout();
            ColorThemeEditor.RemoveAllColorThemes();

            foreach (var theme in _colorThemeManager.Themes) {
                ColorThemeEditor.AddColorTheme(theme.Id, theme.Name, theme.HeaderBackgroundColor, theme.IsCustomTheme);
            }

            ColorThemeEditor.ResumeLayout();

            // Apply proper theme ID:
            var appliedThemeId = _monitorPreferencesManager.InstancePreferences.ThemeId;
            if (_colorThemeManager.ThemeExists(appliedThemeId)) {
                ColorThemeEditor.SelectedColorThemeId = appliedThemeId;
            } else {
                logErrorAndFail("[MonitorPreferencesManager.initializeColorThemeEditor] Applied color theme does not exist in the list of color themes!");
            }

            ColorThemeEditor.IsUserAllowedToAddRemoveColorThemes = true;
        }

        /// <summary>
        /// The control keeps its DefaultSize, pinned to the top left instead of docked. The page
        /// scrolls when its host is smaller than that size. ResumeLayout(false) skips the immediate
        /// layout pass.
        /// </summary>
        private void initializeLayout() {
            SuspendLayout();

            HostedControl.Dock = DockStyle.None;
            HostedControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            HostedControl.Location = new Point(0, 0);
            HostedControl.Size = DefaultSize;

            Size = DefaultSize;
            AutoScroll = true;

            ResumeLayout(false);
        }

        /// <summary>
        /// Writes the formatted message to the error log. Each caller returns right after calling
        /// it.
        /// </summary>
        private static void logErrorAndFail(string format, params object[] arguments) {
            Log.Error(format, arguments);
        }

        #endregion
    }
}
