/*
 * String identifiers for registering the ActiveX curve control with COM: class GUID, ProgID, dual
 * interface GUID and event-source GUID. The event-source interface repeats its GUID as a literal,
 * so the two must change together.
 */
using System;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    /// <summary>
    /// String constants displaing interfaces GUID's and other
    /// </summary>
    public static class Constants
    {
        public const string CurveControlAxGuid = "4167FD68-711B-4ba8-897D-CF7A3729AADF";
        public const string CurveControlAxProgId = "CurveBase.CurveControlAx";

        public const string CurveControlAxInterfaceGuid = "01611D9F-C350-4d36-82A4-1C21D52D8736";
        public const string CurveControlAxEventSourceInterfaceGuid = "1E8EC8D0-41F2-49b5-A1A4-4F376B792F66";
    }
}
