using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGOrderClass: one order, which is placed, modified through a
    /// CQGOrderModify, cancelled or activated. The members are those CQGOrderClass declares; no
    /// file gives this interface's Guid, so it is generated.
    /// </summary>
    [ComImport, Guid("1CAE2075-3ADB-46BC-B8F6-FF3206824378"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGOrder
    {
        /// <summary>
        /// Sends the order.
        /// </summary>
        [DispId(29), MethodImpl(MethodImplOptions.InternalCall)]
        void Place();

        /// <summary>
        /// Returns the object that collects the changes for a later Modify call.
        /// </summary>
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrderModify PrepareModify();

        /// <summary>
        /// Applies the changes collected on cqg_order_modify.
        /// </summary>
        [DispId(31), MethodImpl(MethodImplOptions.InternalCall)]
        void Modify([In, MarshalAs(UnmanagedType.Interface)] CQGOrderModify cqg_order_modify);

        [DispId(32), MethodImpl(MethodImplOptions.InternalCall)]
        void Cancel();

        [DispId(33), MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();

        [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
        void SendCareOrderAck();
    }
}
