/*
 * Symbol shapes used by symbol primitives and symbol parameters. StudySymbolParamDef stores a
 * symbol as its integer value, so renumbering a member changes the stored values.
 */
namespace QUAREVIA.Operators.Primitives
{
    public enum SymbolType
    {
        Dash                    = 0,
        Cross                   = 1,
        Plus                    = 2,
        Dots                    = 3,
        UpTriangle              = 4,
        DownTriangle            = 5,
        UpBigArrow              = 6,
        DownBigArrow            = 7,
        UpSquare                = 8,
        DownSquare              = 9,
        UpDiamond               = 10,
        DownDiamond             = 11,
        LeftArrow               = 12,
        RightArrow              = 13,
        UpRightArrow            = 14,
        DownRightArrow          = 15,
        UpArrow                 = 16,
        DownArrow               = 17,
        /// <summary>
        /// The numbering skips 18, going from DownArrow at 17 to BigSquare at 19.
        /// </summary>
        BigSquare               = 19,
        SmallSquare             = 20,
        BigDiamond              = 21,
        SmallDiamond            = 22,
        BigCircle               = 23,
        SmallCircle             = 24,
        LeftArrowCentered       = 25,
        RightArrowCentered      = 26,
        UpRightArrowCentered    = 27,
        DownRightArrowCentered  = 28,
        UpArrowCentered         = 29,
        DownArrowCentered       = 30,
        Line                    = 31,
        LetterR                 = 32,
        CheckMark_9             = 33,
        DoneConsistent_35       = 34,
        GoldenCross_37          = 35,
        Anguished_39            = 36
    }
}
