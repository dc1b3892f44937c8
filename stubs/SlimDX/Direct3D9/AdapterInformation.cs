// Stand-in for SlimDX's AdapterInformation (SlimDX.Direct3D9): what Direct3D tells about one display
// adapter.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// One display adapter.
    /// </summary>
    public sealed class AdapterInformation
    {
        /// <summary>
        /// The adapter ordinal.
        /// </summary>
        public int Adapter { get; private set; }

        /// <summary>
        /// The display mode the adapter is in.
        /// </summary>
        public DisplayMode CurrentDisplayMode { get; private set; }

        /// <summary>
        /// The handle of the monitor the adapter drives.
        /// </summary>
        public IntPtr Monitor { get; private set; }
    }
}
