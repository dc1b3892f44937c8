namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// The compiled pixel shaders the text renderer draws text with, read from the embedded
    /// resources (Resources.resx beside this file).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The manager is created lazily on first access and then reused.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        private static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource name set in the project.
                    _resourceManager = new global::System.Resources.ResourceManager(
                        "QUAREVIA.Framework.UI.DirectX.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// The pixel shader of antialiased and plain text: one pass writing all channels.
        /// </summary>
        internal static byte[] AntialiasingTextShader
        {
            get { return (byte[])ResourceManager.GetObject("AntialiasingTextShader"); }
        }

        /// <summary>
        /// The ClearType pixel shader of the red channel's pass.
        /// </summary>
        internal static byte[] ClearTypeTextShaderRed
        {
            get { return (byte[])ResourceManager.GetObject("ClearTypeTextShaderRed"); }
        }

        /// <summary>
        /// The ClearType pixel shader of the green channel's pass.
        /// </summary>
        internal static byte[] ClearTypeTextShaderGreen
        {
            get { return (byte[])ResourceManager.GetObject("ClearTypeTextShaderGreen"); }
        }

        /// <summary>
        /// The ClearType pixel shader of the blue channel's pass.
        /// </summary>
        internal static byte[] ClearTypeTextShaderBlue
        {
            get { return (byte[])ResourceManager.GetObject("ClearTypeTextShaderBlue"); }
        }
    }
}
