using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Creates shaders on a device from their compiled code.
    /// </summary>
    internal static class ShaderCompileUtility
    {
        /// <summary>
        /// Creates a pixel shader from compiled pixel shader code.
        /// </summary>
        /// <param name="device">The device the shader is for.</param>
        /// <param name="shaderCode">The compiled shader code.</param>
        public static PixelShader CreatePixelShader(Device device, byte[] shaderCode)
        {
            return new PixelShader(device, shaderCode);
        }
    }
}
