// Stand-in for SlimDX's SurfaceDescription (SlimDX.Direct3D9): the size of a surface or texture level.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Description of a surface.
    /// </summary>
    public struct SurfaceDescription
    {
        /// <summary>The width in pixels.</summary>
        public int Width { get; set; }

        /// <summary>The height in pixels.</summary>
        public int Height { get; set; }
    }
}
