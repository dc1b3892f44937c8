/*
 * Arranges the curve widget's chart elements inside the chart container's extents. DoLayout
 * measures the vertical scale, horizontal scale, slider and buttons panel through their preferred
 * sizes. It then splits the area into a plot region on the left, a right column for the vertical
 * scale and buttons, and strips below the plot for the horizontal scale and slider. Curves, value
 * box, tooltip and cursor overlays reuse those rectangles. Layout also reruns when the horizontal
 * scale reports a change that alters its preferred size, which is why the HorizontalScale setter
 * wires that event.
 */
using System.Drawing;
using System.Linq;

using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Market.UI.Widget.CurveBase.Curve;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Layout
{
  /// <summary>
  /// Holds a reference to each element it positions. Callers assign them through the properties,
  /// and until the checked ones are all set, layout only raises completion.
  /// </summary>
  internal class CurveLayout : LayoutEngine
  {
    #region Private Properties

    /// <summary>
    /// Last preferred size seen by handleHorizontalScaleChange. It is null until the first scale
    /// change, so that first change always triggers a layout.
    /// </summary>
    private Size? _horzScalePreferredSize = null;
    private ChartAreaContainer _chart;
    private BackgroundGridChartElement _background;
    private VerticalScaleCurveChartElement _verticalScale;
    private HorizontalScaleContractChartElement _horizontalScale;
    private Slider.SliderContainer _slider;
    private Buttons.ToggleButtonsContainerChartElement _buttonsPanel;
    private Curve.CurveChartElement _curves;
    private Cursor.HorizontalCursorChartElement _horizontalCursors;
    private Cursor.VerticalCursorChartElement _verticalCurors;
    private Annotations.ToolTipChartElement _toolTip;
    private CurveValueBox _valueBox;

    #endregion

    #region Public Properties

    /// <summary>
    /// Required. Element of chart potentially containig other elements.
    /// </summary>
    public ChartAreaContainer Chart
    {
      get
      {
        return _chart;
      }
      set
      {
        _chart = value;
      }
    }

    public Curve.CurveChartElement Curves
    {
      get
      {
        return _curves;
      }
      set
      {
        _curves = value;
      }
    }

    public BackgroundGridChartElement Background
    {
      get
      {
        return _background;
      }
      set
      {
        _background = value;
      }
    }

    /// <summary>
    /// Required.
    /// </summary>
    public VerticalScaleCurveChartElement VerticalScale
    {
      get
      {
        return _verticalScale;
      }
      set
      {
        _verticalScale = value;
      }
    }

    /// <summary>
    /// Required.
    /// </summary>
    public HorizontalScaleContractChartElement HorizontalScale
    {
      get
      {
        return _horizontalScale;
      }
      set
      {
        // Moves the ScaleChanged subscription from the old scale to the new one, so a replaced
        // element no longer drives layout and the handler is not attached twice.
        if (null != _horizontalScale)
        {
          _horizontalScale.Scale.ScaleChanged -= this.handleHorizontalScaleChange;
        }
        if (null!=value)
        {
          value.Scale.ScaleChanged += this.handleHorizontalScaleChange;
        }
        _horizontalScale = value;
      }
    }

    public Slider.SliderContainer Slider
    {
      get
      {
        return _slider;
      }
      set
      {
        _slider = value;
      }
    }

    public Buttons.ToggleButtonsContainerChartElement ButtonsPanel
    {
      get
      {
        return _buttonsPanel;
      }
      set
      {
        _buttonsPanel = value;
      }
    }

    public Cursor.HorizontalCursorChartElement HorizontalCursors
    {
      get
      {
        return _horizontalCursors;
      }
      set
      {
        _horizontalCursors = value;
      }
    }

    public Cursor.VerticalCursorChartElement VerticalCursors
    {
      get
      {
        return _verticalCurors;
      }
      set
      {
        _verticalCurors = value;
      }
    }

    public Annotations.ToolTipChartElement ToolTip
    {
      get
      {
        return _toolTip;
      }
      set
      {
        _toolTip = value;
      }
    }

    public CurveValueBox ValueBox
    {
      get
      {
        return _valueBox;
      }
      set
      {
        _valueBox = value;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets extends for all elements and occurs when extends of Chart element changes.
    /// </summary>
    private bool _isDoingLayout = false;
    public override void DoLayout()
    {
      // Setting extents can raise events such as ScaleChanged that call back into DoLayout. Nested
      // calls return at once and the outer pass finishes the work.
      if (_isDoingLayout)
      {
        return;
      }
      try
      {
        _isDoingLayout = true;
        // When any checked element is missing, the extents stay as they were, but OnLayoutComplete
        // still runs.
        if (Chart != null && Background != null && VerticalScale != null && HorizontalScale != null &&
            Slider != null && ButtonsPanel != null && Curves != null && 
            _horizontalCursors != null && _verticalCurors != null && _toolTip != null)
        {
          Rectangle chartExtents = Chart.Extents;
          if (null != ButtonsPanel.SplitButton)
          {
            // The split button shows only while the slider's action is Remove.
            ButtonsPanel.SplitButton.Visible = (DisclosureAction.Remove == Slider.Action);
          }
          Size vertScalePrefSize = VerticalScale.GetPrefferedSize(chartExtents.Size);
          // Each preferred size is measured against the space left by the previous one. The
          // horizontal scale gets the width minus the vertical scale. The buttons panel is offered
          // the vertical scale width and the height of the horizontal scale plus the slider.
          Size horzScalePrefSize = 
            HorizontalScale.GetPrefferedSize(new Size(chartExtents.Width - vertScalePrefSize.Width, chartExtents.Height));
          Size slidePrefSize = Slider.GetPrefferedSize(horzScalePrefSize);
          Size buttonsPanelSize = ButtonsPanel.GetPrefferedSize(new Size(vertScalePrefSize.Width, horzScalePrefSize.Height + slidePrefSize.Height));
          // The right column fits the wider of the vertical scale and the buttons panel plus one
          // pixel. For example, a scale 60 wide and buttons 50 wide give max(60, 51) = 60.
          int rightColWidth = System.Math.Max(vertScalePrefSize.Width, buttonsPanelSize.Width + 1);
          // The plot area loses the right column and the buttons panel height plus a 10-pixel gap.
          // With an 800x600 chart at the origin, a 60-pixel column and a 40-pixel-high buttons
          // panel, it is 740x550.
          Background.Extents = new Rectangle( chartExtents.X, chartExtents.Y,
                                              chartExtents.Width - rightColWidth,
                                        chartExtents.Height - buttonsPanelSize.Height - 10);
          Curves.Extents = Background.Extents;
          
          Rectangle backgroundExtents = Background.Extents;
          ValueBox.Extents = backgroundExtents;

          // backgroundExtents is a copy, so growing it by 10 moves only the local Bottom. In the
          // example, the horizontal scale then starts at y 560, ten pixels under the plot, and the
          // slider sits right below it.
          backgroundExtents.Height += 10;
          // Slider must extents under background area for horz scale width.
          Slider.Extents = new Rectangle(chartExtents.X, 
                                         backgroundExtents.Bottom + horzScalePrefSize.Height,
                                         chartExtents.Width - rightColWidth,
                                         slidePrefSize.Height);
          // The vertical scale starts one pixel right of the plot and spans the plot's own height,
          // because Height - 10 undoes the gap added above.
          VerticalScale.Extents = new Rectangle(backgroundExtents.Right + 1,
                                                chartExtents.Y,
                                                rightColWidth, backgroundExtents.Height-10);
          HorizontalScale.Extents = new Rectangle(backgroundExtents.Left,
                                                  backgroundExtents.Bottom,
                                                  chartExtents.Width - rightColWidth, horzScalePrefSize.Height);
          // Buttons sit 10 pixels under the vertical scale and are one pixel narrower than the
          // column.
          ButtonsPanel.Extents = new Rectangle(VerticalScale.Extents.Left,
                                               VerticalScale.Extents.Bottom + 10,
                                               rightColWidth - 1, buttonsPanelSize.Height);
          ToolTip.Extents = chartExtents;
          // Horizontal cursors overlay the vertical scale. Vertical cursors overlay the horizontal
          // scale, stretched 10 pixels upward to cover the gap above it.
          _horizontalCursors.Extents = VerticalScale.Extents;
          _verticalCurors.Extents = new Rectangle(HorizontalScale.Extents.Left,
                                                  HorizontalScale.Extents.Top - 10,
                                                  HorizontalScale.Extents.Width,
                                                  HorizontalScale.Extents.Height+10);
        }
        OnLayoutComplete();
      }
      finally
      {
        // Cleared in finally so that an exception during layout does not leave every later call
        // returning early.
        _isDoingLayout = false;
      }
    }

    /// <summary>
    /// Measures the scale's preferred size against its current extents and relayouts only when that
    /// differs from the cached size, so changes that keep the same size cost nothing.
    /// </summary>
    protected void handleHorizontalScaleChange(object sender, System.EventArgs e)
    {
      if (null != HorizontalScale)
      {
        var prefSize = HorizontalScale.GetPrefferedSize(HorizontalScale.Extents.Size);
        if (_horzScalePreferredSize != prefSize)
        {
          _horzScalePreferredSize = prefSize;
          DoLayout();
        }
      }
    }

    #endregion

  }

  /// <summary>
  /// Adds nothing to CurveLayout.
  /// </summary>
  internal sealed class DefaultCurveLayout : CurveLayout
  {
    #region Private Properties

    #endregion

    #region Methods

    #endregion
  }
}
