/*
 * Stores per-row presenter state, here whether a row is collapsed, in a settings bag under a key
 * made from the row name and property name. Changing a stored value raises a property-changed
 * notification carrying that key. A row with no name has no key, so reads return null and writes
 * are ignored.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    /// <summary>Represents a common settings for all types of symbol model presenters.</summary>
    public class SymbolModelPresenterSettingsBase : ChangeableObject
    {
        private const string CollapsedBool = "Collapsed";

        private readonly ISettingsBag _settings;

        public SymbolModelPresenterSettingsBase(ISettingsBag settings)
        {
            _settings = QUAREVIAUtils.EnsureArgumentNotNull(settings);
        }

        public void SetRowCollapsed(RowBase row, bool? value)
        {
            var currentValue = GetRowCollapsed(row);
            string key;
            // Nothing is written and no notification is raised when the value matches the current
            // one or the row has no name; passing null clears the setting.
            if (Equals(value, currentValue) || !tryGetPropertyKey(QUAREVIAUtils.EnsureArgumentNotNull(row), CollapsedBool, out key))
                return;
            _settings[key] = value.HasValue ? (object)value.Value : null;
            RaisePropertyChanged(key);
        }

        public bool? GetRowCollapsed(RowBase row)
        {
            string key;
            if (!tryGetPropertyKey(QUAREVIAUtils.EnsureArgumentNotNull(row), CollapsedBool, out key))
                return null;
            var storedValue = _settings[key];
            // A missing value means unset; Convert accepts a stored bool or a string such as
            // "True", parsed with invariant culture.
            return storedValue != null ? Convert.ToBoolean(storedValue, CultureInfo.InvariantCulture) : (bool?)null;
        }

        protected ISettingsBag Settings
        {
            [DebuggerStepThrough]
            get { return _settings; }
        }

        protected static bool tryGetPropertyKey(RowBase row, string propertyName, out string key)
        {
            // The key is a concatenation of row name and property.
            if (row != null && !string.IsNullOrEmpty(row.Name))
            {
                // For a row named Risk this yields Risk.Collapsed.
                key = row.Name + "." + propertyName;
                return true;
            }

            key = null;
            return false;
        }
    }
}
