// Stand-in for SlimDX's Direct3D (SlimDX.Direct3D9): the entry object of Direct3D 9. There is no
// Direct3D 9 runtime here, so creating it fails with D3DERR_NOTAVAILABLE and the callers keep to GDI.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The Direct3D 9 object: adapters, their capabilities and format checks.
    /// </summary>
    public sealed class Direct3D : IDisposable
    {
        /// <summary>
        /// Creates the Direct3D 9 object; throws <see cref="Direct3D9Exception"/> because the
        /// runtime is not available.
        /// </summary>
        public Direct3D()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>
        /// The display adapters.
        /// </summary>
        public AdapterCollection Adapters => throw Direct3DUnavailable.Error();

        /// <summary>
        /// The capabilities of a device type on an adapter.
        /// </summary>
        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>
        /// Whether a resource format can be used on an adapter in a display mode.
        /// </summary>
        public bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage,
            ResourceType resourceType, Format checkFormat)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>
        /// Releases the object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
