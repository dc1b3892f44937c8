using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Displacement in double precision. Unlike a <see cref="PointD"/>, a vector is not moved by
	/// the translation part of a <see cref="MatrixD"/>.
	/// </summary>
	[Serializable]
	public struct VectorD
	{
		private double _x;

		private double _y;

		/// <summary>
		/// Initializes a new instance of the <see cref="VectorD"/> struct.
		/// </summary>
		/// <param name="x">The X component.</param>
		/// <param name="y">The Y component.</param>
		public VectorD(double x, double y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// The vector from the origin to the point.
		/// </summary>
		/// <param name="pt">The point.</param>
		public VectorD(PointD pt)
		{
			_x = pt.X;
			_y = pt.Y;
		}

		public double X
		{
			get { return _x; }
		}

		public double Y
		{
			get { return _y; }
		}
	}
}
