using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Affine 2D matrix on row vectors: point (x, y) maps to (x*m11 + y*m21 + dx, x*m12 + y*m22 +
	/// dy), so a translation by (5, 7) maps (1, 2) to (6, 9). default(MatrixD) is all zeros, not
	/// Identity. Mutating methods change this instance, so calling them on a copy, such as a
	/// property's return value, has no lasting effect.
	/// </summary>
	[Serializable]
	public struct MatrixD
	{
		private double _m11;

		private double _m12;

		private double _m21;

		private double _m22;

		private double _dx;

		private double _dy;

		/// <summary>
		/// Returns identity matrix.
		/// </summary>
		public static readonly MatrixD Identity = new MatrixD(1, 0, 0, 1, 0, 0);

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixD"/> struct.
		/// </summary>
		/// <param name="m11">The m11.</param>
		/// <param name="m12">The m12.</param>
		/// <param name="m21">The m21.</param>
		/// <param name="m22">The m22.</param>
		/// <param name="dx">The dx.</param>
		/// <param name="dy">The dy.</param>
		public MatrixD(double m11, double m12, double m21, double m22, double dx, double dy)
		{
			_m11 = m11;
			_m12 = m12;
			_m21 = m21;
			_m22 = m22;
			_dx = dx;
			_dy = dy;
		}

		/// <summary>
		/// Returns matrix <c>elements</c> vector.
		/// </summary>
		public double[] Elements
		{
			// Order matches the constructor parameters, which GenericLayer relies on when it
			// records and rebuilds SetTransform matrices.
			get { return new double[] { _m11, _m12, _m21, _m22, _dx, _dy }; }
		}

		/// <summary>
		/// Returns offset in <c>X</c> direction.
		/// </summary>
		public double OffsetX
		{
			get { return _dx; }
		}

		/// <summary>
		/// Returns <c>Y</c> direction offset.
		/// </summary>
		public double OffsetY
		{
			get { return _dy; }
		}

		/// <summary>
		/// Returns <c>true</c> if the matrix is identity matrix.
		/// </summary>
		public bool IsIdentity
		{
			get { return Equals(Identity); }
		}

		/// <summary>
		/// Returns <c>true</c> if matrix is invertible.
		/// </summary>
		public bool IsInvertible
		{
			// Uses the same DoubleUtility.Compare test as Invert, so this is false exactly when
			// Invert would throw.
			get { return DoubleUtility.Compare(Determinant, 0) != 0; }
		}

		/// <summary>
		/// Returns <c>true</c> if matrix involves rotation.
		/// </summary>
		public bool InvolvesRotation
		{
			// Both off-diagonal terms must be nonzero. A shear with only one of them set returns
			// false, and so does a 180-degree rotation, whose off-diagonal terms are sin 180 = 0.
			get { return DoubleUtility.Compare(_m12, 0) != 0 && DoubleUtility.Compare(_m21, 0) != 0; }
		}

		/// <summary>
		/// Returns matrix determinant value.
		/// </summary>
		private double Determinant
		{
			get { return _m11 * _m22 - _m12 * _m21; }
		}

		/// <summary>
		/// Converts the matrix to the identity matrix.
		/// </summary>
		public void Reset()
		{
			this = Identity;
		}

		/// <summary>
		/// Inverts matrix.
		/// </summary>
		public void Invert()
		{
			double det = Determinant;
			// Checked before any field changes, so a singular matrix is left untouched when this
			// throws.
			if (DoubleUtility.Compare(det, 0) == 0)
				throw new InvalidOperationException("Can't invert singular matrix");
			double detMul = 1.0 / det;
			double m11 = detMul * _m22;
			double m12 = -1.0 * detMul * _m12;
			double m21 = -1.0 * detMul * _m21;
			double m22 = detMul * _m11;
			// Example: (2, 0, 0, 4, 6, 8) has det 8 and inverts to (0.5, 0, 0, 0.25, -3, -2). It
			// maps (1, 1) to (8, 12), and the inverse maps that back to (1, 1).
			double dx = detMul * (_m21 * _dy - _m22 * _dx);
			double dy = detMul * (_m12 * _dx - _m11 * _dy);
			_m11 = m11;
			_m12 = m12;
			_m21 = m21;
			_m22 = m22;
			_dx = dx;
			_dy = dy;
		}

		/// <summary>
		/// Multiples this matrix by another one using prepending order.
		/// </summary>
		/// <param name="matrix">Supplied matrix.</param>
		public void Multiply(MatrixD matrix)
		{
			Multiply(matrix, MatrixOrder.Prepend);
		}

		/// <summary>
		/// Multiples this matrix by another one using desired order.
		/// </summary>
		/// <param name="matrix">Supplied matrix</param>
		/// <param name="order">Desired multiplication order</param>
		public void Multiply(MatrixD matrix, MatrixOrder order)
		{
			// Prepend puts matrix on the left, so it acts on points before this one; Append makes
			// it act after.
			if (order == MatrixOrder.Prepend)
				this = matrix * this;
			else // MatrixOrder.Append
				this = this * matrix;
		}

		/// <summary>
		/// Rotates the coordinate system relative to the current coordinate system.
		/// </summary>
		/// <param name="angle">Angle in degrees.</param>
		public void Rotate(double angle)
		{
			Rotate(angle, MatrixOrder.Prepend);
		}

		/// <summary>
		/// Rotates the coordinate system relative to the current coordinate system in desired order. 
		/// </summary>
		/// <param name="angle">Angle in degrees.</param>
		/// <param name="order">Desired order of the matrix multiplication.</param>
		public void Rotate(double angle, MatrixOrder order)
		{
			// The angle is negated while it is converted, so the matrix is (cos a, sin a, -sin a,
			// cos a) for a in degrees. Rotate(90) maps (1, 0) to (0, 1).
			double redianValue = Math.PI * angle / -180;
			double cosValue = Math.Cos(redianValue);
			double sinValue = Math.Sin(redianValue);
			MatrixD rotationMatrix = new MatrixD(
				cosValue, -sinValue,
				sinValue, cosValue,
				0, 0);
			Multiply(rotationMatrix, order);
		}

		/// <summary>
		/// Rotates the coordinate system relative to the current coordinate system in prepend order.
		/// </summary>
		/// <param name="angle">The angle, measured in degrees, of rotation. Clockwise if value is positive.</param>
		/// <param name="point">The center of the rotation</param>
		public void RotateAt(double angle, PointD point)
		{
			RotateAt(angle, point, MatrixOrder.Prepend);
		}

		/// <summary>
		/// Rotates the coordinate system relative to the current coordinate system in desired order.
		/// </summary>
		/// <param name="angle">The angle, measured in degrees, of rotation. Clockwise if value is positive.</param>
		/// <param name="point">The center x,y point, of the rotation.</param>
		/// <param name="order">The order in which the rotation is just appended to the current transformation matrix.</param>
		public void RotateAt(double angle, PointD point, MatrixOrder order)
		{
			double angleRad = Math.PI * angle / -180;
			double cosAlpha = Math.Cos(angleRad);
			double sinAlpha = Math.Sin(angleRad);
			// The offsets keep point fixed. RotateAt(90, (10, 0)) gives (0, 1, -1, 0, 10, -10),
			// which maps (10, 0) to itself and (11, 0) to (10, 1).
			MatrixD rotateAtMatrix = new MatrixD(
				cosAlpha, -1 * sinAlpha,
				sinAlpha, cosAlpha,
				point.X * (1 - cosAlpha) - point.Y * sinAlpha,
				point.Y * (1 - cosAlpha) + point.X * sinAlpha);
			Multiply(rotateAtMatrix, order);
		}

		/// <summary>
		/// Scales the coordinate system in x and y direction relative to the current coordinate system x and y direction.
		/// To do this method prepends a scaling matrix for the transformation matrix.
		/// </summary>
		/// <param name="scaleX">Value of scaling in x direction.</param>
		/// <param name="scaleY">Value of scaling in y direction.</param>
		public void Scale(double scaleX, double scaleY)
		{
			Scale(scaleX, scaleY, MatrixOrder.Prepend);
		}

		/// <summary>
		/// Scales the coordinate system in x and y direction relative to the current coordinate system x and y direction.
		/// </summary>
		/// <param name="scaleX">Value of scaling in x direction.</param>
		/// <param name="scaleY">Value of scaling in y direction.</param>
		/// <param name="order">Specifies whether the supplied matrix is prepended or appended to the matrix.</param>
		public void Scale(double scaleX, double scaleY, MatrixOrder order)
		{
			MatrixD scaleMatrix = new MatrixD(scaleX, 0, 0, scaleY, 0, 0);
			Multiply(scaleMatrix, order);
		}

		/// <summary>
		/// Multiplies specified point by this matrix.
		/// </summary>
		/// <param name="pt">The point to multiply.</param>
		/// <returns>The transformed point.</returns>
		public PointD TransformPoint(PointD pt)
		{
			return pt * this;
		}

		/// <summary>
		/// Multiplies specified array of points by this matrix.
		/// </summary>
		/// <param name="pts">An array of <see cref="PointD"/> objects to transform.</param>
		public void TransformPoints(PointD[] pts)
		{
			for (int i = 0; i < pts.Length; ++i)
			{
				// Points are replaced in place in the caller's array.
				pts[i] = pts[i] * this;
			}
		}

		/// <summary>
		/// Multiplies specified vector by this matrix.
		/// </summary>
		/// <param name="vr">Vector to multiply.</param>
		/// <returns>The transformed vector</returns>
		public VectorD TransformVector(VectorD vr)
		{
			// Vectors ignore dx and dy; only points are translated.
			return vr * this;
		}

		/// <summary>
		/// Multiplies array of vectors by this matrix.
		/// </summary>
		/// <param name="vrs">The vectors to multiply.</param>
		public void TransformVectors(VectorD[] vrs)
		{
			for (int i = 0; i < vrs.Length; i++)
			{
				vrs[i] = vrs[i] * this;
			}
		}

		/// <summary>
		/// Prepends the specified vector translation by this matrix.
		/// </summary>
		/// <param name="vector">Vector to translate.</param>
		public void Translate(VectorD vector)
		{
			Translate(vector, MatrixOrder.Prepend);
		}

		/// <summary>
		/// Translates the matrix to specified vector by desired order.
		/// </summary>
		/// <param name="vector">Vector to translate.</param>
		/// <param name="order">Multiplication order.</param>
		public void Translate(VectorD vector, MatrixOrder order)
		{
			MatrixD translateMatrix = new MatrixD(1.0, 0, 0, 1.0, vector.X, vector.Y);
			Multiply(translateMatrix, order);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			return obj is MatrixD && (MatrixD)obj == this;
		}

		/// <summary>
		/// Overriden.
		/// </summary>
		public override int GetHashCode()
		{
			// Only the integer parts of the elements feed the hash, so matrices that differ only
			// in fractional parts, such as scale 0.5 and 0.25, hash alike.
			return (int)_m11 + ((int)_m12 << 5) + ((int)_m21 << 10) + ((int)_m22 << 15) + ((int)_dx << 20) + ((int)_dy << 25);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return String.Format("{{M11={0}, M12={1}, M21={2}, M22={3}, DX={4}, DY={5}}}",
				_m11, _m12, _m21, _m22, _dx, _dy);
		}
		#region Operators

		public static bool operator ==(MatrixD left, MatrixD right)
		{
			// Each element is compared through DoubleUtility.Compare; Equals and IsIdentity both
			// go through this operator.
			return
				DoubleUtility.Compare(left._m11, right._m11) == 0 &&
				DoubleUtility.Compare(left._m12, right._m12) == 0 &&
				DoubleUtility.Compare(left._m21, right._m21) == 0 &&
				DoubleUtility.Compare(left._m22, right._m22) == 0 &&
				DoubleUtility.Compare(left._dx, right._dx) == 0 &&
				DoubleUtility.Compare(left._dy, right._dy) == 0;
		}

		public static bool operator !=(MatrixD left, MatrixD right)
		{
			return !(left == right);
		}

		public static MatrixD operator *(double scalar, MatrixD matrix)
		{
			return new MatrixD(
				matrix._m11 * scalar,
				matrix._m12 * scalar,
				matrix._m21 * scalar,
				matrix._m22 * scalar,
				matrix._dx * scalar,
				matrix._dy * scalar);
		}

		public static MatrixD operator *(MatrixD matrix, double scalar)
		{
			return scalar * matrix;
		}

		public static MatrixD operator *(MatrixD left, MatrixD right)
		{
			// Composition in which left is applied first. Translate (5, 0) times scale (2, 2)
			// gives (2, 0, 0, 2, 10, 0), so (1, 0) goes to (6, 0) and then to (12, 0).
			double m11 = left._m11 * right._m11 + left._m12 * right._m21;
			double m12 = left._m11 * right._m12 + left._m12 * right._m22;
			double m21 = left._m21 * right._m11 + left._m22 * right._m21;
			double m22 = left._m21 * right._m12 + left._m22 * right._m22;
			double dx = left._dx * right._m11 + left._dy * right._m21 + right._dx;
			double dy = left._dx * right._m12 + left._dy * right._m22 + right._dy;
			return new MatrixD(m11, m12, m21, m22, dx, dy);
		}

		public static VectorD operator *(VectorD vector, MatrixD matrix)
		{
			double vrX = vector.X * matrix._m11 + vector.Y * matrix._m21;
			double vrY = vector.X * matrix._m12 + vector.Y * matrix._m22;
			return new VectorD(vrX, vrY);
		}

		public static PointD operator *(PointD pt, MatrixD matrix)
		{
			double dx = pt.X * matrix._m11 + pt.Y * matrix._m21 + matrix._dx;
			double dy = pt.X * matrix._m12 + pt.Y * matrix._m22 + matrix._dy;
			return new PointD(dx, dy);
		}
		#endregion
	}
}
