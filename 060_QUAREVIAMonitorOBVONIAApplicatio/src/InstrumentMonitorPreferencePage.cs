/*
 * Builds the instrument monitor's preference page from a display preferences control limited to
 * latest order filters, panic mode and iceberg settings, wired to an instrument monitor preview
 * controller.
 */
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Preview;
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    public sealed class InstrumentMonitorPreferencePage : MonitorPreferencePage
    {
        public InstrumentMonitorPreferencePage()
            : base(createPreferencesControl())
        {
        }
        /// <summary>
        /// Static because it runs as the base constructor argument, before the instance exists.
        /// </summary>
        private static DisplayPreferencesControl createPreferencesControl()
        {
            var displayPreferenceControl =
                new DisplayPreferencesControl(DisplayPreferencesContentFlags.LatestOrderFilters |
                                              DisplayPreferencesContentFlags.PanicMode |
                                              DisplayPreferencesContentFlags.Icebergs);
            displayPreferenceControl.Initialize(new InstrumentMonitorPreviewController());
            return displayPreferenceControl;
        }
    }
}
