/*
 * Keeps a per-control Direct3D 9 swap chain on the device shared through DeviceContext. Alongside
 * it sit a matching depth surface, a copyable background texture and a GraphicsHelper. BeginDraw
 * creates all of them when no swap chain exists, sizing them 350 pixels larger than the control in
 * each direction. They are released when the control's handle is destroyed, when a resize leaves
 * that margin, or on Dispose. A frame runs BeginDraw, drawing through GraphicsHelper, EndDraw,
 * then Present, which shows only the control-sized top-left area of the oversized back buffer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;

namespace QUAREVIA.Framework.UI.DirectX
{
  internal sealed class ControlDataManager : IDisposable
  {
    /// <summary>
    /// Width of the tolerated size window. With the 350-pixel margin set in initialize,
    /// isMetricValid accepts sizes from 700 below the buffer dimension up to just under it, that is
    /// within 350 pixels of the size the buffer was built for.
    /// </summary>
    private const int CONTROL_BUFFER_RESIZE_STEP = 700;
    private readonly Control _control;
    private readonly DeviceContext _deviceContext;

    #region [ Fields ]

    /// <summary>
    /// initialize writes the back buffer size and the window handle into this instance before it
    /// creates the swap chain.
    /// </summary>
    private readonly PresentParameters _presentParameters;
    /// <summary>
    /// Top-left area of the back buffer that matches the current control size. Present uses it as
    /// both source and destination, so the unused margin is never shown.
    /// </summary>
    private Rectangle _controlRectangle;
    private Surface _depthSurface;
    private Surface _backBufferSurface;
    private GraphicsHelper _graphicsHelper;
    private SwapChain _swapChain;
    private Texture _backgroundTexture;
    private Surface _backgroundSurface;

    #endregion

    #region [ Constructor ]

    public ControlDataManager(Control control, DeviceContext deviceContext)
    {
      _control = control;
      _deviceContext = deviceContext;
      _presentParameters = deviceContext.ClonePresentParameters();
      // Both handlers are removed again in Dispose. They release GPU resources when the window
      // goes away or the buffer no longer fits.
      _control.HandleDestroyed += onHandleDestroyed;
      _control.SizeChanged += onSizeChanged;
      _controlRectangle = new Rectangle(new Point(0, 0), _control.Size);
    }

    #endregion

    #region [ IDisposable ]

    public void Dispose()
    {
      clearResources();
      _control.HandleDestroyed -= onHandleDestroyed;
      _control.SizeChanged -= onSizeChanged;
    }

    #endregion

    #region [ Properties ]

    public GraphicsHelper GraphicsHelper { get { return _graphicsHelper; } }
    public Color ControlBackColor { get { return _control.BackColor; } }

    #endregion

    #region [ Public Methods ]

    /// <summary>
    /// Builds resources on first use, then binds this control's back buffer and depth surface to
    /// the shared device. The pixel transform is set before GraphicsHelper starts drawing.
    /// </summary>
    public void BeginDraw()
    {
      if (_swapChain == null)
        initialize();
      _deviceContext.Device.SetRenderTarget(0, _backBufferSurface);
      _deviceContext.Device.DepthStencilSurface = _depthSurface;
      SetGdiScreenCoordinateSystem();
      _graphicsHelper.BeginDraw();
    }

    public void EndDraw()
    {
      // Setting the transform again means GraphicsHelper.EndDraw runs with the pixel mapping in
      // place, even if the world transform was changed after BeginDraw.
      SetGdiScreenCoordinateSystem();
      _graphicsHelper.EndDraw();
    }

    /// <summary>
    /// Fails through VerifyNotNull when initialize has not run yet.
    /// </summary>
    public Surface GetBackBuffer()
    {
      QUAREVIAUtils.VerifyNotNull(_swapChain, "Trying to get back buffer data for non-initialized window's data manager.");
      return _swapChain.GetBackBuffer(0);
    }

    /// <summary>
    /// Copies the whole back buffer, margin included, into the background texture with an
    /// unfiltered same-size StretchRectangle and returns that single texture. Each call overwrites
    /// the previous copy, and the call needs initialize to have run.
    /// </summary>
    public Texture GetCurrentBackBufferCopy()
    {
      System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, _presentParameters.BackBufferWidth, _presentParameters.BackBufferHeight);
      _deviceContext.Device.StretchRectangle(_backBufferSurface, rectangle, _backgroundSurface, rectangle, TextureFilter.None);
      return _backgroundTexture;
    }

    /// <summary>
    /// Builds a world matrix that maps pixels to clip space, x' = 2x/W - 1 and y' = 1 - 2y/H, where
    /// W and H are the back buffer size; view and projection stay identity. With W = 1150, x = 0
    /// goes to -1, x = 575 to 0 and x = 1150 to 1, and y = 0 maps to the top edge at +1.
    /// </summary>
    public void SetGdiScreenCoordinateSystem()
    {
      var translation = Matrix.Translation(-1, 1, 0);
      var projection = Matrix.Scaling(2.0f / _presentParameters.BackBufferWidth, -2.0f / _presentParameters.BackBufferHeight, 1) * translation;
      _deviceContext.Device.SetTransform(TransformState.World, projection);
      _deviceContext.Device.SetTransform(TransformState.View, Matrix.Identity);
      _deviceContext.Device.SetTransform(TransformState.Projection, Matrix.Identity);
    }

    public void Present()
    {
      // Presenting targets the control's window handle, so nothing is shown while that handle does
      // not exist.
      if (!_control.IsHandleCreated)
        return;
      _swapChain.Present(SlimDX.Direct3D9.Present.DoNotWait, _controlRectangle, _controlRectangle, _control.Handle);
    }

    #endregion

    #region [ Private Methods ]

    private void initialize()
    {
      // It was found, that D3DERR_DEVICELOST may occur after tab switch and window resize.
      // Thus we need to prepare buffers with some 'safe gap' to avoid it when switching tabs +- back with resizing.
      _presentParameters.BackBufferWidth = _control.Width + 350;
      _presentParameters.BackBufferHeight = _control.Height + 350;
      _presentParameters.DeviceWindowHandle = _control.Handle;
      _swapChain = new SwapChain(_deviceContext.Device, _presentParameters);
      _backBufferSurface = _swapChain.GetBackBuffer(0);
      // The depth surface and background texture match the back buffer size.
      // GetCurrentBackBufferCopy relies on this when it uses identical rectangles.
      _depthSurface = Surface.CreateDepthStencil(_deviceContext.Device, _presentParameters.BackBufferWidth, _presentParameters.BackBufferHeight, Format.D24X8, MultisampleType.None, 0, true);
      _backgroundTexture = new Texture(_deviceContext.Device, _presentParameters.BackBufferWidth, _presentParameters.BackBufferHeight, 1, 
        Usage.RenderTarget, Format.X8R8G8B8, Pool.Default);
      _backgroundSurface = _backgroundTexture.GetSurfaceLevel(0);
      _graphicsHelper = new GraphicsHelper();
      // GraphicsHelper gets the full buffer size, not the control size.
      _graphicsHelper.LoadResources(_deviceContext, new Size(_presentParameters.BackBufferWidth, _presentParameters.BackBufferHeight));
    }

    private void onSizeChanged(object sender, EventArgs e)
    {
      _controlRectangle = new Rectangle(new Point(0, 0), _control.Size);
      // Resources are kept while both dimensions stay inside the tolerated window; otherwise they
      // are released.
      if (isMetricValid(_presentParameters.BackBufferWidth, _control.Width) && 
          isMetricValid(_presentParameters.BackBufferHeight, _control.Height))
        return;
      clearResources();
    }

    /// <summary>
    /// True when metricToCheck lies strictly between currentMetric - 700 and currentMetric.
    /// Example: a control 800 wide gets a 1150 buffer, so widths 451 to 1149 keep it, while 450 or
    /// 1150 do not.
    /// </summary>
    private static bool isMetricValid(int currentMetric, int metricToCheck)
    {
      return metricToCheck > currentMetric - CONTROL_BUFFER_RESIZE_STEP && metricToCheck < currentMetric;
    }

    private void onHandleDestroyed(object sender, EventArgs e)
    {
      clearResources();
    }

    /// <summary>
    /// The surfaces are released before the texture and swap chain they come from, and the swap
    /// chain goes last.
    /// </summary>
    private void clearResources()
    {
      DisposeUtility.Dispose(ref _backBufferSurface);
      DisposeUtility.Dispose(ref _depthSurface);
      DisposeUtility.Dispose(ref _backgroundSurface);
      DisposeUtility.Dispose(ref _backgroundTexture);
      DisposeUtility.Dispose(ref _graphicsHelper);
      DisposeUtility.Dispose(ref _swapChain);
    }

    #endregion
  }
}
