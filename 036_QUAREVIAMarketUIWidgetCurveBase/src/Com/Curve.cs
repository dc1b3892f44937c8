/*
 * COM-visible struct carrying one curve's settings across interop, keyed by CurveId; Title is
 * marshalled as a BSTR.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [DebuggerDisplay("CurveId={CurveId}, Title={Title}")]
    public struct Curve
    {
        public Int32 CurveId;
        [MarshalAs(UnmanagedType.BStr)]
        public String Title;
        public DateTime DateTime;
        public UInt32 RGB;
        public Int32 Width;
        /// <summary>
        /// In a zero-initialised struct, Kind is CurveKind.Undefined and ChartType is Line.
        /// </summary>
        public CurveKind Kind;
        public Boolean IsLabelVisible;
        public ChartType ChartType;
        public bool ShowValueLabels;
    }
}
