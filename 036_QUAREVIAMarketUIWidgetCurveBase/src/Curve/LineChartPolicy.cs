/*
 * Draws a line chart of each curve's last values across the contract notches, with diamond markers
 * when the notches are far enough apart, and answers the hit tests and value formatting that the
 * chart type policy asks for. Drawing, hit testing and the value box all map x through
 * HorizontalNotchesService or HorizontalScaleTracker notches and y through
 * VerticalScale.ConvertBarrelsToPoints, using the same index for a value and its contract. Hit
 * testing comes in two forms: whole segments between consecutive valid values, and single points
 * within 1.6 units. GetValueBoxData feeds the rows that CurveValueBox displays.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Curve
{
   using System.Collections.Generic;
   using System.Drawing;
   using QUAREVIA.Framework.UI.Charting;
   using QUAREVIA.Framework.UI.Charting.Services;
   using QUAREVIA.Framework.UI.Charting.DataRepresentations;
   using QUAREVIA.Framework.UI.Rendering;
   using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
   using Color = QUAREVIA.Framework.UI.Rendering.Color;

   public class LineChartPolicy : ChartTypePolicy
   {
      /// <summary>
      /// Dash pattern for segments whose endpoints are both selected contracts.
      /// </summary>
      private static readonly float[] SELECTED_PATTERN = new[] {1f, 1f};

      public LineChartPolicy(ICustomServiceProvider serviceProvider) : base(serviceProvider)
      {
      }

      public override void Draw(ILayer layer, CurveData curve, int startIndex, int endIndex)
      {
         drawCurve(layer, curve, startIndex, endIndex);

         // Marker half-size grows with the square root of the line width; width 4 gives 3.2, so
         // markers appear only when notches are wider than 12.8.
         double scalar = 1.6*System.Math.Sqrt(curve.Width);
         if (HorizontalScaleTracker.ScaledNotchWidth > scalar*4)
         {
            var selectedColor = PropertiesUtils.GetProperty<Color>(DefaultRenderProperties, RenderProperty.ContractSelectedColor);
            int notchCount = HorizontalNotchesService.MajorNotches.Count;

            for (int i = startIndex; i < endIndex && i < notchCount; ++i)
            {
               if (curve.Values[i].IsValid)
               {
                  var notchData = curve.Colors[i];
                  // Marker color: the selected-contract color for selected contracts, otherwise
                  // the point color, then the segment color, then the curve color.
                  var color = DataManager.Contracts[i].Selected ? selectedColor : (notchData.Point ?? notchData.Segment ?? curve.Color);
                  layer.FillColor(color);
                  layer.LineColor(color);
                  var x = HorizontalNotchesService.GetMajorNotch(i);
                  var y = VerticalScale.ConvertBarrelsToPoints(curve.Values[i].Last);

                  // Diamond whose vertices lie scalar away from the value above, right, below and
                  // left of it.
                  var points = new[]
                  {
                     new PointD(x, y + scalar), new PointD(x + scalar, y), new PointD(x, y - scalar), new PointD(x - scalar, y)
                  };
                  layer.DrawPolygon(points, true, true);
               }
            }
         }
      }

      public override IEnumerable<int> HitTestContracts(Point point, CurveData curve)
      {
         var indexRange = HorizontalScaleTracker.VisibleIndexRange;
         // Widens the visible range by one index on the left and two on the right so segments
         // reaching into view are still tested, then clamps it to the contract list.
         int startIndex = System.Math.Max(0, indexRange.Left - 1);
         int endIndex = System.Math.Min(DataManager.Contracts.Count, indexRange.Right + 2);
         PointD inputPoint = new PointD(point.X, point.Y);
         double x = 0, y = 0;
         int? hit = null;
         double prevX = 0, prevY = 0;
         
         
         for (int i = startIndex; i < endIndex; i++)
         {
            var values = curve.Values;
            if (values[i].IsValid)
            {
               x = HorizontalNotchesService.GetMajorNotch(i);
               y = VerticalScale.ConvertBarrelsToPoints(values[i].Last);
               if (hit.HasValue)
               {
                  // Tolerance is twice the line width, for example 4 units for width 2.
                  double clickTolerance = 2 * curve.Width;
                  // Cheap x-range check on the segment from the previous point, padded by the
                  // tolerance, before the distance is computed.
                  if (((prevX - clickTolerance) < inputPoint.X) && ((x + clickTolerance) > inputPoint.X))
                  {
                     // Distance is to the infinite line through both points; together with the
                     // x-range check this approximates distance to the segment.
                     var distance = hitTestDistance(new PointD(prevX, prevY), new PointD(x, y), inputPoint);
                     if (distance < clickTolerance)
                     {
                        // Both endpoint indices are yielded; a point near two adjoining segments
                        // yields the shared index twice.
                        yield return hit.Value;
                        yield return i;
                     }
                  }
               }
               prevX = x;
               prevY = y;
               hit = i;
            }
            else
            {
               // An invalid value breaks the chain, so no segment spans the gap.
               hit = null;
            }
         }

      }

      public override bool HitTest(Point location, CurveData curve, out int index)
      {
         index = HorizontalScaleTracker.ToIndex(location.X);
         // The click must fall within 1.6 units of the notch x and, below, of the value's y.
         if (index >= 0 && index < HorizontalScaleTracker.TotalNotchCount && System.Math.Abs(HorizontalScaleTracker.GetMajorNotch(index) - location.X) < 1.6)
         {
            var values = curve.Values[index];
            if (values.IsValid && System.Math.Abs(VerticalScale.ConvertBarrelsToPoints(values.Last) - location.Y) < 1.6)
            {
               return true;
            }
         }

         return false;
      }

      public override string FormatValues(int contractId, OHLL values)
      {
         if (!values.IsValid)
         {
            return string.Empty;
         }

         // Uses the scale descriptor for this contract, while GetValueBoxData uses the curve
         // type's general descriptor.
         var scaleDescriptor = CurveType.GetScaleDescriptor(contractId);
         return scaleDescriptor.Format(values.Last);
      }

      public override IEnumerable<ValueBoxLine> GetValueBoxData(int contractIndex)
      {
         // With no curve type there are no rows, so the value box shows only the contract name.
         if (CurveType == null)
         {
            yield break;
         }

         var formatter = CurveType.GetScaleDescriptor();
         foreach (var curve in CurveData.SortCurves(DataManager.Curves))
         {
            if (curve.IsLabelVisible)
            {
               var values = curve.Values[contractIndex];
               // Invalid values still produce a row, with an empty value, so each label-visible
               // curve keeps its place in the box.
               var value = values.IsValid ? formatter.Format(values.Last) : string.Empty;
               yield return new ValueBoxLine(curve.Label, value, curve.Color);
            }
         }
      }

      private static double hitTestDistance(PointD a, PointD b, PointD p)
      {
         // Perpendicular distance from p to the line through a and b. When a and b coincide the
         // denominator is zero, the result is NaN or infinity, and the distance test fails.
         double numerator = (a.Y - b.Y) * p.X + (b.X - a.X) * p.Y + (a.X * b.Y - a.Y * b.X);
         double denominator = (System.Math.Sqrt(System.Math.Pow(b.X - a.X, 2) + System.Math.Pow(b.Y - a.Y, 2)));
         return System.Math.Abs(numerator/denominator);
      }
      private void drawCurve(ILayer layer, CurveData curveData, int startIndex, int endIndex)
      {
         var notches = HorizontalNotchesService.MajorNotches;
         int notchCount = notches.Count;
         if (notchCount == 0)
         {
            return;
         }

         Color color = curveData.Color;
         int width = curveData.Width;
         int? prevType = null;
         Color? prevColor = null;
         double prevX = 0, prevY = 0;

         layer.SetAntiAlias(true);
         layer.LineWidth(width);
         layer.LineColor(color);

         var values = curveData.Values;
         var colors = curveData.Colors;
         for (int i = startIndex; i < endIndex && i < notchCount; ++i)
         {
            var pointLineColor = colors[i].Segment;

            if (values[i].IsValid)
            {
               double x = HorizontalNotchesService.GetMajorNotch(i);
               double y = VerticalScale.ConvertBarrelsToPoints(values[i].Last);

               // Segments are drawn back to the previous valid point only; an invalid value resets
               // prevType, so gaps stay open.
               if (prevType.HasValue)
               {
                  bool colorsChanged = prevColor.HasValue && prevColor == pointLineColor;
                  
                  // Dashed only when the contracts at both ends of the segment are selected.
                  bool isPatternNeeded = DataManager.Contracts[prevType.Value].Selected && DataManager.Contracts[i].Selected;

                  var drawingColor = colorsChanged ? pointLineColor.Value : color;
                  var pattern = isPatternNeeded ? SELECTED_PATTERN : null;
                  
                  if (colorsChanged)
                  {
                     layer.LineColor(drawingColor);
                  }
                  if (isPatternNeeded)
                  {
                     layer.LinePattern(pattern);
                  }
                  layer.DrawLine(x, y, prevX, prevY);
                  
                  // Color and pattern go back to the curve defaults after each segment so they do
                  // not carry over to the next one.
                  if (colorsChanged)
                  {
                     layer.LineColor(color);
                  }

                  if (isPatternNeeded)
                  {
                     layer.LinePattern(null);
                  }
                  
               }

               prevX = x;
               prevY = y;
               prevType = i;
            }
            else
            {
               prevType = null;
            }

            // prevColor is updated for invalid values too, so it always holds the segment color at
            // the index just before.
            prevColor = pointLineColor;
         }
         // Anti-aliasing is turned off again after the curve so later drawing on the layer is
         // unaffected.
         layer.SetAntiAlias(false);
      }
   }
}
