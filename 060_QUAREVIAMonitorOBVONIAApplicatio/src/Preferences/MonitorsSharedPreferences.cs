/*
 * Holds monitor settings shared across instances as [Preference]-tagged auto-properties of a
 * PreferenceConsumerBase; each property's starting value is declared only in its attribute. Only
 * the high-low and average-fill-price indications are pushed into a MonitorControlStyle; the other
 * values are exposed as plain properties. The constructor without an id registers under
 * Guid.Empty.
 */
using System;

using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    [PreferenceDescription(MONITOR_SHARED_PREFERENCE_CONSUMER, MONITOR_SHARED_PREFERENCE_VERSION)]
    internal class MonitorsSharedPreferences : PreferenceConsumerBase
    {
        public const string MONITOR_SHARED_PREFERENCE_CONSUMER = "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorsSharedPreferences";
        public const int MONITOR_SHARED_PREFERENCE_VERSION = 1;

        /// <summary>
        /// Uses Guid.Empty as the instance id, the form to use when no specific monitor instance
        /// applies.
        /// </summary>
        public MonitorsSharedPreferences(IPreferenceManager preferenceManager)
            : base(preferenceManager, Guid.Empty)
        {
        }

        public MonitorsSharedPreferences(IPreferenceManager preferenceManager, Guid instanceId)
            : base(preferenceManager, instanceId)
        {
        }

        [Preference(DefaultValue = true)]
        public Boolean ToShowHighLowIndication { get; set; }

        /// <summary>
        /// Works with ToShowHighLowIndication in CopyToStyle; either one can switch the indication
        /// off.
        /// </summary>
        [Preference(DefaultValue = HighLowMode.Visible)]
        public HighLowMode HighLowMode { get; set; }

        [Preference(DefaultValue = true)]
        public Boolean ToShowAverageFillPriceIndication { get; set; }

        [Preference(DefaultValue = false)]
        public Boolean IsSweepModeEnabled { get; set; }

        [Preference(DefaultValue = false)]
        public Boolean ToRequestImpliedVolume { get; set; }

        [Preference(DefaultValue = true)]
        public Boolean IsFastClickEnabled { get; set; }

        [Preference(DefaultValue = false)]
        public Boolean IsMiddleClickEnabled { get; set; }

        [Preference(DefaultValue = false)]
        public Boolean AreDifferentForEachTabAccountsAllowed { get; set; }

        [Preference(DefaultValue = true)]
        public Boolean ShowCloseConfirmationDialog { get; set; }

        [Preference(DefaultValue = 5)]
        public int SleepingTimeout { get; set; }

        /// <summary>
        /// Writes only two grid flags into the style. The style's Edit scope wraps the grid style's
        /// scope, and both are disposed when the block exits.
        /// </summary>
        public void CopyToStyle(MonitorControlStyle destinationStyle)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(destinationStyle, "destinationStyle");

            using (destinationStyle.Edit(true))
            using (destinationStyle.GridStyle.Edit(true))
            {
                // Shown only when the flag is on and the mode is not Hidden. Example: flag true
                // with mode Hidden gives false; flag true with mode Visible gives true; flag false
                // gives false for any mode.
                destinationStyle.GridStyle.ToShowHighLowIndication = this.ToShowHighLowIndication && this.HighLowMode != HighLowMode.Hidden;
                destinationStyle.GridStyle.ToShowAverageFillPriceIndication = this.ToShowAverageFillPriceIndication;
            }
        }
    }
}
