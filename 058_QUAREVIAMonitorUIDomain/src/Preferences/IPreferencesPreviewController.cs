/*
 * Exposes a preview MonitorControlBase and a settable AreIndicatorParametersShown flag.
 */
namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    #region interfaces

    public interface IPreferencesPreviewController
    {
        MonitorControlBase PreviewControl { get; }

        bool AreIndicatorParametersShown { get; set; }
    }

    #endregion
}
