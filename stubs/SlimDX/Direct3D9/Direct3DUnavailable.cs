// Part of the SlimDX stand-in (SlimDX.Direct3D9): this machine has no Direct3D 9 runtime, so
// creating Direct3D or any device object fails with the error built here, as SlimDX does when
// Direct3DCreate9 or CreateDevice fails. No object of the types below can therefore exist.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Builds the error of a Direct3D 9 call on a machine without Direct3D 9.
    /// </summary>
    internal static class Direct3DUnavailable
    {
        /// <summary>
        /// The exception for a call that needs the Direct3D 9 runtime.
        /// </summary>
        internal static Direct3D9Exception Error()
        {
            return new Direct3D9Exception(ResultCode.NotAvailable,
                "Direct3D 9 is not available on this machine (D3DERR_NOTAVAILABLE).");
        }
    }
}
