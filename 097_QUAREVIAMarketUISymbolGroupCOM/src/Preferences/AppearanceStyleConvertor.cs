using System;

using COMAppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;
using ControlsAppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;

namespace QUAREVIA.Market.UI.Preferences.COMConvertors
{
    /// <summary>
    /// Hands the controls' appearance style to the host and back: the host's style is the
    /// controls' own.
    /// </summary>
    public static class AppearanceStyleConvertor
    {
        /// <summary>Returns the host's value for <paramref name="style"/>.</summary>
        public static COMAppearanceStyle ConvertToCOM(ControlsAppearanceStyle style)
        {
            return style;
        }

        /// <summary>Returns the controls' value for the host's <paramref name="style"/>.</summary>
        public static ControlsAppearanceStyle ConvertFromCOM(COMAppearanceStyle style)
        {
            return style;
        }
    }
}
