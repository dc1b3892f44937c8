/*
 * COM-visible byte enum whose values fall in three bands: 0 to 15 for the TenMinus names, 101 to
 * 110 for the TwoMinus names, and 201 to 205 for the thirty-seconds and sixty-fourths names. In
 * the first two bands the offset from the band start matches the number in the name; for example,
 * TwoMinusThree is 101 + 2 = 103. The underlying type is byte, so any new value must stay at or
 * below 255.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ContractScale : byte
    {
        TenMinusZero = 0,

        TenMinusOne = 1,

        TenMinusTwo = 2,

        TenMinusThree = 3,

        TenMinusFour = 4,

        TenMinusFive = 5,

        TenMinusSix = 6,

        TenMinusSeven = 7,

        TenMinusEight = 8,

        TenMinusNine = 9,

        TenMinusTen = 10,

        TenMinusEleven = 11,

        TenMinusTwelve = 12,

        TenMinusThirteen = 13,

        TenMinusFourteen = 14,

        TenMinusFifteen = 15,

        TwoMinusOne = 101,

        TwoMinusTwo = 102,

        TwoMinusThree = 103,

        TwoMinusFour = 104,

        TwoMinusFive = 105,

        TwoMinusSix = 106,

        TwoMinusSeven = 107,

        TwoMinusEight = 108,

        TwoMinusNine = 109,

        TwoMinusTen = 110,

        HalfThirtySeconds = 201,

        QuarterThirtySeconds = 202,

        EighthThirtySeconds = 203,

        HalfSixtyFourths = 204,

        QuarterSixtyFourths = 205,
    }
}
