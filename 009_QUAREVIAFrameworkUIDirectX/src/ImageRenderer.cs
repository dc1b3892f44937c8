using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Draws images with a sprite of their own. Each image is copied once, at the size it is drawn
    /// at, into a texture that is kept until Dispose; draws are queued and drawn by
    /// <see cref="Flush"/>. The copy goes through GDI, which keeps no alpha, so images are drawn
    /// opaque.
    /// </summary>
    internal sealed class ImageRenderer : IDisposable
    {
        private readonly Dictionary<Image, Dictionary<Size, Texture>> _textures;
        private DeviceContext _deviceContext;
        private Sprite _sprite;
        private bool _isSpriteStarted;

        public ImageRenderer()
        {
            _textures = new Dictionary<Image, Dictionary<Size, Texture>>();
        }

        /// <summary>
        /// The layer the next images are drawn on.
        /// </summary>
        public ZOrderOffset ZOrderOffset { private get; set; }

        /// <summary>
        /// Creates the sprite on the device; must run before <see cref="DrawImage"/>.
        /// </summary>
        public void LoadResources(DeviceContext deviceContext)
        {
            _deviceContext = deviceContext;
            _sprite = new Sprite(_deviceContext.Device);
        }

        /// <summary>
        /// Queues <paramref name="image"/> scaled to <paramref name="rectangle"/>.
        /// </summary>
        public void DrawImage(Image image, Rectangle rectangle)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;

            if (!_isSpriteStarted)
            {
                // The blend and depth states are the ones the 2D renderer set for its own sprite.
                _sprite.Begin(SpriteFlags.DoNotSaveState | SpriteFlags.DoNotModifyRenderState | SpriteFlags.DoNotAddRefTexture);
                _isSpriteStarted = true;
            }

            Texture texture = getOrCreateTexture(image, rectangle.Size);
            var position = new Vector3(rectangle.X, rectangle.Y, ZOrderConvertionUtility.ConvertForImageRenderer(ZOrderOffset));
            _sprite.Draw(texture, new Rectangle(Point.Empty, rectangle.Size), null, position, Color.White);
        }

        /// <summary>
        /// Draws the queued images, each with its texture's colours.
        /// </summary>
        public void Flush()
        {
            if (!_isSpriteStarted)
                return;

            // The 2D renderer's rectangles take their colour from the diffuse argument, images
            // from the texture.
            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Texture);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Texture);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorOperation, (int)TextureOperation.SelectArg1);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaOperation, (int)TextureOperation.SelectArg1);

            _isSpriteStarted = false;
            _sprite.End();

            _deviceContext.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Diffuse);
            _deviceContext.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Diffuse);
        }

        public void Dispose()
        {
            foreach (Dictionary<Size, Texture> texturesBySize in _textures.Values)
            {
                foreach (Texture texture in texturesBySize.Values)
                {
                    texture.Dispose();
                }
            }
            _textures.Clear();
            _isSpriteStarted = false;
            DisposeUtility.Dispose(ref _sprite);
            _deviceContext = null;
        }

        private Texture getOrCreateTexture(Image image, Size size)
        {
            Dictionary<Size, Texture> texturesBySize;
            if (!_textures.TryGetValue(image, out texturesBySize))
            {
                texturesBySize = new Dictionary<Size, Texture>();
                _textures.Add(image, texturesBySize);
            }

            Texture texture;
            if (!texturesBySize.TryGetValue(size, out texture))
            {
                texture = new Texture(_deviceContext.Device, size.Width, size.Height, 1, Usage.Dynamic, Format.X8R8G8B8, Pool.Default);
                FontTextureProvider.drawToTexture(texture, hdc =>
                {
                    using (Graphics graphics = Graphics.FromHdc(hdc))
                    {
                        graphics.DrawImage(image, new Rectangle(Point.Empty, size));
                    }
                });
                texturesBySize.Add(size, texture);
            }
            return texture;
        }
    }
}
