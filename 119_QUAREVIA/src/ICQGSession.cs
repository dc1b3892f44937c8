using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGSessionClass, one trading session. The Guid is generated.
    /// </summary>
    [ComImport, Guid("C2959BDE-D7AF-4176-A14D-501B11C2F5C4"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGSession
    {
        /// <summary>
        /// Whether date_time falls in this session; use_session_valid_times defaults to false.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsTimeInSession([In] DateTime date_time, [In] bool use_session_valid_times = false);
    }
}
