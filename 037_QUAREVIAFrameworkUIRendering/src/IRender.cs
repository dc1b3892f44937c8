/*
 * Drawing interface shared by renderers and layers. It has setters for font, colors, line style,
 * antialiasing, alignment and tab stops, plus clipping and transform calls. It also has drawing
 * calls for lines, rectangles, polygons, circles and text, most of them in both a coordinate form
 * and a point or rectangle form.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering
{
    /// <summary>
    /// You can use this interface to render any additional graphics. 
    /// You can dispose of these additional graphics (for example, to force them to disappear) by using Reset method of IBatchGraphics.
    /// </summary>
    public interface IRender
	{
		void Font(FontDescription font);
		void FontColor(Color color);
		void LineColor(Color color);
		void LineWidth(double width);
		/// <summary>
		/// Lengths are given as a float array and passed through as is by the metafile layer.
		/// </summary>
		void LinePattern(float[] lengths);
		void FillColor(Color color);
		void SetAntiAlias(bool value);
		void SetRoundedLineCaps(bool value);
		void ResetSettings();
		void SetTabStops(float[] tabs);
		void Clear(Color color);
		void DrawLine(double sx, double sy, double ex, double ey);
		void DrawLine(PointD start, PointD end);
		void DrawHorizontalLine(double sx, double ex, double y);
		void DrawVerticalLine(double x, double sy, double ey);
		void DrawRectangle(double x, double y, double width, double height);
		void DrawRectangle(RectangleD rect);
		void FillRectangle(double x, double y, double width, double height);
		void FillRectangle(RectangleD rect);
		void DrawFillRectangle(double x, double y, double width, double height);
		void DrawFillRectangle(RectangleD rect);
		/// <summary>
		/// One polygon call covers every case: hasBorders and isFilled choose the outline, the fill
		/// or both.
		/// </summary>
		void DrawPolygon(ICollection<PointD> points, bool hasBorders, bool isFilled);
		void DrawCircle(double x, double y, double radius);
		void DrawCircle(PointD origin, double radius);
		void FillCircle(double x, double y, double radius);
		void FillCircle(PointD origin, double radius);
		void DrawFillCircle(double x, double y, double radius);
		void DrawFillCircle(PointD origin, double radius);
		void DrawString(string text, double x, double y);
		void DrawString(string text, PointD origin);
        void FontHorizontalAlignment(FontAlignment alignment);
		void FontVerticalAlignment(FontAlignment alignment);
		/// <summary>
		/// The parameterless overload takes no rectangle, unlike the two overloads that follow.
		/// </summary>
		void Clipping();
		void Clipping(double x, double y, double width, double height);
		void Clipping(RectangleD rect);
		/// <summary>
		/// SetTransform takes a whole matrix, while the Translate, Scale and Rotate calls each
		/// apply one step.
		/// </summary>
		void SetTransform(MatrixD matrix);
		void TranslateTransform(double x, double y);
		void TranslateTransform(VectorD v);
		void TranslateTransform(PointD p);
		/// <summary>
		/// The single-value overload takes one factor for both axes; the other two take x and y
		/// separately.
		/// </summary>
		void ScaleTransform(double scale);
		void ScaleTransform(double x, double y);
		void ScaleTransform(VectorD v);
		void RotateTransform(double angle);
	}
}
