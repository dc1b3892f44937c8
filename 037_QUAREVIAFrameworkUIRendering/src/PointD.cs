/*
 * Double-precision 2D point with distance helpers, size offsets and explicit conversions to SizeD
 * and VectorD. Equality compares each coordinate through DoubleUtility.Compare rather than with
 * ==.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Rendering
{
	[Serializable]
	public struct PointD
	{
		/// <summary>
		/// Default value, the point (0, 0).
		/// </summary>
		public static readonly PointD Empty;

		private double _x;

		private double _y;

		public PointD(double x, double y)
		{
			_x = x;
			_y = y;
		}

		public PointD(VectorD vector)
		{
			_x = vector.X;
			_y = vector.Y;
		}

		public PointD(SizeD size)
		{
			_x = size.Width;
			_y = size.Height;
		}

		public double X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		public double Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		/// <summary>
		/// True when both coordinates compare equal to zero under DoubleUtility.Compare.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return DoubleUtility.Compare(_x, 0) == 0 && DoubleUtility.Compare(_y, 0) == 0;
			}
		}

		public void Offset(double dx, double dy)
		{
			_x += dx;
			_y += dy;
		}

		public double DistanceTo(PointD pt)
		{
			double dy = _y - pt._y;
			double dx = _x - pt._x;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Skips the square root, which is enough when only comparing distances.
		/// </summary>
		public double SquaredDistanceTo(PointD pt)
		{
			double dy = _y - pt._y;
			double dx = _x - pt._x;
			return dx * dx + dy * dy;
		}

		public override int GetHashCode()
		{
			// Built from truncated integer parts with y's 16-bit halves swapped: (3.7, 1) gives 3
			// ^ 65536 = 65539.
			return (int)_x ^ ((int)_y << 16 | (int)_y >> 16);
		}

		public override bool Equals(object obj)
		{
			return obj is PointD && (PointD)obj == this;
		}

		public override string ToString()
		{
			return String.Format("{{X={0}, Y={1}}}", _x, _y);
		}

		/// <summary>
		/// Adds width to X and height to Y, giving the opposite corner of a rectangle anchored at
		/// pt.
		/// </summary>
		public static PointD operator +(PointD pt, SizeD sz)
		{
			return new PointD(pt._x + sz.Width, pt._y + sz.Height);
		}

		public static PointD operator -(PointD pt, SizeD sz)
		{
			return new PointD(pt._x - sz.Width, pt._y - sz.Height);
		}

		public static bool operator ==(PointD left, PointD right)
		{
			return DoubleUtility.Compare(left._x, right._x) == 0
				&& DoubleUtility.Compare(left._y, right._y) == 0;
		}

		public static bool operator !=(PointD left, PointD right)
		{
			return !(left == right);
		}

		public static explicit operator SizeD(PointD pt)
		{
			return new SizeD(pt);
		}

		public static explicit operator VectorD(PointD pt)
		{
			return new VectorD(pt);
		}
	}
}
