using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Width and height in double precision, the size counterpart of <see cref="PointD"/>.
	/// </summary>
	[Serializable]
	public struct SizeD
	{
		/// <summary>
		/// Default value, 0 by 0.
		/// </summary>
		public static readonly SizeD Empty;

		private double _width;

		private double _height;

		/// <summary>
		/// Initializes a new instance of the <see cref="SizeD"/> struct.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public SizeD(double width, double height)
		{
			_width = width;
			_height = height;
		}

		/// <summary>
		/// Takes the point's X as width and its Y as height.
		/// </summary>
		/// <param name="pt">The point.</param>
		public SizeD(PointD pt)
		{
			_width = pt.X;
			_height = pt.Y;
		}

		/// <summary>
		/// Changed in place; on a copy, such as a value read from a property, the change is lost.
		/// </summary>
		public double Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Changed in place; on a copy, such as a value read from a property, the change is lost.
		/// </summary>
		public double Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Adds widths and heights: 3 by 4 plus 1 by 2 is 4 by 6.
		/// </summary>
		public static SizeD operator +(SizeD left, SizeD right)
		{
			return new SizeD(left._width + right._width, left._height + right._height);
		}
	}
}
