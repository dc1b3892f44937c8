using System.Collections.Generic;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Turns the button style of the system-wide preferences into the appearance of the
    /// framework's controls and back, and applies an appearance to every button and drop-down
    /// list of a control tree. The pairs are those the dialogs use (Normal/Flat, Outline/Skinned,
    /// 3D/3D; Standard/Standard, Flat/Web, Simple/Trading) and the monitor's Classic, Balanced and
    /// Subdued styles.
    /// </summary>
    public static class ButtonStyleUtils
    {
        private static readonly Dictionary<QUAREVIAButtonStyle, AppearanceStyle> ToAppearance =
            new Dictionary<QUAREVIAButtonStyle, AppearanceStyle>
            {
                { QUAREVIAButtonStyle.Normal, AppearanceStyle.Flat },
                { QUAREVIAButtonStyle.Outline, AppearanceStyle.Skinned },
                { QUAREVIAButtonStyle.Standard, AppearanceStyle.Standard },
                { QUAREVIAButtonStyle.Flat, AppearanceStyle.Web },
                { QUAREVIAButtonStyle.Simple, AppearanceStyle.Trading },
                { QUAREVIAButtonStyle.Classic, AppearanceStyle.Classic },
                { QUAREVIAButtonStyle.Balanced, AppearanceStyle.Style1 },
                { QUAREVIAButtonStyle.Subdued, AppearanceStyle.Style2 },
                { QUAREVIAButtonStyle._3D, AppearanceStyle._3D }
            };

        /// <summary>
        /// Returns the control appearance of a system-wide button style.
        /// </summary>
        public static AppearanceStyle QuareviaButtonStyleToAppearanceStyle(QUAREVIAButtonStyle buttonStyle)
        {
            AppearanceStyle appearance;
            if (ToAppearance.TryGetValue(buttonStyle, out appearance))
            {
                return appearance;
            }

            Log.Error("[ButtonStyleUtils.QuareviaButtonStyleToAppearanceStyle] Not supported button style '{0}'.", buttonStyle);
            return AppearanceStyle.Standard;
        }

        /// <summary>
        /// Returns the system-wide button style of a control appearance; an appearance that no
        /// button style has is stored as <see cref="QUAREVIAButtonStyle.Standard"/>.
        /// </summary>
        public static QUAREVIAButtonStyle AppearanceStyleToQuareviaButtonStyle(AppearanceStyle appearance)
        {
            foreach (KeyValuePair<QUAREVIAButtonStyle, AppearanceStyle> pair in ToAppearance)
            {
                if (pair.Value == appearance)
                {
                    return pair.Key;
                }
            }

            return QUAREVIAButtonStyle.Standard;
        }

        /// <summary>
        /// Sets <paramref name="appearance"/> on <paramref name="root"/> and on every button and
        /// drop-down list inside it.
        /// </summary>
        public static void ApplyButtonStyle(Control root, AppearanceStyle appearance)
        {
            root.VerifyArgumentNotNull("root");

            UI.Controls.Button.Button button = root as UI.Controls.Button.Button;
            if (button != null)
            {
                button.Appearance = appearance;
            }

            DropDownList dropDownList = root as DropDownList;
            if (dropDownList != null)
            {
                dropDownList.Appearance = appearance;
            }

            foreach (Control child in root.Controls)
            {
                ApplyButtonStyle(child, appearance);
            }
        }
    }
}
