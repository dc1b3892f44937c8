/*
 * Up and Right share 1, and Down and Left share -1, so values work as step signs.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    internal enum CursorDirection
    {
        Up = 1,
        Right = Up,

        Down = -1,
        Left = Down
    }
}
