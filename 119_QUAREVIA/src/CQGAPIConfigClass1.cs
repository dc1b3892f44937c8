/*
 * Wraps a COM class with two methods that the runtime forwards to the COM object: one takes a
 * remote OpenAPI server address as a BSTR, and the other takes no arguments.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// ComImport with this Guid makes new create the COM object by that class id.
    /// ClassInterfaceType.None means members are reached only through the implemented interfaces.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("64D1FC37-95C8-43F0-BDC3-7F6C79E60C93")]
    public class CQGAPIConfigClass : ICQGAPIConfig, CQGAPIConfig
    {
        // Methods
        [DebuggerStepThrough, DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddRemoteOpenAPIServer([In, MarshalAs(UnmanagedType.BStr)] string server_address);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20), DebuggerStepThrough]
        public virtual extern void ClearRemoteOpenAPIServers();
    }
}
