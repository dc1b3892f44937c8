/*
 * Builds the portfolio monitor's display preference page by handing its base page a control that
 * leaves out dynamic price columns and previews through a portfolio monitor preview controller.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using UI.Domain.Preferences;
    using UI.PortfolioMonitor.Preview;

    public sealed class PortfolioMonitorPreferencePage : MonitorPreferencePage
    {
        /// <summary>
        /// Static so it can run inside the constructor's base call, before the instance exists.
        /// Initialize runs before the base page receives the control.
        /// </summary>
        private static DisplayPreferencesControl createPreferencesControl()
        {
            var control = new DisplayPreferencesControl(DisplayPreferencesContentFlags.ExceptDynamicPriceColumns);
            control.Initialize(new PortfolioMonitorPreviewController());
            return control;
        }

        public PortfolioMonitorPreferencePage()
            : base(createPreferencesControl())
        {
        }
    }
}
