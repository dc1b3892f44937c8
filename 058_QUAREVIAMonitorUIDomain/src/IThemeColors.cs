/*
 * Declares read-only colors for a grid's header, text, odd and even rows, gridlines, header
 * divider and three thermometer states, plus an Assign method taking another IThemeColors.
 */
#region usings

using System.Drawing;

#endregion

namespace QUAREVIA.Monitor.UI.Domain
{
    #region interfaces

    public interface IThemeColors
    {
        Color HeaderBackgroundColor { get; }

        Color HeaderTextColor { get; }

        Color TextColor { get; }

        Color OddRowsColor { get; }

        Color EvenRowsColor { get; }

        Color GridlinesColor { get; }

        Color HeaderDividerColor { get; }

        Color ThermometerOpenColor { get; }

        Color ThermometerLowColor { get; }

        Color ThermometerHighColor { get; }

        void Assign(IThemeColors other);
    }

    #endregion
}
