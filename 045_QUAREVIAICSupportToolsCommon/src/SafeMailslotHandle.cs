/*
 * Wraps a native mailslot handle so the runtime closes it once; handle values 0 and -1 count as
 * invalid and are not released.
 */
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Mailslot handle wrapper.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [System.Security.Permissions.HostProtection(MayLeakOnAbort = true)]
    public sealed class SafeMailslotHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Passing true makes this wrapper own the handle, so disposal or finalization calls
        /// ReleaseHandle.
        /// </summary>
        private SafeMailslotHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }
}
