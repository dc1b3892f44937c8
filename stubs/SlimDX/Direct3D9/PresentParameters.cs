// Stand-in for SlimDX's PresentParameters (SlimDX.Direct3D9): how a device or swap chain presents
// its back buffer.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Presentation parameters of a device or swap chain.
    /// </summary>
    public sealed class PresentParameters
    {
        /// <summary>The back buffer format.</summary>
        public Format BackBufferFormat { get; set; }

        /// <summary>The number of back buffers.</summary>
        public int BackBufferCount { get; set; }

        /// <summary>The back buffer width in pixels.</summary>
        public int BackBufferWidth { get; set; }

        /// <summary>The back buffer height in pixels.</summary>
        public int BackBufferHeight { get; set; }

        /// <summary>The multisampling level.</summary>
        public MultisampleType Multisample { get; set; }

        /// <summary>How back buffers are swapped.</summary>
        public SwapEffect SwapEffect { get; set; }

        /// <summary>Whether Direct3D manages a depth buffer.</summary>
        public bool EnableAutoDepthStencil { get; set; }

        /// <summary>The format of that depth buffer.</summary>
        public Format AutoDepthStencilFormat { get; set; }

        /// <summary>Presentation options.</summary>
        public PresentFlags PresentFlags { get; set; }

        /// <summary>The presentation interval.</summary>
        public PresentInterval PresentationInterval { get; set; }

        /// <summary>Whether the device runs in a window.</summary>
        public bool Windowed { get; set; }

        /// <summary>The window presented to.</summary>
        public IntPtr DeviceWindowHandle { get; set; }

        /// <summary>
        /// A copy of these parameters.
        /// </summary>
        public PresentParameters Clone()
        {
            return (PresentParameters)MemberwiseClone();
        }
    }
}
