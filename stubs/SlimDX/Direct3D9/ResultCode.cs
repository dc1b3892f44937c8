// Stand-in for SlimDX's ResultCode (SlimDX.Direct3D9): the Direct3D 9 result codes the callers test,
// with their HRESULT values.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Result codes carried by <see cref="Direct3D9Exception"/>.
    /// </summary>
    public enum ResultCode
    {
        /// <summary>E_FAIL: an unspecified failure.</summary>
        Failure = unchecked((int)0x80004005),

        /// <summary>D3DERR_DEVICELOST.</summary>
        DeviceLost = unchecked((int)0x88760868),

        /// <summary>D3DERR_NOTAVAILABLE.</summary>
        NotAvailable = unchecked((int)0x8876086A)
    }
}
