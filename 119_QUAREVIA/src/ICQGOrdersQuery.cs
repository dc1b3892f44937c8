using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGOrdersQueryClass, a running query for orders.
    /// CQGOrdersQueryClass declares only Cancel; the Guid is generated.
    /// </summary>
    [ComImport, Guid("5DAAEC7E-DEFC-4863-A8C8-46D6FD99A5CB"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGOrdersQuery
    {
        /// <summary>
        /// Stops the query.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void Cancel();
    }
}
