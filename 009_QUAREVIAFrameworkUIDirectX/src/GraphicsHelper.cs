using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Lets a control draw parts of a frame with GDI+. The graphics it gives out draws into a
    /// texture the size of the back buffer, cut to the rectangles asked for; at
    /// <see cref="EndDraw"/> those rectangles are copied from the texture onto the frame, over
    /// what Direct3D drew there.
    /// </summary>
    internal sealed class GraphicsHelper : IDisposable
    {
        private readonly List<RectangleF> _rectangles;
        private DeviceContext _deviceContext;
        private Texture _texture;
        private Sprite _sprite;
        private Surface _surface;
        private IntPtr _hdc;
        private Graphics _graphics;

        public GraphicsHelper()
        {
            _rectangles = new List<RectangleF>();
        }

        /// <summary>
        /// Creates the texture of <paramref name="size"/> and the sprite that copies it.
        /// </summary>
        public void LoadResources(DeviceContext deviceContext, Size size)
        {
            _deviceContext = deviceContext;
            _texture = new Texture(_deviceContext.Device, size.Width, size.Height, 1, Usage.Dynamic, Format.X8R8G8B8, Pool.Default);
            _sprite = new Sprite(_deviceContext.Device);
        }

        /// <summary>
        /// Starts a frame with no GDI+ areas.
        /// </summary>
        public void BeginDraw()
        {
            _rectangles.Clear();
        }

        /// <summary>
        /// The GDI+ graphics of this frame, cut to all rectangles asked for so far in it; the first
        /// call of a frame creates it.
        /// </summary>
        public Graphics GetOrCreateGraphics(ICollection<RectangleF> rectangles)
        {
            if (_graphics == null)
            {
                _surface = _texture.GetSurfaceLevel(0);
                _hdc = _surface.GetDC();
                _graphics = Graphics.FromHdc(_hdc);
            }

            _rectangles.AddRange(rectangles);
            using (Region clip = new Region(RectangleF.Empty))
            {
                foreach (RectangleF rectangle in _rectangles)
                {
                    clip.Union(rectangle);
                }
                _graphics.Clip = clip;
            }
            return _graphics;
        }

        /// <summary>
        /// Ends the GDI+ drawing of the frame and copies its rectangles onto the frame.
        /// </summary>
        public void EndDraw()
        {
            if (_graphics == null)
                return;

            releaseGraphics();

            _sprite.Begin(SpriteFlags.DoNotSaveState | SpriteFlags.DoNotModifyRenderState | SpriteFlags.DoNotAddRefTexture);
            float depth = ZOrderConvertionUtility.ConvertForSimple2DRenderer(ZOrderOffset.Normal);
            foreach (RectangleF rectangle in _rectangles)
            {
                Rectangle area = Rectangle.Round(rectangle);
                _sprite.Draw(_texture, area, null, new Vector3(area.X, area.Y, depth), Color.White);
            }
            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Texture);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Texture);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorOperation, (int)TextureOperation.SelectArg1);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaOperation, (int)TextureOperation.SelectArg1);
            _sprite.End();
            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Diffuse);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Diffuse);

            _rectangles.Clear();
        }

        public void Dispose()
        {
            if (_graphics != null)
            {
                releaseGraphics();
            }
            DisposeUtility.Dispose(ref _sprite);
            DisposeUtility.Dispose(ref _texture);
            _deviceContext = null;
        }

        private void releaseGraphics()
        {
            // The graphics goes before the DC it draws on, and the DC before its surface.
            DisposeUtility.Dispose(ref _graphics);
            _surface.ReleaseDC(_hdc);
            _hdc = IntPtr.Zero;
            DisposeUtility.Dispose(ref _surface);
        }
    }
}
