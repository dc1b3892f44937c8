using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Diagnostics;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.XtraGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
  /// <summary>
  /// This class is responsible for managing custom drawing of <see cref="DevExpress.XtraGrid.GridControl" /> grid.
  /// This class manages and checks whether DirectX drawing is enabled, and performs drawing otherwise uses standard GDI abstractions
  /// </summary>
  internal sealed class CustomRendererManager : IDisposable
  {
    /// <summary>
    /// Performance counters for PMon Grid painter
    /// </summary>
    private enum PMonGridPaint
    {
      /// <summary>
      /// The names of these members pick the performance counters passed to
      /// PerformanceLog.GetReporter.
      /// </summary>
      Gdi,
      DirectX
    }

    /// <summary>
    /// This nested member variable is used when it's not possible to get actual performance metrics holder.
    /// All calls to <see cref="IPerformanceMetricReporter" /> are delegated to the stub object and no performance metric calculations would be performed.
    /// </summary>
    private static readonly PerformanceMetricReporterMock _performanceMetricReporterStub;

    /// <summary>
    /// DirectX metric informer 
    /// </summary>
    private static readonly IPerformanceMetricReporter _directXMetricReporter;

    /// <summary>
    /// GDI metric informer
    /// </summary>
    private static readonly IPerformanceMetricReporter _gdiMetricReporter;

    /// <summary>
    /// Value of the Win32 WM_PRINT message, handled next to WM_PAINT and WM_ERASEBKGND.
    /// </summary>
    private const Int32 WM_PRINT = 0x0317;
    private const String DEBUG_INFO_INI_SECTION_NAME = "Monitor";
    private const String DEBUG_INFO_INI_VALUE_NAME = "CustomDrawDebug";
    private const String DIRECTX_ENABLED_INI_VALUE_NAME = "DirectXEnabled";
    private readonly GridControl _gridControl;
    private GridPainterDirectX _gridPainterDirectX;
    private readonly DesktopWindowManagerTweaker _desktopWindowManagerTweaker;
    private Boolean _isDirectXRenderingRestricted;
    private IDataflowTracker _dataflowTracker;
    private Boolean _custromDrawingShouldBeSkipped;

    /// <summary>
    /// Flag showing whether we should draw and debug render mode for grid control
    /// </summary>
    public static Boolean IsRendererDebugInfoDisplayed { get; private set; }

    /// <summary>
    /// Read once for the whole process; a later change to the ini value has no effect until
    /// restart.
    /// </summary>
    private static readonly Boolean _isDirectXEnabled;

    /// <summary>
    /// Initializes the <see cref="CustomRendererManager" /> class.
    /// </summary>
    static CustomRendererManager()
    {
      // A failure reading the ini file must not escape the static constructor, or every use of
      // this type would throw a type initialization error.
      try
      {
        _performanceMetricReporterStub = new PerformanceMetricReporterMock();

        IniFile iniSettingsFile = ZallabexConfigurationManager.GetQuareviaIniFile();
        IsRendererDebugInfoDisplayed = iniSettingsFile.ReadBoolValue(DEBUG_INFO_INI_SECTION_NAME, DEBUG_INFO_INI_VALUE_NAME);
        Int32 osVersion = Environment.OSVersion.Version.Major;
        // DirectX defaults to enabled when the ini value is absent.
        _isDirectXEnabled = iniSettingsFile.ReadBoolValue(DEBUG_INFO_INI_SECTION_NAME, DIRECTX_ENABLED_INI_VALUE_NAME, true);
        Log.Info("[CustomRendererManager.CustomRendererManager] DirectX enablement state: {0}. OS Version: {1}", _isDirectXEnabled, osVersion);
      }
      catch (Exception ex)
      {
        // such exception can occur during unit testing due to absence of the ini file.
        // so we should preven the whole application from crashing cause by counters initialization 
        Log.Error("Static [CustomRendererManager.CustomRendererManager] error during initialization: {0}.", ex);
        // On failure DirectX stays enabled so the device check still decides, while counters stay
        // off.
        IsRendererDebugInfoDisplayed = false;
        // setting to true to check DirectX availability 
        _isDirectXEnabled = true;
      }
      // The reporters are only fetched when debug info is shown; otherwise they stay null and
      // GetPerformanceMetricReporter returns the stub instead.
      if (IsRendererDebugInfoDisplayed)
      {
        try
        {
          PerformanceLog.GetReporter(PMonGridPaint.DirectX, ref _directXMetricReporter);
          PerformanceLog.GetReporter(PMonGridPaint.Gdi, ref _gdiMetricReporter);
        }
        catch (Exception ex)
        {
          // such exception can occur during unit testing due to absence of the ini file.
          // so we should preven the whole application from crashing cause by counters initialization 
          Log.Error("Static [CustomRendererManager.CustomRendererManager] error during counters initialization: {0}.", ex);
          // Falling back to the stub keeps later BeginReport and EndReport calls from hitting a
          // null reporter.
          _directXMetricReporter = _performanceMetricReporterStub;
          _gdiMetricReporter = _performanceMetricReporterStub;
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomRendererManager" /> class.
    /// </summary>
    /// <param name="gridControl">The grid control.</param>
    public CustomRendererManager(GridControl gridControl)
    {
      _gridControl = QUAREVIAUtils.EnsureArgumentNotNull(gridControl, "gridControl");
      // Each instance starts restricted only when DirectX is disabled globally;
      // SwitchCurrentDrawMode can flip it later.
      _isDirectXRenderingRestricted = !_isDirectXEnabled;
      _desktopWindowManagerTweaker = new DesktopWindowManagerTweaker();
    }

    /// <summary>
    /// Gets the performance metric holder.
    /// </summary>
    /// <param name="isDirectXDrawMeasured"><c>true</c>, if DirectX metrics should be measured, GDI metric otherwise.</param>
    /// <returns>The <see cref="IPerformanceMetricReporter" /> object.</returns>
    public static IPerformanceMetricReporter GetPerformanceMetricReporter(Boolean isDirectXDrawMeasured)
    {
      // With debug info on, true picks the DirectX reporter and false the GDI one; with it off the
      // stub is always returned.
      return IsRendererDebugInfoDisplayed ? isDirectXDrawMeasured ? _directXMetricReporter : _gdiMetricReporter : _performanceMetricReporterStub;
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      DisposeUtility.Dispose(ref _gridPainterDirectX);
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <param name="dataflowTracker">The dataflow tracker.</param>
    /// <param name="directXEngineManager">The DirectX engine manager.</param>
    public void Initialize(IDataflowTracker dataflowTracker, IDirectXEngineManager directXEngineManager)
    {
      // The tracker is kept even when DirectX is off, but only the DirectX path reports to it.
      _dataflowTracker = dataflowTracker;
      if (!_isDirectXEnabled)
      {
        return;
      }
      // With no engine the painter stays null, and PerformDirectXDraw falls back to GDI on every
      // paint.
      DirectXEngine localEngine = directXEngineManager.GetEngine();
      if (localEngine == null)
      {
        return;
      }

      if (IsRendererDebugInfoDisplayed)
      {
        localEngine.SetObjectTrackingState(true);
      }

      // The cast assumes the grid's view is a GridView; the painter passed along is null when the
      // view painter is not a GridPainterDevExpress.
      _gridPainterDirectX = new GridPainterDirectX(_gridControl, (GridView)_gridControl.View, _gridControl.View.Painter as GridPainterDevExpress);
      _gridPainterDirectX.Initialize(localEngine);
    }

    /// <summary>
    /// Switches the current drawing mode normal/custom.
    /// </summary>
    public void SwitchCurrentDrawMode()
    {
      // Toggling only works in debug mode with DirectX enabled; Invalidate repaints at once in the
      // new mode.
      if (IsRendererDebugInfoDisplayed && _isDirectXEnabled)
      {
        _isDirectXRenderingRestricted = !_isDirectXRenderingRestricted;
        _gridControl.Invalidate();
      }
    }

    /// <summary>
    /// Performs the DirectX drawing.
    /// </summary>
    /// <param name="m">The <see cref="Message" /> object which was sent to grid ctrl window procedure.</param>
    /// <returns><c>true</c>, if DirectX drawing was performed successfully  (device is valid, drawing was successful). False otherwise.</returns>
    /// <remarks>
    /// If <paramref name="m" /> does not correspond to any DirectX supported type(WM_ERASEBKGND, WM_PAINT, WM_PRINT) we will return <c>false</c>
    /// </remarks>
    public Boolean PerformDirectXDraw(Message m)
    {
      // Any other message is left to the default procedure.
      if (m.Msg != WindowsMessage.WM_PAINT &&
          m.Msg != WindowsMessage.WM_ERASEBKGND &&
          m.Msg != WM_PRINT)
      {
        return false;
      }
      // in case of restricted rendering(i.e due to exception previously during drawing) we should continue to draw using GDI
      if (!_isDirectXEnabled || _gridPainterDirectX == null || _isDirectXRenderingRestricted)
      {
        // DWM is set back for GDI on every fallback so composition is not left in the DirectX
        // state.
        _desktopWindowManagerTweaker.TweakForGDI(_gridControl.Handle);
        return false;
      }
      // validating device. In real world if device will be invalid in most cases this method will perform 
      // device restoration and for some period of time DirectX drawing will not be drawn.
      // Even of we will perform DirectX drawing on an invalid device, it will fail.
      if (!_gridPainterDirectX.ValidateDevice())
      {
        _desktopWindowManagerTweaker.TweakForGDI(_gridControl.Handle);
        return false;
      }
      // erasing background and not drawing anything. 
      // returning true cause if no drawing will be performed background can be visually fine, but casually it can be filled with garbage 
      if (m.Msg == WindowsMessage.WM_ERASEBKGND)
      {
        // A nonzero result marks the background as erased, so Windows does not fill it before the
        // DirectX frame.
        m.Result = new IntPtr(1);
        return true;
      }
      // disabling custom drawing for print requests by returning false.
      // when composition is enabled, we should invalidate the whole client area to make sure that it will be re-drawn
      if (m.Msg == WM_PRINT)
      {
        if (_desktopWindowManagerTweaker.IsCompositionEnabled)
        {
          // The next paint after a print goes to GDI once, and the full invalidate makes it cover
          // the whole client area.
          _custromDrawingShouldBeSkipped = true;
          _gridControl.Invalidate(_gridControl.ClientRectangle);
        }
        return false;
      }
      // skip first redraw after WM_PRINT
      if (_custromDrawingShouldBeSkipped)
      {
        _custromDrawingShouldBeSkipped = false;
        return false;
      }
      // Started only once a real DirectX draw is about to happen, so skipped or rejected messages
      // are not measured.
      var tracker = new DataflowReporter(_dataflowTracker, DataflowCheckpoint.GridUIRedrawBegin, DataflowCheckpoint.GridUIRedrawEnd);
      tracker.BeginReport();
      GetPerformanceMetricReporter(true).BeginReport();
      Win32.PAINTSTRUCT paintStructure = new Win32.PAINTSTRUCT();
      Boolean drawingSucceeded = false;
      // before we start to draw something, we should disallow DWM composition temporarily
      _desktopWindowManagerTweaker.TweakForDirectX(_gridControl.Handle);
      try
      {
        // information about WM_PAINT, BeginPaint, EndPaint messages processing:
        // http://msdn.microsoft.com/library/windows/desktop/dd145149(v=vs.85).aspx
        Win32.BeginPaint(_gridControl.Handle, ref paintStructure);
        _gridPainterDirectX.Draw(paintStructure.rcPaint.ToRectangle());
        drawingSucceeded = true;
      }
      catch (Exception ex)
      {
        if (!DirectXEngine.IsDeviceLostException(ex))
        {
          Log.Error("[CustomRendererManager.PerformDirectXDraw] DirectX Drawing fail, reason: {0}.", ex.Message);
        }
      }
      finally
      {
        // EndPaint must always pair with BeginPaint, even when drawing throws, or the window stays
        // invalid and paint messages keep coming.
        Win32.EndPaint(_gridControl.Handle, ref paintStructure);
      }
      if (!drawingSucceeded)
      {
        // The failed area is invalidated again so the next paint, now drawn by GDI, fills it
        // instead of leaving it blank.
        _gridControl.Invalidate(paintStructure.rcPaint.ToRectangle());
        // Cancelled rather than ended so failed frames do not skew DirectX timings; the dataflow
        // report is left open.
        GetPerformanceMetricReporter(true).CancelReport();
        _desktopWindowManagerTweaker.TweakForGDI(_gridControl.Handle);
        return false;
      }
      GetPerformanceMetricReporter(true).EndReport();
      tracker.EndReport();
      return true;
    }

    /// <summary>
    /// Draws the current renderer information.
    /// </summary>
    /// <param name="isDirectXDrawResult">if set to  <c>true</c> the current rendering is performed using DirectX engine.</param>
    public void DrawCurrentRendererInfo(Boolean isDirectXDrawResult)
    {
      // Non-short-circuit OR; the label is only drawn for GDI frames while debug info is shown, so
      // the DirectX branch of rendererName never runs here.
      if (!IsRendererDebugInfoDisplayed | isDirectXDrawResult)
      {
        return;
      }
      using (Graphics g = _gridControl.CreateGraphics())
      {
        String rendererName = isDirectXDrawResult ? "DirectX" : "GDI";
        using (SolidBrush brush = new SolidBrush(Color.Red))
        {
          using (Font font = new Font(_gridControl.Font.SystemFontName, 15))
          {
            // Drawn 100 pixels in from the right edge and 10 from the top; a grid under 100 pixels
            // wide gives a negative x.
            g.DrawString(rendererName, font, brush, new PointF(_gridControl.Width - 100, 10));
          }
        }
      }
    }
  }
}
