// Stand-in for SlimDX's Capabilities (SlimDX.Direct3D9): the capabilities of a device type on an
// adapter, as Direct3D.GetDeviceCaps reports them.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Device capabilities.
    /// </summary>
    public sealed class Capabilities
    {
        /// <summary>
        /// General device capability bits.
        /// </summary>
        public DeviceCaps DeviceCaps { get; private set; }

        /// <summary>
        /// Driver capability bits (D3DCAPS2_*).
        /// </summary>
        public int Caps2 { get; private set; }

        /// <summary>
        /// Rasterizer capability bits.
        /// </summary>
        public RasterCaps RasterCaps { get; private set; }

        /// <summary>
        /// Supported source blend factors.
        /// </summary>
        public BlendCaps SourceBlendCaps { get; private set; }

        /// <summary>
        /// Supported destination blend factors.
        /// </summary>
        public BlendCaps DestinationBlendCaps { get; private set; }

        /// <summary>
        /// Texture capability bits.
        /// </summary>
        public TextureCaps TextureCaps { get; private set; }

        /// <summary>
        /// The highest pixel shader version supported.
        /// </summary>
        public Version PixelShaderVersion { get; private set; }
    }
}
