// Stand-in for SlimDX's Device (SlimDX.Direct3D9): a Direct3D 9 rendering device. Without a
// Direct3D 9 runtime no device can be created: the constructor fails with D3DERR_NOTAVAILABLE, so the
// members below are never reached.

using System;
using System.Drawing;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A Direct3D 9 device.
    /// </summary>
    public sealed class Device : IDisposable
    {
        /// <summary>
        /// Creates a device on an adapter; throws <see cref="Direct3D9Exception"/> because Direct3D 9
        /// is not available.
        /// </summary>
        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle,
            CreateFlags createFlags, PresentParameters presentParameters)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>The current pixel shader.</summary>
        public PixelShader PixelShader { set => throw Direct3DUnavailable.Error(); }

        /// <summary>The current vertex shader.</summary>
        public VertexShader VertexShader { set => throw Direct3DUnavailable.Error(); }

        /// <summary>The current vertex declaration.</summary>
        public VertexDeclaration VertexDeclaration { set => throw Direct3DUnavailable.Error(); }

        /// <summary>The current depth-stencil surface.</summary>
        public Surface DepthStencilSurface { set => throw Direct3DUnavailable.Error(); }

        /// <summary>The scissor rectangle.</summary>
        public Rectangle ScissorRect { set => throw Direct3DUnavailable.Error(); }

        /// <summary>Sets an integer render state.</summary>
        public void SetRenderState(RenderState state, int value)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Sets a boolean render state.</summary>
        public void SetRenderState(RenderState state, bool value)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Sets a texture stage state to a texture argument.</summary>
        public void SetTextureStageState(int stage, TextureStage type, TextureArgument value)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Sets a texture stage state to an integer value.</summary>
        public void SetTextureStageState(int stage, TextureStage type, int value)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Sets a transform.</summary>
        public void SetTransform(TransformState state, Matrix value)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Binds a texture to a sampler stage.</summary>
        public void SetTexture(int sampler, Texture texture)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Binds a vertex buffer to a stream.</summary>
        public void SetStreamSource(int stream, VertexBuffer streamData, int offsetInBytes, int stride)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Sets a render target.</summary>
        public void SetRenderTarget(int targetIndex, Surface target)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Draws primitives from the current streams.</summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Begins a scene.</summary>
        public void BeginScene()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Ends a scene.</summary>
        public void EndScene()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Clears buffers inside a rectangle.</summary>
        public void Clear(ClearFlags clearFlags, Color color, float zdepth, int stencil, Rectangle rectangle)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Copies a rectangle of one surface onto another.</summary>
        public void StretchRectangle(Surface source, Rectangle sourceRectangle, Surface destination,
            Rectangle destinationRectangle, TextureFilter filter)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Resets the device with new presentation parameters.</summary>
        public void Reset(PresentParameters presentParameters)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the device.</summary>
        public void Dispose()
        {
        }
    }
}
