using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.Theming
{
    /// <summary>
    /// The colours and the style of the client's default theme, shared by the framework controls
    /// and by the windows that paint parts of themselves to match them.
    /// </summary>
    public static class DefaultColors
    {
        /// <summary>The button style a dialog starts with.</summary>
        public static readonly AppearanceStyle DEFAULT_STYLE = AppearanceStyle.Flat;

        /// <summary>Background of flat controls and dialogs.</summary>
        public static readonly Color BACKGROUND_FLAT_COLOR = Color.FromArgb(240, 240, 240);

        /// <summary>Background of a flat toggle button while it is held down.</summary>
        public static readonly Color BACKGROUND_FLAT_COLOR_DOWN_TOGGLE2 = Color.FromArgb(204, 228, 247);

        /// <summary>White background of flat lists and panels.</summary>
        public static readonly Color BACKGROUND_FLAT_COLOR_WHITE = Color.White;

        /// <summary>Background of urgent toasts and of cells that need attention.</summary>
        public static readonly Color BACKGROUND_TOAST_URGENT = Color.FromArgb(255, 214, 214);

        /// <summary>Text colour of enabled controls.</summary>
        public static readonly Color TEXT_GLOBAL_COLOR = Color.FromArgb(32, 32, 32);

        /// <summary>Text colour of disabled controls.</summary>
        public static readonly Color TEXT_GLOBAL_COLOR_DISABLED = Color.FromArgb(160, 160, 160);

        /// <summary>Text colour of highlighted (hot) items.</summary>
        public static readonly Color TEXT_GLOBAL_COLOR_HIGHLIGHT = Color.FromArgb(0, 102, 204);

        /// <summary>Text colour of selected items.</summary>
        public static readonly Color TEXT_GLOBAL_COLOR_SELECTED = Color.White;

        /// <summary>Background of selected text and selected items.</summary>
        public static readonly Color SELECTION_GLOBAL_COLOR_TEXTBACKGROUND = Color.FromArgb(51, 153, 255);

        /// <summary>Default cell background of visual parameters.</summary>
        public static readonly Color DefaultBackgroundColor = Color.White;

        /// <summary>Default cell foreground of visual parameters.</summary>
        public static readonly Color DefaultForegroundColor = Color.Black;

        /// <summary>Default green of conditions and heatmaps.</summary>
        public static readonly Color DefaultGreenColor = Color.FromArgb(0, 176, 80);

        /// <summary>Default red of conditions and heatmaps.</summary>
        public static readonly Color DefaultRedColor = Color.FromArgb(255, 0, 0);

        /// <summary>Default yellow of conditions and heatmaps.</summary>
        public static readonly Color DefaultYellowColor = Color.FromArgb(255, 255, 0);

        /// <summary>Default orange of conditions.</summary>
        public static readonly Color DefaultOrangeColor = Color.FromArgb(255, 165, 0);
    }
}
