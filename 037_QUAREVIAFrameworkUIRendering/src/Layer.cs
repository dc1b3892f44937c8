/*
 * Defines the abstract base for named drawing layers that accept drawing calls and replay them
 * onto an IRender, plus an empty event-args type for document invalidation. Layer holds the
 * identifier, z-order level, rendering priority, tag and a vector transformation that subclasses
 * read through _transformation. Overloads taking points, rectangles or vectors unpack them and
 * forward to the abstract primitive overloads, so a subclass implements only those primitives.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// <see cref="EventArgs"/> class used when a document is invalidated.
	/// </summary>
	[Serializable]
	public class DocumentInvalidatedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentInvalidatedEventArgs"/> class.
		/// </summary>
		public DocumentInvalidatedEventArgs()
		{
		}

		/// <summary>
		/// Empty argument.
		/// </summary>
		public static readonly DocumentInvalidatedEventArgs Empty = new DocumentInvalidatedEventArgs();
	}

	/// <summary>
	/// Implements ILayer, IBatchGraphics and IRender together, so the same object can be drawn into
	/// and later rendered out.
	/// </summary>
	public abstract class Layer : ILayer, IBatchGraphics, IRender, IDisposable
	{
		protected readonly string _id;
		protected object _tag;
		/// <summary>
		/// Starts as identity and afterwards is changed only through VectorTransformation, which
		/// rejects rotating matrices.
		/// </summary>
		protected MatrixD _transformation;
		private readonly ZOrderLevel _level;
		private RenderingPriority _renderingPriority = RenderingPriority.High;
		#region Constructors and Destructors
		/// <summary>
		/// A null id throws ArgumentNullException; the level cannot change after construction.
		/// </summary>
		public Layer(string id, ZOrderLevel level)
		{
			if (id == null)
				throw new ArgumentNullException("id", "layer identifier cannot be a null reference");
			_id = id;
			_transformation = MatrixD.Identity;
			_level = level;
		}
		#endregion

		#region Properties
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public RenderingPriority RenderingPriority
		{
			get { return _renderingPriority; }
			set { _renderingPriority = value; }
		}

		/// <summary>
		/// Gets layer identifier.
		/// </summary>
		public string ID
		{
			get { return _id; }
		}

		public MatrixD VectorTransformation
		{
			get
			{
				return _transformation;
			}
			set
			{
				// InvolvesRotation is true only when both m12 and m21 differ from zero, so a
				// matrix with just one nonzero off-diagonal term is accepted.
				if (value.InvolvesRotation)
					throw new InvalidOperationException("Layer vector transformation shouldn't involve any rotations");
				_transformation = value;
			}
		}

		public ZOrderLevel Level { get { return _level; } }
		#endregion

		#region Methods

		/// <summary>
		/// Subclasses replay their recorded content onto renderer.
		/// </summary>
		public abstract void Render(IRender renderer);

		public abstract void Reset();

		public abstract bool IsEmpty { get; }

		// standard Dispose pattern implementation
		public void Dispose()
		{
			// Calls the virtual overload with true and suppresses finalization; the base overload
			// does nothing, so subclasses release their own resources there.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		// standard Dispose pattern implementation
		protected virtual void Dispose(bool disposing)
		{

		}
		#endregion

		#region IBatchGraphics Members

		public abstract void Font(FontDescription font);

		public abstract void FontColor(Color color);

		public abstract void LineColor(Color color);

		public abstract void LineWidth(double width);

		public abstract void LinePattern(float[] lengths);

		public abstract void FillColor(Color color);

		public abstract void SetAntiAlias(bool value);

		public abstract void SetRoundedLineCaps(bool value);

		public abstract void ResetSettings();

		public abstract void Clear(Color color);
		#endregion

		#region IRender Members
		public abstract void DrawLine(double sx, double sy, double ex, double ey);

		public virtual void DrawLine(PointD start, PointD end)
		{
			DrawLine(start.X, start.Y, end.X, end.Y);
		}

		public abstract void DrawHorizontalLine(double sx, double ex, double y);

		public abstract void DrawVerticalLine(double x, double sy, double ey);

		public abstract void DrawRectangle(double x, double y, double width, double height);

		public virtual void DrawRectangle(RectangleD rect)
		{
			DrawRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public abstract void FillRectangle(double x, double y, double width, double height);

		public virtual void FillRectangle(RectangleD rect)
		{
			FillRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public virtual void DrawFillRectangle(double x, double y, double width, double height)
		{
			// Fill runs before the outline, so the border is drawn over the filled interior.
			FillRectangle(x, y, width, height);
			DrawRectangle(x, y, width, height);
		}

		public virtual void DrawFillRectangle(RectangleD rect)
		{
			DrawFillRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public abstract void DrawPolygon(ICollection<PointD> points, bool hasBorders, bool isFilled);

		public abstract void DrawCircle(double x, double y, double radius);

		public virtual void DrawCircle(PointD origin, double radius)
		{
			DrawCircle(origin.X, origin.Y, radius);
		}

		public abstract void FillCircle(double x, double y, double radius);

		public virtual void FillCircle(PointD origin, double radius)
		{
			FillCircle(origin.X, origin.Y, radius);
		}

		public virtual void DrawFillCircle(double x, double y, double radius)
		{
			// Same fill-then-outline order as DrawFillRectangle.
			FillCircle(x, y, radius);
			DrawCircle(x, y, radius);
		}

		public virtual void DrawFillCircle(PointD origin, double radius)
		{
			DrawFillCircle(origin.X, origin.Y, radius);
		}

		public abstract void DrawString(string text, double x, double y);

		public virtual void DrawString(string text, PointD origin)
		{
			DrawString(text, origin.X, origin.Y);
		}

		public abstract void FontHorizontalAlignment(FontAlignment alignment);

		public abstract void FontVerticalAlignment(FontAlignment alignment);

		public abstract void SetTabStops(float[] tabs);

		public abstract void Clipping();

		public abstract void Clipping(double x, double y, double width, double height);

		public virtual void Clipping(RectangleD rect)
		{
			Clipping(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public abstract void SetTransform(MatrixD matrix);

		public abstract void TranslateTransform(double x, double y);

		public virtual void TranslateTransform(VectorD v)
		{
			TranslateTransform(v.X, v.Y);
		}

		public virtual void TranslateTransform(PointD pt)
		{
			TranslateTransform(pt.X, pt.Y);
		}

		public abstract void ScaleTransform(double x, double y);

		public virtual void ScaleTransform(double scale)
		{
			// Uniform scaling: ScaleTransform(2) becomes ScaleTransform(2, 2).
			ScaleTransform(scale, scale);
		}

		public virtual void ScaleTransform(VectorD v)
		{
			ScaleTransform(v.X, v.Y);
		}

		public abstract void RotateTransform(double angle);
		#endregion
	}
}
