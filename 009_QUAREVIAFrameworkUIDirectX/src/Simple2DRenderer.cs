/*
 * Draws filled rectangles, straight lines, text and images for Windows Forms controls through a
 * Direct3D 9 device. ValidateDevice builds the DeviceContext and loads a sprite, a small texture,
 * a text renderer and an image renderer, and RegisterControl then gives each control its own
 * ControlDataManager built on that context. A frame runs BeginDraw, then draw and clip calls, then
 * EndDraw and Present. Draw calls check the flag that BeginDraw sets. Clipping is a stack of
 * scissor rectangles, each cut to the invalidated area. When any of these steps throws, the
 * current data manager is dropped and the resources keeper is told to clear its resources before
 * the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;
using Font = SlimDX.Direct3D9.Font;
using Rectangle = System.Drawing.Rectangle;

namespace QUAREVIA.Framework.UI.DirectX
{
    ///<summary>
    ///Class provides functionality to draw primitives on screen
    ///</summary>
    internal sealed class Simple2DRenderer : IDisposable, ISimple2DRenderer
    {
        #region Fields and Properties
        /// <summary>
        /// Read only by createDeviceContext; DeviceContext takes the adapter ordinal and creation
        /// flags from it.
        /// </summary>
        private readonly DeviceSettings _deviceSettings;
        /// <summary>
        ///This is main directX object that provides content access to video card.
        /// </summary>
        private readonly Direct3D _direct3D;
        /// <summary>
        /// This is primary directX object. It contains device itself and present parameters.
        /// </summary>
        private DeviceContext _context;
        /// <summary>
        /// Required for drawing solid color rectangles.
        /// </summary>
        private Sprite _backgroundSprite;
        /// <summary>
        /// A 2x2 A8R8G8B8 texture created in loadResources and handed to every sprite draw in
        /// FillRectangle; the stage 0 texture states set around sprite drawing take color and alpha
        /// from the diffuse argument.
        /// </summary>
        private Texture _backgroundTexture;

        /// <summary>
        /// Class for strings output.
        /// </summary>
        private TextRenderer _textRenderer;
        /// <summary>
        /// Flushed before each clip change and in EndDraw, so queued images are drawn under the
        /// scissor rectangle that was active when they were queued.
        /// </summary>
        private ImageRenderer _imageRenderer;

        /// <summary>
        /// Filled by RegisterControl and emptied by UnregisterControl or unloadResources; BeginDraw
        /// uses the indexer, so an unregistered control throws KeyNotFoundException, which then
        /// goes through the failure cleanup.
        /// </summary>
        private readonly IDictionary<Control, ControlDataManager> _controlToDataManagerMap;
        /// <summary>
        /// Set by loadResources so that the first frame after loading also clears the color target;
        /// BeginDraw resets it, and later frames clear only the depth buffer.
        /// </summary>
        private bool _isColorClearNeeded;
        /// <summary>
        /// The area passed to BeginDraw; every clip rectangle is intersected with it, and Clear
        /// touches only this area.
        /// </summary>
        private Rectangle _invalidateRect;
        /// <summary>
        /// The top entry is the scissor rectangle now in force; the scissor test stays enabled only
        /// while the stack is non-empty.
        /// </summary>
        private readonly Stack<Rectangle> _clipRectangles;
        /// <summary>
        /// True only between a successful BeginDraw and the next EndDraw; verifyCallIsValid checks
        /// it.
        /// </summary>
        private bool _isDrawingStarted;

        /// <summary>
        /// Set by BeginDraw and set back to null by Present, by unloadResources and on any failure.
        /// </summary>
        private ControlDataManager _currentControlDataManager;

        /// <summary>
        /// Its ClearResources is the only cleanup done when a drawing call throws.
        /// </summary>
        private readonly IResourcesKeeper _resourcesKeeper;

        /// <summary>
        /// The offset last applied to the sprite, text and image renderers; loadResources resets it
        /// to Normal.
        /// </summary>
        public ZOrderOffset ZOrderOffset { get; private set; }

        /// <summary>
        /// Skips verifyCallIsValid but still needs a current data manager, so it works only after
        /// BeginDraw and before Present.
        /// </summary>
        public Graphics GetOrCreateGraphics(ICollection<RectangleF> rectangles)
        {
            try
            {
                return _currentControlDataManager.GraphicsHelper.GetOrCreateGraphics(rectangles);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }
        #endregion

        #region "Constructor and Initialization"
        /// <summary>
        /// Stores its arguments only; no device or resource exists until ValidateDevice runs.
        /// </summary>
        internal Simple2DRenderer(Direct3D direct3D, DeviceSettings settings, IResourcesKeeper resourcesKeeper)
        {
            _direct3D = direct3D;
            _deviceSettings = settings;

            _resourcesKeeper = resourcesKeeper;
            _clipRectangles = new Stack<Rectangle>();

            _controlToDataManagerMap = new Dictionary<Control, ControlDataManager>();
        }

        /// <summary>
        /// Initializes device context.
        /// </summary>
        public bool ValidateDevice()
        {
            // Returns false instead of throwing, both when the device cannot be created and when
            // loading resources fails.
            try
            {
                // A false result has already torn the new context down through uninitialize.
                if(!tryInitializeDeviceContext())
                {
                    return false;
                }

                loadResources();
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                return false;
            }

            return true;
        }
        #endregion

        #region IPrimitiveDrawer Members

        /// <summary>
        /// Draws straight line (horizontal or vertical).
        /// </summary>
        /// <param name="color">Color.</param>
        /// <param name="start">Start line point.</param>
        /// <param name="end">End line point.</param>
        /// <param name="lineWidth">Width of drawing line or rectangle if provided start and end points equal.</param>
        public void DrawStraightLine(Color color, Point start, Point end, int lineWidth = 1)
        {
            verifyCallIsValid();

            // Equal points draw a square of the line width, centered on the point.
            Boolean isVered = start.X == end.X;
            Boolean isHorizon = start.Y == end.Y;

            QUAREVIAUtils.Verify(isVered || isHorizon, "Only straight lines are supported.");

            // Example: a horizontal line from (10,5) to (20,5) with width 3 gives halfWidthOfLine
            // 1 and the rectangle (10,4,11,3), which covers x 10..20 and y 4..6, so both end
            // points are included.
            int halfWidthOfLine = lineWidth / 2;
            // For a vertical line the width is the line width and the height runs from start to
            // end; for a horizontal one it is the reverse.
            int width = isVered ? lineWidth : end.X - start.X + 1;
            int height = isHorizon ? lineWidth : end.Y - start.Y + 1;
            int newX = isVered ? start.X - halfWidthOfLine : start.X;
            int newY = isHorizon ? start.Y - halfWidthOfLine : start.Y;

            FillRectangle(color, new Rectangle(newX, newY, width, height));
        }

        /// <summary>
        /// Draws rectangle.
        /// </summary>
        /// <param name="color">Rectangle color.</param>
        /// <param name="rectangle">Rectangle information.</param>
        /// <param name="lineWidth">Width of rectangle's drawing lines.</param>
        public void DrawRectangle(Color color, Rectangle rectangle, int lineWidth = 1)
        {
            // Each edge is centered on its coordinate. For an even width the extra pixel falls on
            // the right or lower side, so a width 4 vertical edge at x spans x-2..x+1.
            verifyCallIsValid();
          
            // The top and bottom lines are widened by lineWidth/2 on the left and (lineWidth-1)/2
            // on the right; these match the span of the side lines and fill the corners. Width 4
            // gives Left-2..Right+1.
            int halfWidthLineInt = lineWidth / 2;
            int halfWidth = (lineWidth - 1) /2;
            int widenedXTopLeft = rectangle.Left - halfWidthLineInt;
            int widenedXTopRight = rectangle.Right + halfWidth;

            DrawStraightLine(color, new Point(widenedXTopLeft, rectangle.Top),
                             new Point(widenedXTopRight, rectangle.Top), lineWidth);

            DrawStraightLine(color, new Point(rectangle.Right, rectangle.Top),
                             new Point(rectangle.Right, rectangle.Bottom), lineWidth);

            DrawStraightLine(color, new Point(rectangle.Left, rectangle.Top),
                             new Point(rectangle.Left, rectangle.Bottom), lineWidth);

            DrawStraightLine(color, new Point(widenedXTopLeft, rectangle.Bottom),
                             new Point(widenedXTopRight, rectangle.Bottom), lineWidth);
        }

        /// <summary>
        /// Fills a specified rectangle.
        /// </summary>
        /// <param name="color">Color of filled rectangle.</param>
        /// <param name="rectangle">Specifies the boundaries of the rectangle to fill</param>
        public void FillRectangle(Color color, Rectangle rectangle)
        {
            verifyCallIsValid();
            
            // Z stays 0 here; depth comes from the sprite transform that setZOrderOffset sets.
            var position = new Vector3(rectangle.X, rectangle.Y, 0);
            try
            {
                // The rectangle is passed as the sprite's source rectangle, which sets the size of
                // the drawn quad; the color argument gives the fill color.
                _backgroundSprite.Draw(_backgroundTexture, rectangle, null, position, color);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }
        #endregion

        #region ITextDrawer Members
        /// <summary>
        /// Draws string using current graphics device.
        /// </summary>
        /// <param name="text">String to draws.</param>
        /// <param name="rectangle">Bounds of the string.</param>
        /// <param name="color">Color of text.</param>
        /// <param name="gdiFont">Font of the text.</param>
        /// <param name="stringFormat">Object contains parameters for text aligment.</param>
        public void DrawString(string text, Rectangle rectangle, Color color, System.Drawing.Font gdiFont, StringFormat stringFormat)
        {
            // The text drawn here is finished when flushSpriteDrawing calls the text renderer's
            // EndDraw. That happens on a clip change or at EndDraw.
            verifyCallIsValid();
            try
            {                
                _textRenderer.DrawString(text, rectangle, color, gdiFont, stringFormat);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }
        #endregion

        #region "Implementation of IImageRenderer"
        /// <summary>
        /// Queued images are flushed by SetClipping, ResetClipping and EndDraw.
        /// </summary>
        public void DrawImage(Image image, Rectangle rectangle)
        {
            verifyCallIsValid();
            try
            {
                _imageRenderer.DrawImage(image, rectangle);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }
        #endregion

        #region "Implementation of IRenderer"

        /// <summary>
        /// Needs drawing to have started even though it only measures, and a failure here passes
        /// through with no cleanup.
        /// </summary>
        public Size MeasureString(string text, System.Drawing.Font gdiFont, StringFormat stringFormat)
        {
            verifyCallIsValid();
            return _textRenderer.MeasureString(gdiFont, text, stringFormat);
        }

        /// <summary>
        /// Begin drawing in D3D scene
        /// </summary>
        /// <param name="control">Window to draw.</param>
        /// <param name="invalidateRect">Actual rectangle for output</param>
        public void BeginDraw(Control control, Rectangle invalidateRect)
        {
            // Order matters: the scene begins before the data manager's BeginDraw and the Clear.
            // Sprite and text drawing begin before the flag is set, and the flag is set before
            // SetClipping, which checks it.
            try
            {
                _invalidateRect = invalidateRect;
                // A control with no registered data manager throws here, before any device state
                // is touched.
                _currentControlDataManager = _controlToDataManagerMap[control];

                // The depth buffer is cleared every frame, the color target only when
                // loadResources has asked for it.
                var clearFlags = ClearFlags.ZBuffer;
                if(_isColorClearNeeded)
                {
                    clearFlags |= ClearFlags.Target;
                    _isColorClearNeeded = false;
                }

                _context.Device.BeginScene();

                _currentControlDataManager.BeginDraw();

                // The clear is limited to the invalidated rectangle, using the control's back
                // color, depth 1 and stencil 0.
                _context.Device.Clear(clearFlags, _currentControlDataManager.ControlBackColor, 1, 0, invalidateRect);

                beginSpriteDrawing();
                _textRenderer.BeginDraw();
                // The first clip entry pushed below is the invalidated rectangle itself, which
                // turns the scissor test on for the frame.
                _isDrawingStarted = true;

                // Setting clipping.
                SetClipping(_invalidateRect);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }

        /// <summary>
        /// Returns at once if BeginDraw did not finish, so a second call is harmless.
        /// </summary>
        public void EndDraw()
        {
            if (!_isDrawingStarted)
            {
                return;
            }

            // Pops one clip entry. When drawing code pairs every SetClipping with a ResetClipping,
            // that entry is BeginDraw's own, and removing it turns the scissor test off. This has
            // to run while the flag is still true.
            ResetClipping();

            // Cleared before flushing, so any draw call made after this point fails
            // verifyCallIsValid.
            _isDrawingStarted = false;
            
            try
            {                
                // Flush rendering engines.
                flushSpriteDrawing();
                // Pending sprites and text are flushed first, then the sprite batch ends and
                // images are flushed, all before the data manager's EndDraw and EndScene.
                endSpriteDrawing();
                _imageRenderer.Flush();

                _currentControlDataManager.EndDraw();
        
                _context.Device.EndScene();
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }

        public void Present()
        {
            try
            {
            // Hands presentation to the control's data manager. Dropping the reference means
            // GetBackBuffer and GetOrCreateGraphics need another BeginDraw.
            _currentControlDataManager.Present();
            _currentControlDataManager = null;
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }

        public BackBufferContentProvider GetBackBuffer()
        {
            try
            {
                // Wraps whatever data manager is current, which is null after Present.
                return new BackBufferContentProvider(_currentControlDataManager);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }
        
        public void SetClipping(Rectangle rectangle)
        {
            verifyCallIsValid();
            try
            {
                // Drawing already queued is flushed first so it is drawn with the old scissor
                // rectangle.
                flushSpriteDrawing();
                _imageRenderer.Flush();

                // rectangle is a copy of the caller's struct, so Intersect changes only the local
                // value. Example: invalidated (0,0,100,100) and requested (50,50,100,100) give the
                // scissor rectangle (50,50,50,50).
                rectangle.Intersect(_invalidateRect);
                _context.Device.ScissorRect = rectangle;

                // The scissor test is enabled only when the first rectangle is pushed; nested
                // calls just replace the scissor rectangle.
                if (_clipRectangles.Count == 0)
                {
                    _context.Device.SetRenderState(RenderState.ScissorTestEnable, true);
                }

                _clipRectangles.Push(rectangle);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }

        }

        public void ResetClipping()
        {
            // Returns with no effect when no frame is open or nothing has been pushed.
            if (!_isDrawingStarted || _clipRectangles.Count == 0)
            {
                return;
            }
            try
            {

                flushSpriteDrawing();
                _imageRenderer.Flush();

                _clipRectangles.Pop();

                if (_clipRectangles.Count == 0)
                {
                    _context.Device.SetRenderState(RenderState.ScissorTestEnable, false);
                }
                else
                {
                    // Restores the enclosing clip, which was already intersected with the
                    // invalidated rectangle when it was pushed.
                    _context.Device.ScissorRect = _clipRectangles.Peek();
                }
            }
            catch(Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }
        }

        public IDisposable GetZOrderSetter(ZOrderOffset zOrderOffset)
        {
            // The setter gets this renderer and the offset; SetZOrderOffset returns the previous
            // offset, so it can be restored later.
            return new ZOrderSetter(this, zOrderOffset);
        }

        internal ZOrderOffset SetZOrderOffset(ZOrderOffset zOrderOffset)
        {
            // An equal offset returns early and leaves the renderers untouched, and it is also
            // what the caller gets back.
            if (zOrderOffset == ZOrderOffset)
            {
                return ZOrderOffset;
            }

            var previousOffset = ZOrderOffset;

            setZOrderOffset(zOrderOffset);

            ZOrderOffset = zOrderOffset;

            return previousOffset;
        }

        private void setZOrderOffset(ZOrderOffset zOrderOffset)
        {
            // Each renderer gets the offset in its own form: the image renderer takes it as is,
            // the sprite takes a Z translation, and the text renderer takes a depth from a
            // separate conversion.
            _imageRenderer.ZOrderOffset = zOrderOffset;

            float zPosition = ZOrderConvertionUtility.ConvertForSimple2DRenderer(zOrderOffset);
            Matrix translation = Matrix.Translation(0, 0, zPosition);
            _backgroundSprite.Transform = translation;

            _textRenderer.CurrentDepth = ZOrderConvertionUtility.ConvertForTextRenderer(zOrderOffset);
        }

        #endregion

        /// <summary>
        /// Prepares render device for sprite drawing.
        /// </summary>
        private void beginSpriteDrawing()
        {
            // Standard alpha blending (source alpha, inverse source alpha) with culling off. The
            // sprite below is told not to save or change render state, so these settings stay in
            // force.
            _context.Device.SetRenderState(RenderState.AlphaBlendEnable, true);

            _context.Device.SetRenderState(RenderState.SourceBlend, (int)Blend.SourceAlpha);
            _context.Device.SetRenderState(RenderState.DestinationBlend, (int)Blend.InverseSourceAlpha);
            _context.Device.SetRenderState(RenderState.CullMode, (int)Cull.None);

            // DoNotAddRefTexture means the sprite does not add references to the textures it
            // draws.
            _backgroundSprite.Begin(SpriteFlags.DoNotSaveState | SpriteFlags.DoNotModifyRenderState | SpriteFlags.DoNotAddRefTexture);

            _context.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Diffuse);
            _context.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Diffuse);
            return;
        }

        private void flushSpriteDrawing()
        {
            // Stage 0 selects the diffuse value for both color and alpha, so sprite quads take
            // their color from the draw color and not from texels.
            _context.Device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Diffuse);
            _context.Device.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Diffuse);
            _context.Device.SetTextureStageState(0, TextureStage.ColorOperation, (int)TextureOperation.SelectArg1);
            _context.Device.SetTextureStageState(0, TextureStage.AlphaOperation, (int)TextureOperation.SelectArg1);

            _backgroundSprite.Flush();
            // The pixel shader is cleared after the sprite flush, before the text renderer draws.
            _context.Device.PixelShader = null;

            // The text renderer ends its batch using a copy of the current back buffer from the
            // control's data manager.
            _textRenderer.EndDraw(_currentControlDataManager.GetCurrentBackBufferCopy());
        }

        /// <summary>
        /// Finishes sprite drawing.
        /// </summary>
        private void endSpriteDrawing()
        {
            _backgroundSprite.End();
            return;
        }

        public void UnregisterControl(Control control)
        {
            ControlDataManager currentDataManager;
            // A control that was never registered is ignored.
            if (!_controlToDataManagerMap.TryGetValue(control, out currentDataManager))
            {
                return;
            }

            currentDataManager.Dispose();
            _controlToDataManagerMap.Remove(control);
        }

        public void RegisterControl(Control control)
        {
            // Uses the current _context, so ValidateDevice must run first. Dictionary.Add throws
            // ArgumentException for a control that is already registered.
            _controlToDataManagerMap.Add(control, new ControlDataManager(control, _context));
        }

        #region "Destructor and Clean"
        /// <summary>
        /// Uninitializes Direct3D.
        /// </summary>
        private void uninitialize()
        {
            // Resources are released before the context because they were created on its device.
            unloadResources();
            DisposeUtility.Dispose(ref _context);
        }

        private void loadResources()
        {
            // Makes the next BeginDraw clear the color target as well.
            _isColorClearNeeded = true;

            
            try 
            {
                _context.Device.SetRenderState(RenderState.Lighting, false);
                _backgroundSprite = new Sprite(_context.Device);
                // Pool.Default resources belong to this device.
                _backgroundTexture = new Texture(_context.Device, 2, 2, 1, Usage.None, Format.A8R8G8B8, Pool.Default);
                
                // The text renderer and image renderer must exist before setZOrderOffset below,
                // because it writes to both of them and to the sprite.
                _textRenderer = new TextRenderer(_context);

                _imageRenderer = new ImageRenderer(); 

                var zOrderOffset = ZOrderOffset.Normal;
                ZOrderOffset = zOrderOffset;
                // Calls the private setter directly, because SetZOrderOffset would skip the work
                // when the property already equals Normal, as it does on a reload.
                setZOrderOffset(zOrderOffset);

                _imageRenderer.LoadResources(_context);
            }
            catch (Exception e)
            {
                unloadResourcesWhenDrawFailed(e);
                throw;
            }

        }

        private bool tryInitializeDeviceContext()
        {
            // DeviceContext builds its device from default present parameters: a 64x64 windowed
            // back buffer with no window handle.
            _context = createDeviceContext();
            if (_context.Device == null)
            {
                uninitialize();
                return false;
            }

            return true;
        }

        private DeviceContext createDeviceContext()
        {
            return new DeviceContext(_direct3D, _deviceSettings);
        }

        private void unloadResourcesWhenDrawFailed(Exception e)
        {
            // Only drops the current frame's data manager and clears the resources keeper; the
            // device and the renderers are left as they are.
            _currentControlDataManager = null;
            _resourcesKeeper.ClearResources();
        }

        private void unloadResources()
        {
            _currentControlDataManager = null;

            // Releases the text, sprite, texture and image renderers, then disposes every
            // control's data manager and empties the map, so controls must be registered again
            // after a reload.
            DisposeUtility.Dispose(ref _textRenderer);

            DisposeUtility.Dispose(ref _backgroundSprite);
            DisposeUtility.Dispose(ref _backgroundTexture);

            DisposeUtility.Dispose(ref _imageRenderer);

            foreach (var dataManager in _controlToDataManagerMap.Values)
            {
                dataManager.Dispose();
            }

            _currentControlDataManager = null;
            _controlToDataManagerMap.Clear();
        }


        public void Dispose()
        {
            uninitialize();
        }
        #endregion // "Destructor and Clean"

        private void verifyCallIsValid()
        {
            // Used by every drawing, measuring and clipping entry point. EndDraw and ResetClipping
            // check the flag themselves and return quietly.
            QUAREVIAUtils.Verify(_isDrawingStarted, "This method should be called between BeginDraw\\EndDraw.");
        }

    }
}
