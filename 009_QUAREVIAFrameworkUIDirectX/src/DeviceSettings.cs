using System;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Represents all options that can be specified for a DeviceContext.
    /// Currently it does not include anything what may influence the rendering 
    /// speed directly (e.g. Direct3D API version used is always 9.0), so all 
    /// option defaults are suitable for the best performance.
    /// </summary>
    public sealed class DeviceSettings
    {
        #region Properties

        /// <summary>
        /// Gets or sets an ordinal of an adapter that should be used for rendering.
        /// Please use Direct3D9.AdapterCount to determine a correct value for this property.
        /// </summary>
        /// <value>Index of used adapter. Values from "0" to "Direct3D9.AdapterCount - 1" are allowed.</value>
        public int AdapterOrdinal { get; set; }

        /// <summary>
        /// Gets or sets creation flags.
        /// </summary>
        /// <value>Creation flags.</value>
        public CreateFlags CreationFlags { get; set; }

        /// <summary>
        /// Gets or sets a width of the window that should be rendered.
        /// </summary>
        /// <remarks>
        /// This property does not have effect for external windows. For them 
        /// the actual window width will be used.
        /// </remarks>
        /// <value>Width of the window.</value>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets a height of the window that should be rendered.
        /// </summary>
        /// <remarks>
        /// This property does not have effect for external windows. For them 
        /// the actual window height will be used.
        /// </remarks>
        /// <value>Height of the window.</value>
        public int Height { get; set; }

        #endregion
    }
}
