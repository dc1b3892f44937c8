/*
 * Names seven state colors that correspond to the yesterday, old, stale and at-the-money color
 * preferences.
 */
namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// The preference colors.
    /// </summary>
    internal enum PreferenceColor
    {
        AtTheMoneyBack,
        YesterdayBack,
        YesterdayFore,
        OldBack,
        OldFore,
        StaleBack,
        StaleFore
    }
}
