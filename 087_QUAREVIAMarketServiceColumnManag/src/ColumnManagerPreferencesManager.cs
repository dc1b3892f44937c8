using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManager.DialogModel;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Manages column manager dialog preferences.
    /// </summary>
    internal sealed class ColumnManagerPreferencesManager
    {
        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnManagerPreferencesManager"/>.
        /// </summary>
        /// <param name="preferencesManager">The preferences manager.</param>
        public ColumnManagerPreferencesManager(IPreferenceManager preferencesManager)
        {
            // Dialog and template preferences are loaded once here; system-wide preferences are
            // loaded only when a dialog is created.
            _systemWidePreferences = new SystemWidePreferencesConsumer(preferencesManager);
            _dialogPreferences = new ColumnManagerDialogPreferencesConsumer(preferencesManager);
            _templatesPreferences = new TemplatesPreferencesConsumer(preferencesManager);

            _dialogPreferences.Load();
            _templatesPreferences.Load();
        }

        /// <summary>
        /// Gets the system wide preferences.
        /// </summary>
        public IPreferenceConsumer SystemWidePreferences
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _systemWidePreferences; }
        }

        /// <summary>
        /// Applies dialog settings to the specified dialog.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        public void ApplyDialogSettings(IColumnManagerDialog dialog)
        {
            dialog.VerifyArgumentNotNull("dialog");
            dialog.FontSize = _dialogPreferences.FontSize;
            // Sets or clears only the column sources panel flag, leaving other hidden elements as
            // they were.
            dialog.HiddenElements = dialog.HiddenElements.SetFlag(
                ColumnManagerDialogOptionalElements.ColumnSource,
                _dialogPreferences.IsColumnSourcesPanelCollapsed);
            dialog.ClientSize = new System.Drawing.Size(_dialogPreferences.DialogWidth, _dialogPreferences.DialogHeight);
            var dialogLocation = _dialogPreferences.DialogLocation;
            // No location is applied when none is saved, so the dialog keeps its default position.
            if (dialogLocation != null)
            {
                // The saved position is adjusted before use, so a location saved on another screen
                // layout can still be placed.
                dialog.Location = FormUtil.AdjustDialogScreenLocation(dialogLocation.Value);
            }
        }

        /// <summary>
        /// Saves dialog settings.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        public void SaveDialogSettings(IColumnManagerDialog dialog)
        {
            dialog.VerifyArgumentNotNull("dialog");
            _dialogPreferences.DialogHeight = dialog.ClientSize.Height;
            _dialogPreferences.DialogWidth = dialog.ClientSize.Width;
            _dialogPreferences.FontSize = dialog.FontSize;
            // Stored as a collapsed flag so ApplyDialogSettings restores the same panel state.
            _dialogPreferences.IsColumnSourcesPanelCollapsed = dialog.HiddenElements.Contains(ColumnManagerDialogOptionalElements.ColumnSource);
            _dialogPreferences.DialogLocation = dialog.Location;
            _dialogPreferences.SaveDefaults();
        }

        /// <summary>
        /// Applies system wide preferences to the specified dialog.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        /// <remarks>
        /// System wide preferences contains information about button style.
        /// </remarks>
        public void ApplySystemWideSettings(IColumnManagerDialog dialog)
        {
            dialog.VerifyArgumentNotNull("dialog");
            QUAREVIAButtonStyle buttonStyle = _systemWidePreferences.QUAREVIAButtonStyle;
            dialog.AppearanceStyle = buttonStyle;
        }

        /// <summary>
        /// Loads templates from preferences file.
        /// </summary>
        /// <returns>Loaded templates.</returns>
        public IEnumerable<ColumnsTemplate> LoadTemplates()
        {
            return _templatesPreferences.Templates;
        }

        /// <summary>
        /// Saves templates to preferences file.
        /// </summary>
        /// <param name="templates">Templates, which should be saved.</param>
        public void SaveTemplates(IEnumerable<ColumnsTemplate> templates)
        {
            // Copied into an array so later changes to the source sequence do not affect what is
            // stored; null stays null and the consumer's setter turns it into an empty list.
            _templatesPreferences.Templates = templates == null ? null : new List<ColumnsTemplate>(templates).ToArray();
            _templatesPreferences.SaveDefaults();
        }
        #endregion

        #region Private data

        private readonly SystemWidePreferencesConsumer _systemWidePreferences;
        private readonly ColumnManagerDialogPreferencesConsumer _dialogPreferences;
        private readonly TemplatesPreferencesConsumer _templatesPreferences;
        #endregion
    }
}
