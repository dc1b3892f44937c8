/*
 * Paints a chart toggle button and hosts it as a clickable chart element. ToggleButton keeps a
 * label and an appearance style and picks a painter from that style. When its layer is empty and
 * it is visible, it asks the painter to draw the background, bevelled border, shadow and centred
 * label, in that order. The flat painter works out face colours from render properties and the
 * element state. The double-gradient painter replaces only the background, with two stacked
 * gradient bands whose order flips when the button is down or selected. Changing the label or
 * appearance triggers a redraw, and a click only notifies the host UI service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using Color = QUAREVIA.Framework.UI.Rendering.Color;
using AppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
  /// <summary>
  /// Flat painter for ToggleButton
  /// </summary>
  internal class ToggleButtonFlatPainter
  {
    /// <summary>
    /// Builds the font from the FontName, FontSize and FontStyle render properties; sizing and
    /// label drawing both go through it, so measurement and painting use the same font.
    /// </summary>
    public static FontDescription GetFont(IRenderPropertiesProvider propertiesProvider)
    {
      string fontName = PropertiesUtils.GetProperty<String>(propertiesProvider, RenderProperty.FontName);
      float fontSize = PropertiesUtils.GetProperty<float>(propertiesProvider, RenderProperty.FontSize);
      FontDescription.FontStyle fontStyle = PropertiesUtils.GetProperty<FontDescription.FontStyle>(propertiesProvider, RenderProperty.FontStyle);
      return new FontDescription(fontName, fontSize, fontStyle);
    }

    /// <summary>
    /// Width adds the measured text width to padding, both borders and the shadow; height uses the
    /// font size rather than the measured text height. A null label is measured as SUBST_LABEL so
    /// an unlabelled button still gets a usable size. Example: text width 20.3 and font size 10
    /// give width ceil(20.3+4+2+1)=28 and height ceil(10+4+2+1)=17.
    /// </summary>
    public virtual Size GetPrefferredSize(IRenderPropertiesProvider propertiesProvider, string label)
    {
      FontDescription fontDescription = GetFont(propertiesProvider);
      SizeD textSize = fontDescription.MeasureString(label ?? SUBST_LABEL);
      return new Size(
        (int)Math.Ceiling(textSize.Width + BUTTON_HORIZONTAL_PADDING + 2 * BUTTON_BORDER_WIDTH + BUTTON_SHADOW_WIDTH),
        (int)Math.Ceiling(fontDescription.Size + BUTTON_HORIZONTAL_PADDING + 2 * BUTTON_BORDER_WIDTH + BUTTON_SHADOW_WIDTH));
    }

    public const int BUTTON_HORIZONTAL_PADDING = 4;
    public const int BUTTON_VERTICAL_PADDING = 2;
    public const int BUTTON_BORDER_WIDTH = 1;
    public const int BUTTON_SHADOW_WIDTH = 1;
    public const string SUBST_LABEL = "-99M";
    /// <summary>
    /// The shadow colour is the widget background at this fraction of its brightness.
    /// </summary>
    private const float SHADOW_BRIGHTNESS = 0.8f;
    /// <summary>
    /// Above or below these brightness levels, GetBaseColor moves the hover and down colours toward
    /// the middle range, so they stay distinguishable from the normal face.
    /// </summary>
    private const float HIGH_BRIGHTNESS_TRESHOLD = 0.9f;
    private const float LOW_BRIGHTNESS_TRESHOLD = 0.1f;
    private const float HOVER_BRIGHTNESS_CHANGE = 0.1f;
    private const float DOWN_BRIGHTNESS_CHANGE = 0.2f;

    /// <summary>
    /// Order matters: the background is filled first, the border and shadow are drawn over its
    /// edges, and the label goes last so nothing covers it. DrawButtonBorder recomputes the same
    /// base colour from the same state.
    /// </summary>
    public void DrawButton(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, string label, bool border, bool shadow)
    {
      DrawButtonBackground(layer, propertiesProvider, extents, elementState, GetBaseColor(propertiesProvider, elementState), label);
      DrawButtonBorder(layer, propertiesProvider, extents, elementState, border);
      if (shadow)
      {
        DrawButtonShadow(layer, propertiesProvider, extents);
      }
      DrawButtonLabel(layer, propertiesProvider, extents, elementState, label);
    }
    /// <summary>
    /// The eight points trace the face with its corners cut by two to four pixels, giving it a
    /// rounded look; the fill colour is set before the polygon is drawn.
    /// </summary>
    public virtual void DrawButtonBackground(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, Color faceColor, string label)
    {
      List<PointD> points = new List<PointD>();
      points.Add(new PointD(extents.Left + 2, extents.Top));//2
      points.Add(new PointD(extents.Right - 3, extents.Top));//3
      points.Add(new PointD(extents.Right - 1, extents.Top + 2));//4
      points.Add(new PointD(extents.Right - 1, extents.Bottom - 4));//5
      points.Add(new PointD(extents.Right - 4, extents.Bottom - 1));//6
      points.Add(new PointD(extents.Left + 3, extents.Bottom - 1));//7
      points.Add(new PointD(extents.Left, extents.Bottom - 4));//8
      points.Add(new PointD(extents.Left, extents.Top + 2));//1
      layer.FillColor(faceColor);
      layer.DrawPolygon(points, false, true);
    }
    /// <summary>
    /// Draws open segments between consecutive points; the last point is not joined back to the
    /// first, and fewer than two points draw nothing.
    /// </summary>
    private static void drawPolyline(IRender layer, IList<PointD> points)
    {
      for (int i = 1; i < points.Count; i++)
      {
        layer.DrawLine(points[i - 1], points[i]);
      }
    }
    /// <summary>
    /// Draws only the right and bottom runs, one pixel inside the extents, in the widget background
    /// colour at 80 percent brightness; a background brightness of 0.5 gives 0.4.
    /// </summary>
    protected virtual void DrawButtonShadow(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents)
    {
      List<PointD> points = new List<PointD>();
      points.Add(new PointD(extents.Right - BUTTON_SHADOW_WIDTH, extents.Top + 3));//4
      points.Add(new PointD(extents.Right - BUTTON_SHADOW_WIDTH, extents.Bottom - 4));//5
      points.Add(new PointD(extents.Right - 4, extents.Bottom - BUTTON_SHADOW_WIDTH));//6
      points.Add(new PointD(extents.Left + 3, extents.Bottom - BUTTON_SHADOW_WIDTH));//7

      Color color = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.WidgetBackground);
      layer.LineColor(ControlColor.SetBrightness(color, ControlColor.GetBrightness(color) * SHADOW_BRIGHTNESS));
      drawPolyline(layer, points);
    }

    protected virtual void DrawButtonBorder(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, bool border)
    {
      Color borderColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonBorder);
      Color baseColor = this.GetBaseColor(propertiesProvider, elementState);
      Color highColor = ControlColor.SetBrightness(baseColor, 1, 0);
      Color lowColor = ControlColor.SetBrightness(baseColor, 0.6f);
      Color color1;
      Color color2;

      // Down and Selected swap the light and dark edges so the face looks pressed in.
      if ((elementState == ElementState.Down) || (elementState == ElementState.Selected))
      {
        color1 = lowColor;
        color2 = highColor;
      }
      else
      {
        color1 = highColor;
        color2 = lowColor;
      }
      List<PointD> points = new List<PointD>();
      //top right
      points.Add(new PointD(extents.Right - 4, extents.Top));//3
      points.Add(new PointD(extents.Right - 2, extents.Top + 2));//4
      points.Add(new PointD(extents.Right - 2, extents.Bottom - 4));//5
      points.Add(new PointD(extents.Right - 4, extents.Bottom - 2));//6
      //bottom left
      points.Add(new PointD(extents.Left + 2, extents.Bottom - 2));//7
      points.Add(new PointD(extents.Left, extents.Bottom - 4));//8
      // Without a border, the right and bottom run uses color1 and the left and top run uses
      // color2; with a border, both runs use the border colour and the bevel is drawn one pixel
      // further in below.
      layer.LineColor(border ? borderColor : color1);
      drawPolyline(layer, points);

      points.Clear();
      //bottom left
      points.Add(new PointD(extents.Left, extents.Bottom - 4));//8
      points.Add(new PointD(extents.Left, extents.Top + 2));//1
      points.Add(new PointD(extents.Left + 2, extents.Top));//2
      points.Add(new PointD(extents.Right - 4, extents.Top));//3
      layer.LineColor(border ? borderColor : color2);
      drawPolyline(layer, points);


      // The inset bevel puts color1 on the top and left edges and color2 on the bottom and right
      // edges.
      if (border)
      {
        layer.LineColor(color1);
        layer.DrawHorizontalLine(extents.Left + 2, extents.Right - 4, extents.Top + 1);
        layer.DrawVerticalLine(extents.Left + 1, extents.Top + 2, extents.Bottom - 4);

        layer.LineColor(color2);
        layer.DrawHorizontalLine(extents.Left + 2, extents.Right - 4, extents.Bottom - 3);
        layer.DrawVerticalLine(extents.Right - 3, extents.Top + 2, extents.Bottom - 4);
      }
    }

    /// <summary>
    /// Horizontally the label is centred with an extra half of the horizontal padding to the right;
    /// vertically it is centred on the measured height. Example: Left 0, Width 40 and text width 20
    /// give x = (4+40-20)/2 = 12. A null label is drawn as an empty string.
    /// </summary>
    protected virtual void DrawButtonLabel(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, string label)
    {
      RenderProperty labelColor = RenderProperty.ButtonLabel;
      FontDescription fontDescription = GetFont(propertiesProvider);
      SizeD fontSize = fontDescription.MeasureString(label ?? string.Empty);
      layer.Font(fontDescription);
      layer.FontColor(PropertiesUtils.GetProperty<Color>(propertiesProvider, labelColor));
      layer.DrawString(label ?? string.Empty, extents.Left + (BUTTON_HORIZONTAL_PADDING + extents.Width - fontSize.Width) / 2, extents.Top + (extents.Height - fontSize.Height) / 2);
    }

    /// <summary>
    /// Selected uses its own background property unchanged and Normal uses the plain button
    /// background; every other state shifts the button background's brightness.
    /// </summary>
    protected virtual Color GetBaseColor(IRenderPropertiesProvider propertiesProvider, ElementState elementState)
    {
      if (elementState == ElementState.Selected)
      {
        return PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonSelectedBackground);
      }

      Color baseColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonBackground);
      if (elementState == ElementState.Normal)
      {
        return baseColor;
      }

      float brightness = ControlColor.GetBrightness(baseColor);
      // Near white, both states darken and near black, both lighten; hover moves by 0.1 and other
      // states by 0.2. Example: brightness 0.95 in Down becomes 0.75.
      if (brightness > HIGH_BRIGHTNESS_TRESHOLD)
      {
        baseColor = ControlColor.SetBrightness(baseColor, brightness - ((elementState == ElementState.HoverOn) ? HOVER_BRIGHTNESS_CHANGE : DOWN_BRIGHTNESS_CHANGE));
      }
      else if (brightness < LOW_BRIGHTNESS_TRESHOLD)
      {
        baseColor = ControlColor.SetBrightness(baseColor, brightness + ((elementState == ElementState.HoverOn) ? HOVER_BRIGHTNESS_CHANGE : DOWN_BRIGHTNESS_CHANGE));
      }
      else
      {
        // In the middle range, hover lightens by 0.1 and any other state darkens by 0.1, so 0.5
        // becomes 0.6 on hover and 0.4 when down.
        baseColor = ControlColor.SetBrightness(baseColor, brightness + ((elementState == ElementState.HoverOn) ? HOVER_BRIGHTNESS_CHANGE : -HOVER_BRIGHTNESS_CHANGE));
      }
      return baseColor;
    }
  }

  /// <summary>
  /// Double gradient painter for ToggleButton
  /// </summary>
  internal class ToggleButtonDoubleGradientPainter : ToggleButtonGradientPainter
  {
    /// <summary>
    /// Chooses four brightness stops from the base colour's band, then paints them as two stacked
    /// gradients. In the middle band, brightness 0.5 gives a top band from 0.65 to 0.55 and a
    /// bottom band from 0.45 to 0.35.
    /// </summary>
    public override void DrawButtonBackground(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, Color baseColor, string label)
    {
      Color firstStartColor;
      Color firstEndColor;
      Color secondStartColor;
      Color secondEndColor;

      float brightness = ControlColor.GetBrightness(baseColor);
      // Bright and dark bases get fixed offsets that only darken or only lighten, keeping the
      // stops inside the usable range.
      if (brightness > HIGH_BRIGHTNESS_THRESHOLD)
      {
        firstStartColor = ControlColor.SetBrightness(baseColor, brightness + HIGH_FIRST_START_BRIGHTNESS_CHANGE);
        firstEndColor = ControlColor.SetBrightness(baseColor, brightness + HIGH_FIRST_END_BRIGHTNESS_CHANGE);
        secondStartColor = ControlColor.SetBrightness(baseColor, brightness + HIGH_SECOND_START_BRIGHTNESS_CHANGE);
        secondEndColor = ControlColor.SetBrightness(baseColor, brightness + HIGH_SECOND_END_BRIGHTNESS_CHANGE);
      }
      else if (brightness < LOW_BRIGHTNESS_THRESHOLD)
      {
        firstStartColor = ControlColor.SetBrightness(baseColor, brightness + LOW_FIRST_START_BRIGHTNESS_CHANGE);
        firstEndColor = ControlColor.SetBrightness(baseColor, brightness + LOW_FIRST_END_BRIGHTNESS_CHANGE);
        secondStartColor = ControlColor.SetBrightness(baseColor, brightness + LOW_SECOND_START_BRIGHTNESS_CHANGE);
        secondEndColor = ControlColor.SetBrightness(baseColor, brightness + LOW_SECOND_END_BRIGHTNESS_CHANGE);
      }
      else
      {
        firstStartColor = ControlColor.SetBrightness(baseColor, brightness + START_BRIGHTNESS_CHANGE);
        firstEndColor = ControlColor.SetBrightness(baseColor, brightness + END_BRIGHTNESS_CHANGE);
        secondStartColor = ControlColor.SetBrightness(baseColor, brightness - END_BRIGHTNESS_CHANGE);
        secondEndColor = ControlColor.SetBrightness(baseColor, brightness - START_BRIGHTNESS_CHANGE);
      }
      if (elementState != ElementState.Down && elementState != ElementState.Selected)
      {
        DrawDoubleGradient(layer, extents, firstStartColor, firstEndColor, secondStartColor, secondEndColor);
      }
      else
      {
        // Down and selected states pass the four stops in reverse, mirroring the whole ramp
        // vertically: with 0.5, the top band runs from 0.35 to 0.45 and the bottom band from 0.55
        // to 0.65.
        DrawDoubleGradient(layer, extents, secondEndColor, secondStartColor, firstEndColor, firstStartColor);
      }
    }

    protected static void DrawDoubleGradient(
      IRender layer,
      Rectangle extents,
      Color firstStartColor,
      Color firstEndColor,
      Color secondStartColor,
      Color secondEndColor)
    {
      // Paints inside the border and shadow and splits the remaining height in two with integer
      // division. Example: Top 0 and Bottom 20 give top 1, bottom 18 and halfHeight 9, so the
      // bands cover rows 1 to 10 and 10 to 18 and share row 10.
      int top = extents.Top + BUTTON_BORDER_WIDTH;
      int bottom = extents.Bottom - BUTTON_BORDER_WIDTH - BUTTON_SHADOW_WIDTH;
      int halfHeight = (bottom - top + 1) / 2;
      int left = extents.Left + BUTTON_BORDER_WIDTH;
      // The right side is inset by two border widths plus the shadow, one border width more than
      // the bottom.
      int right = extents.Right - BUTTON_BORDER_WIDTH - BUTTON_SHADOW_WIDTH - BUTTON_BORDER_WIDTH;
      DrawGradient(layer, left, top, right, top + halfHeight, firstStartColor, firstEndColor);
      DrawGradient(layer, left, top + halfHeight, right, bottom, secondStartColor, secondEndColor);
    }

    private const float HIGH_BRIGHTNESS_THRESHOLD = 0.85f;
    private const float LOW_BRIGHTNESS_THRESHOLD = 0.15f;
    private const float HIGH_FIRST_START_BRIGHTNESS_CHANGE = 0;
    private const float HIGH_FIRST_END_BRIGHTNESS_CHANGE = -0.1f;
    private const float HIGH_SECOND_START_BRIGHTNESS_CHANGE = -0.2f;
    private const float HIGH_SECOND_END_BRIGHTNESS_CHANGE = -0.3f;
    private const float LOW_FIRST_START_BRIGHTNESS_CHANGE = 0.3f;
    private const float LOW_FIRST_END_BRIGHTNESS_CHANGE = 0.2f;
    private const float LOW_SECOND_START_BRIGHTNESS_CHANGE = 0.1f;
    private const float LOW_SECOND_END_BRIGHTNESS_CHANGE = 0;
    private const float START_BRIGHTNESS_CHANGE = 0.15f;
    private const float END_BRIGHTNESS_CHANGE = 0.05f;
  }

  /// <summary>
  /// A chart element that implements a simple ON/OFF button
  /// </summary>
  public class ToggleButton : ClickableChartElement
  {
    /// <summary>
    /// Because the default style is FlatGradient, a new button gets the single-gradient painter.
    /// </summary>
    internal const AppearanceStyle DEFAULT_APPEARANCE = AppearanceStyle.FlatGradient;

    /// <summary>
    /// Registers at the Controls z-order level; the label starts as null, which the Label getter
    /// reports as an empty string.
    /// </summary>
    public ToggleButton()
      : base(ZOrderLevel.Controls, true)
    {
      this._label = null;
      this._color = Color.White;
    }

    /// <summary>
    /// Gets painter class for different apearance style
    /// </summary>
    internal ToggleButtonFlatPainter Painter
    {
      [DebuggerStepThrough]
      get
      {
        // The painter is created on first use from the current appearance; Appearance replaces it
        // when the style changes.
        if (_painter == null)
        {
          _painter = GetPainter(_appearance);
        }
        return _painter;
      }
    }

    /// <summary>
    /// Gets or Sets the label of the button
    /// </summary>
    public virtual string Label
    {
      [DebuggerStepThrough]
      get { return _label ?? string.Empty; }
      set
      {
        // The comparison uses the stored value, so assigning an empty string over a null label
        // counts as a change and raises LabelChanged, even though the getter returns the same
        // text.
        if (_label != value)
        {
          _label = value;
          OnLabelChanged();
        }
      }
    }

    /// <summary>
    /// Gets a color to be used to paint this button
    /// </summary>
    internal Color Color
    {
      [DebuggerStepThrough]
      get { return _color; }
    }

    public AppearanceStyle Appearance
    {
      get { return _appearance; }
      set
      {
        // Setting the same style does nothing; a new style gets a new painter and a full redraw.
        if (_appearance != value)
        {
          _appearance = value;
          _painter = GetPainter(_appearance);
          RedrawAll();
        }
      }
    }

    /// <summary>
    /// Gets the painter to paint the button for appearance style
    /// </summary>
    /// <param name="appearance"></param>
    /// <returns></returns>
    internal virtual ToggleButtonFlatPainter GetPainter(AppearanceStyle appearance)
    {
      ToggleButtonFlatPainter painter;
      // FlatGradient maps to the gradient painter, DoubleGradient to the double-gradient painter,
      // and any other style to the flat painter.
      switch (appearance)
      {
        case AppearanceStyle.FlatGradient:
          painter = new ToggleButtonGradientPainter();
          break;
        case AppearanceStyle.DoubleGradient:
          painter = new ToggleButtonDoubleGradientPainter();
          break;
        default:
          painter = new ToggleButtonFlatPainter();
          break;
      }
      return painter;
    }

    /// <summary>
    /// Gets raised when <see cref="P:QUAREVIA.Market.UI.Widget.CurveBase.Buttons.ToggleButton.Label">Label</see> has been changed
    /// </summary>
    public event EventHandler LabelChanged;

    /// <summary>
    /// The redraw is requested before LabelChanged handlers run.
    /// </summary>
    protected virtual void OnLabelChanged()
    {
      RedrawAll();
      if (LabelChanged != null)
      {
        LabelChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Ignores the proposed size; the result depends only on the painter, the render properties and
    /// the label.
    /// </summary>
    public override Size GetPrefferedSize(Size proposedSize)
    {
      return Painter.GetPrefferredSize(DefaultRenderProperties, Label);
    }

    // Constants
    private const string BUTTON = "ToggleButton";

    /// <summary>
    /// The layer is looked up by element ID and a fixed name, and is painted only while it is empty
    /// and the element is visible; the return value reports whether anything was drawn. Border and
    /// shadow are always on for this button.
    /// </summary>
    protected override bool UpdateLayers()
    {
      bool result = false;
      ILayer layer = DefaultCanvas.GetOrCreateLayer(ID, BUTTON, ZOrderLevel.Controls);
      if (layer.IsEmpty && Visible)
      {
        Painter.DrawButton(layer, DefaultRenderProperties, Extents, ElementState, Label, true, true);
        result = true;
      }
      return result;
    }

    #region Properties
    private AppearanceStyle _appearance = DEFAULT_APPEARANCE;
    private ToggleButtonFlatPainter _painter;
    private string _label;
    private Color _color;
    #endregion

    /// <summary>
    /// A click only tells the host UI service, when one is available, that the button state
    /// changed; this method changes no state of its own.
    /// </summary>
    public override void OnClick()
    {
      IHostUIServices hostUISrv = GetService<IHostUIServices>();

      if (null != hostUISrv)
      {
        hostUISrv.ButtonStateChanged();
      }
    }
  }
}
