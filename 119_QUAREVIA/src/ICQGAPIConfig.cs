/*
 * Declares a hidden dual COM interface through which .NET code adds one remote server address at a
 * time or clears them all. Each call is routed by the runtime to the COM object behind the
 * interface.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("C3E14FEA-ED20-478B-82F8-27CAE61348FA")]
    public interface ICQGAPIConfig
    {
        
        /// <summary>
        /// The address string is marshaled as a COM BSTR before it reaches the COM side.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddRemoteOpenAPIServer([In] [MarshalAs(UnmanagedType.BStr)] string server_address);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearRemoteOpenAPIServers();
    }
}
#pragma warning restore 1591
