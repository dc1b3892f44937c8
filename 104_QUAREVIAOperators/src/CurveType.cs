/*
 * Lists the display styles a study curve can take, numbered 0 through 39 with no gaps.
 * StudyCurveDefinition stores a curve type by its member name through ToString, both as a
 * parameter default and as each offered choice.
 */
namespace QUAREVIA.Operators
{
    /// <summary>
    /// Renaming a member changes the strings that curve-type parameters and curve properties store.
    /// </summary>
    public enum CurveType
    {
        Bar             = 0,
        Candle          = 1,
        Cloud           = 2,
        Histogram       = 3,
        Line            = 4,
        DottedLine      = 5,
        DashedLine      = 6,
        GapOpen         = 7,
        GapDotted       = 8,
        GapAtZero       = 9,
        GapAtHline      = 10,
        GapHigher       = 11,
        GapLower        = 12,
        Dash            = 13,
        Cross           = 14,
        Plus            = 15,
        Dots            = 16,
        UpSign          = 17,
        DownSign        = 18,
        UpArrow         = 19,
        DownArrow       = 20,
        LeftArrow       = 21,
        RightArrow      = 22,
        UpRightArrow    = 23,
        DownRightArrow  = 24,
        UpSquare        = 25,
        DownSquare      = 26,
        UpDiamond       = 27,
        DownDiamond     = 28,
        BigSquare       = 29,
        SmallSquare     = 30,
        BigDiamond      = 31,
        SmallDiamond    = 32,
        BigCircle       = 33,
        SmallCircle     = 34,
        LetterR         = 35,
        CircleUpperHalf = 36,
        CircleLowerHalf = 37,
        TitleValue      = 38,
        Thick           = 39
    }
}
