/*
 * COM-visible struct holding one curve's open, high, low and last values at one contract, with
 * separate segment and point colours.
 */
using System;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct CurvePoint
    {
        public Int32 CurveId;
        public Int32 ContractId;
        public UInt32 SegmentRGB;
        public UInt32 PointRGB;
        public Double ValueOpen;
        public Double ValueHigh;
        public Double ValueLow;
        public Double ValueLast;
    }
}
