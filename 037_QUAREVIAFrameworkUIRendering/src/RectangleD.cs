using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Rectangle in double precision given by its top-left corner, width and height.
	/// </summary>
	[Serializable]
	public struct RectangleD
	{
		/// <summary>
		/// Default value: at (0, 0) with no width or height.
		/// </summary>
		public static readonly RectangleD Empty;

		private double _x;

		private double _y;

		private double _width;

		private double _height;

		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleD"/> struct.
		/// </summary>
		/// <param name="x">The X of the top-left corner.</param>
		/// <param name="y">The Y of the top-left corner.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public RectangleD(double x, double y, double width, double height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public double X
		{
			get { return _x; }
		}

		public double Y
		{
			get { return _y; }
		}

		public double Width
		{
			get { return _width; }
		}

		public double Height
		{
			get { return _height; }
		}

		/// <summary>
		/// The same as <see cref="X"/>.
		/// </summary>
		public double Left
		{
			get { return _x; }
		}

		/// <summary>
		/// The same as <see cref="Y"/>.
		/// </summary>
		public double Top
		{
			get { return _y; }
		}

		/// <summary>
		/// X plus width: the first X to the right that is outside the rectangle.
		/// </summary>
		public double Right
		{
			get { return _x + _width; }
		}

		/// <summary>
		/// Y plus height: the first Y below that is outside the rectangle.
		/// </summary>
		public double Bottom
		{
			get { return _y + _height; }
		}

		/// <summary>
		/// The middle of the rectangle.
		/// </summary>
		public PointD Center
		{
			get { return new PointD(_x + _width / 2, _y + _height / 2); }
		}

		/// <summary>
		/// True when the rectangle covers no area (its width or height is not above 0).
		/// </summary>
		public bool IsEmpty
		{
			get { return DoubleUtility.Compare(_width, 0) <= 0 || DoubleUtility.Compare(_height, 0) <= 0; }
		}

		/// <summary>
		/// Whether the point is inside: the left and top edges belong to the rectangle, the right
		/// and bottom edges (<see cref="Right"/>, <see cref="Bottom"/>) do not.
		/// </summary>
		/// <param name="x">The X of the point.</param>
		/// <param name="y">The Y of the point.</param>
		public bool Contains(double x, double y)
		{
			return _x <= x && x < _x + _width && _y <= y && y < _y + _height;
		}

		public override int GetHashCode()
		{
			// Only the integer parts feed the hash.
			return (int)_x ^ ((int)_y << 13 | (int)_y >> 19) ^ ((int)_width << 26 | (int)_width >> 6)
				^ ((int)_height << 7 | (int)_height >> 25);
		}

		public override bool Equals(object obj)
		{
			return obj is RectangleD && (RectangleD)obj == this;
		}

		public static bool operator ==(RectangleD left, RectangleD right)
		{
			// Compared through DoubleUtility.Compare, as PointD is.
			return DoubleUtility.Compare(left._x, right._x) == 0
				&& DoubleUtility.Compare(left._y, right._y) == 0
				&& DoubleUtility.Compare(left._width, right._width) == 0
				&& DoubleUtility.Compare(left._height, right._height) == 0;
		}

		public static bool operator !=(RectangleD left, RectangleD right)
		{
			return !(left == right);
		}
	}
}
