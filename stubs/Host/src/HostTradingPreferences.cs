// Stand-in for the native host application (not part of this code and not rebuilt): one group of its
// trading preferences, kept in the [TradingPreferences] sections of Config/OrderManager.ini by setting name.

using System;
using System.Collections.Generic;
using System.Globalization;

using ORILib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A group of trading preferences: values are read by setting id (the name of its
    /// <see cref="eTPSettingID"/>) from the group's section, else from the global section; set values
    /// are staged until <see cref="ApplyChanges"/> writes them and tells the host's consumers.
    /// </summary>
    internal sealed class HostTradingPreferences : ITradingPreferences
    {
        private readonly HostOrderManager _manager;
        private readonly IniFile _data;
        private readonly string _section;
        private readonly string _globalSection;
        private readonly Dictionary<string, string> _staged = new Dictionary<string, string>();

        public HostTradingPreferences(HostOrderManager manager, IniFile data, string section, string globalSection)
        {
            _manager = manager;
            _data = data;
            _section = section;
            _globalSection = globalSection;
        }

        public bool GetValueBool(int settingId)
        {
            string value = read(settingId);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public int GetValueInt(int settingId)
        {
            return (int)GetValueDecimal(settingId);
        }

        public double GetValueDouble(int settingId)
        {
            return (double)GetValueDecimal(settingId);
        }

        public ulong GetValueUInt64(int settingId)
        {
            return (ulong)GetValueDecimal(settingId);
        }

        public decimal GetValueDecimal(int settingId)
        {
            string value = read(settingId);
            return string.IsNullOrEmpty(value) ? 0 : decimal.Parse(value, CultureInfo.InvariantCulture);
        }

        public string GetValueString(int settingId)
        {
            return read(settingId) ?? string.Empty;
        }

        public void SetValueBool(int settingId, bool value)
        {
            stage(settingId, value ? "1" : "0");
        }

        public void SetValueInt(int settingId, int value)
        {
            stage(settingId, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetValueUInt64(int settingId, ulong value)
        {
            stage(settingId, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes the staged values and, when asked to, tells the trading preference consumers.</summary>
        public uint ApplyChanges(bool notify, uint localTradingState)
        {
            lock (_staged)
            {
                foreach (KeyValuePair<string, string> value in _staged)
                {
                    _data.WriteValue(_section, value.Key, value.Value);
                }

                _staged.Clear();
            }

            if (notify)
            {
                _manager.OnPreferencesApplied(localTradingState);
            }

            return localTradingState;
        }

        private static string name(int settingId)
        {
            return Enum.IsDefined(typeof(eTPSettingID), settingId) ? ((eTPSettingID)settingId).ToString() : settingId.ToString(CultureInfo.InvariantCulture);
        }

        private string read(int settingId)
        {
            string key = name(settingId);
            lock (_staged)
            {
                string staged;
                if (_staged.TryGetValue(key, out staged))
                {
                    return staged;
                }
            }

            return _data.ReadValue(_section, key, null) ?? _data.ReadValue(_globalSection, key, null);
        }

        private void stage(int settingId, string value)
        {
            lock (_staged)
            {
                _staged[name(settingId)] = value;
            }
        }
    }
}
