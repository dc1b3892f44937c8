// Stand-in for SlimDX's DisplayMode (SlimDX.Direct3D9): a display mode of an adapter.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A display mode.
    /// </summary>
    public struct DisplayMode
    {
        /// <summary>
        /// The surface format of the mode.
        /// </summary>
        public Format Format { get; set; }
    }
}
