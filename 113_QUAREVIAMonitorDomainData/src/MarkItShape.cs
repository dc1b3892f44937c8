/*
 * Names the shapes a mark can be drawn with. No member has an explicit value, so each takes its
 * position from 0: Dash is 0 and the default, None is 18, and inserting or moving a member changes
 * the numbers of all later ones.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
    public enum MarkItShape
    {
        Dash,
        Cross,
        Plus,
        Dots,
        UpCaret,
        DownCaret,
        UpBigArrow,
        DownBigArrow,
        UpSquare,
        DownSquare,
        UpDiamond,
        DownDiamond,
        LeftArrow,
        RightArrow,
        UpRightArrow,
        DownRightArrow,
        UpArrow,
        DownArrow,
        /// <summary>
        /// Not Painted or No shape
        /// </summary>
        None,
        BigSquare,
        SmallSquare,
        BigDiamond,
        SmallDiamond,
        BigCircle,
        SmallCircle,
        LeftPosArrow,
        RightPosArrow,
        UpRightPosArrow,
        DownRightPosArrow,
        UpPosArrow,
        DownPosArrow,
        Line,
        LetterR,
        Text,
        /// <summary>
        /// Separate from None: Null is 34 and None 18, so a test for one does not match the other.
        /// </summary>
        Null,
        UpArrowTop,
        DownArrowTop,
        LeftArrowTop,
        RightArrowTop,
        UpRightArrowTop,
        DownRightArrowTop,
        LeftTgtMktBack,
        LeftTgtMktFront,
        RightTgtMktFront,
        RightTgtMktFrontBack,
        Rectangle
    }
}
