/*
 * Paints split buttons as a toggle-button face with an arrow segment at the right edge. While
 * drawing the label, the painter first draws the arrow segment and stores its top-left corner in
 * the owner's ArrowPoint. It then places the label relative to that point, so the arrow must be
 * drawn before the text. Arrow colours follow the owner's ArrowState, not the button's state. The
 * gradient variant forwards both the main background and the arrow-segment background to a
 * supplied gradient painter.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
  /// <summary>
  /// Flat painter for <see cref="SplitButton">SplitButtons</see>
  /// </summary>
  internal class SplitButtonFlatPainter : ToggleButtonFlatPainter
  {
    /// <summary>
    /// Each painter is tied to one SplitButton, whose ArrowPoint and ArrowState it reads and writes
    /// while drawing.
    /// </summary>
    public SplitButtonFlatPainter(SplitButton owner)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(owner, "owner");
      _owner = owner;
    }

    /// <summary>
    /// The label argument is ignored: the size is measured for a fixed sample string, then widened
    /// by the arrow width plus two pixels, eight pixels in total.
    /// </summary>
    public override Size GetPrefferredSize(IRenderPropertiesProvider propertiesProvider, string label)
    {
      return base.GetPrefferredSize(propertiesProvider, "-88M") + new Size(ARROW_WIDTH + 2, 0);
    }

    /// <summary>
    /// DrawArrow runs before DrawString because it sets the owner's ArrowPoint, which the label
    /// position depends on. The label's right edge lands two pixels past ArrowPoint.X, and the
    /// label sits one pixel above vertical centre.
    /// </summary>
    protected override void DrawButtonLabel(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, string label)
    {
      FontDescription fontDescription = GetFont(propertiesProvider);
      _labelSize = fontDescription.MeasureString(label);
      layer.Font(fontDescription);
      layer.FontColor(PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonLabel));
      DrawArrow(this, layer, propertiesProvider, extents, elementState, label);
      layer.DrawString(label, _owner.ArrowPoint.X - (_labelSize.Width - 2), extents.Top + (extents.Height - _labelSize.Height) / 2 - 1);
    }

    protected virtual void DrawArrow(ToggleButtonFlatPainter backPainter, IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, string label)
    {
      QUAREVIAUtils.EnsureArgumentNotNull<ToggleButtonFlatPainter>(backPainter, "backPainter");

      // The arrow segment starts 14 pixels in from the right edge; with integer maths, Right 100,
      // Top 0 and Height 20 give the point (86, 7).
      double startX = extents.Right - ARROW_WIDTH - 4 - 4;
      double startY = extents.Top + (extents.Height - ARROW_HEIGHT) / 2 - 1;

      PointD arrowPoint = new PointD(startX, startY);

      _owner.ArrowPoint = arrowPoint;

      Color color1 = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonLabel);
      Color color2 = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.ButtonBackground);

      // Both colours follow the owner's ArrowState, so the arrow can react to hover or press
      // separately from the rest of the button.
      color1 = correctBrightness(color1);
      color2 = correctBrightness(color2);

      layer.LineColor(color1);
      // The divider runs at ArrowPoint.X in the label colour; the background colour at 70 percent
      // brightness is then used for the top and bottom lines and as the segment's face colour.
      layer.DrawVerticalLine(arrowPoint.X, extents.Y, extents.Bottom - 1 - 1);

      color2 = ControlColor.SetBrightness(color2, ControlColor.GetBrightness(color2) * 0.7f);
      layer.LineColor(color2);
      layer.DrawHorizontalLine(arrowPoint.X + 1, extents.Right - 4, extents.Y + 1);
      layer.DrawHorizontalLine(arrowPoint.X + 1, extents.Right - 4, extents.Bottom - BUTTON_BORDER_WIDTH - BUTTON_SHADOW_WIDTH - 1);

      // Selected is drawn as Normal so the arrow segment does not take on the selected look.
      ElementState overButtonState = elementState == ElementState.Selected ? ElementState.Normal : elementState;

      // The segment rectangle spans from ArrowPoint.X to the right edge, over the full button
      // height.
      Rectangle extentsCorrected = new Rectangle(Convert.ToInt32(arrowPoint.X), extents.Y, Convert.ToInt32(extents.Right - arrowPoint.X), extents.Height);
      backPainter.DrawButtonBackground(layer, propertiesProvider, extentsCorrected, overButtonState, color2, label);

      layer.LineColor(color1);

      // Draws rows 0 to 3, each one pixel shorter at both ends, forming a downward triangle: with
      // ArrowPoint.X 86, the rows span 89 to 95, 90 to 94, 91 to 93 and the single point 92.
      for (int i = 0; i <= ARROW_HEIGHT; i++)
      {
        double startLineX = arrowPoint.X + 3;
        layer.DrawHorizontalLine(startLineX + i, startLineX + ARROW_WIDTH - i, _owner.ArrowPoint.Y + i);
      }
    }

    /// <summary>
    /// Hover lightens by 0.15 unless brightness is already 0.85 or more; Down darkens by 0.15
    /// unless brightness is 0.15 or less; other states return the colour unchanged. Example: 0.5
    /// becomes 0.65 on hover and 0.35 when down.
    /// </summary>
    private Color correctBrightness(Color color)
    {
      float brightness = ControlColor.GetBrightness(color);
      switch (_owner.ArrowState)
      {
        case ElementState.HoverOn:
          if (brightness < HOVER_ARROW_BRIGHTNESS_THRESHOLD)
          {
            brightness += PRESS_ARROW_BRIGHTNESS_THRESHOLD;
          }
          color = ControlColor.SetBrightness(color, brightness);
          break;
        case ElementState.Down:
          if (brightness > PRESS_ARROW_BRIGHTNESS_THRESHOLD)
          {
            brightness -= PRESS_ARROW_BRIGHTNESS_THRESHOLD;
          }
          color = ControlColor.SetBrightness(color, brightness);
          break;
      }
      return color;
    }

    private const int ARROW_WIDTH = 6;
    private const int ARROW_HEIGHT = 3;
    private const float PRESS_ARROW_BRIGHTNESS_THRESHOLD = 0.15f;
    private const float HOVER_ARROW_BRIGHTNESS_THRESHOLD = 0.85f;

    /// <summary>
    /// Holds the label size measured in the latest DrawButtonLabel call.
    /// </summary>
    private SizeD _labelSize;
    private readonly SplitButton _owner;
  }

  /// <summary>
  /// Gradient painter for <see cref="SplitButton">SplitButtons</see>
  /// with gradient background
  /// </summary>
  internal class SplitButtonGradientPainter : SplitButtonFlatPainter
  {
    /// <summary>
    /// Both the owner and the gradient painter must be non-null.
    /// </summary>
    public SplitButtonGradientPainter(SplitButton owner, ToggleButtonGradientPainter painter)
      : base(owner)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(painter, "painter");
      _painter = painter;
    }

    public override void DrawButtonBackground(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, Color baseColor, string label)
    {
      _painter.DrawButtonBackground(layer, propertiesProvider, extents, elementState, baseColor, label);
    }

    /// <summary>
    /// Ignores the passed background painter and substitutes the gradient painter, so the arrow
    /// segment gets the same gradient style as the main face.
    /// </summary>
    protected override void DrawArrow(ToggleButtonFlatPainter backPainter, IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, string label)
    {
      base.DrawArrow(_painter, layer, propertiesProvider, extents, elementState, label);
    }

    private readonly ToggleButtonGradientPainter _painter;
  }
}
