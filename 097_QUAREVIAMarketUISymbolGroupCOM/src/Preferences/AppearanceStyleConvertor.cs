using System;

using COMAppearanceStyle = QUAREVIA.Market.UI.Preferences.COMContract.AppearanceStyle;
using ControlsAppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;

namespace QUAREVIA.Market.UI.Preferences.COMConvertors
{
    /// <summary>
    /// Converts the controls' appearance style to the host's and back, by member name.
    /// </summary>
    public static class AppearanceStyleConvertor
    {
        /// <summary>Returns the host's value for <paramref name="style"/>.</summary>
        public static COMAppearanceStyle ConvertToCOM(ControlsAppearanceStyle style)
        {
            return (COMAppearanceStyle)Enum.Parse(typeof(COMAppearanceStyle), style.ToString());
        }

        /// <summary>Returns the controls' value for the host's <paramref name="style"/>.</summary>
        public static ControlsAppearanceStyle ConvertFromCOM(COMAppearanceStyle style)
        {
            return (ControlsAppearanceStyle)Enum.Parse(typeof(ControlsAppearanceStyle), style.ToString());
        }
    }
}
