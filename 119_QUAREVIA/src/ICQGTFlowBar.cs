using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGTFlowBarClass, one TFlow bar. The Guid is generated.
    /// </summary>
    [ComImport, Guid("A4F23EAA-6E12-48B9-94AA-6EFDEA58F3CD"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTFlowBar
    {
        /// <summary>
        /// Indexed DomAskVolume getter: the ask volume at the given DOM level.
        /// </summary>
        [DispId(16), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        int get_DomAskVolume([In] int index_);
    }
}
