using QUAREVIA.Monitor.UI.Domain.Preferences;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    /// <summary>
    /// Chooses the font size step. Lives with the monitor preferences, the only panel that shows it.
    /// </summary>
    public sealed class FontSizeSelector : RadioValueSelector<FontSize>
    {
        public SelectedValue<FontSize> FontSize
        {
            get { return SelectedValue; }
        }
    }
}
