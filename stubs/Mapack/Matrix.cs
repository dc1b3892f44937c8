// Stand-in for Mapack's Matrix (Mapack): a dense matrix of doubles with the operations part 065
// calls. The storage and the arithmetic are MathNet.Numerics' dense matrix; Solve uses its LU
// decomposition for square systems and its QR decomposition (least squares) otherwise.

using System;
using System.Globalization;
using System.Text;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace Mapack
{
    /// <summary>
    /// A dense matrix of doubles.
    /// </summary>
    public class Matrix
    {
        private readonly Matrix<double> _data;

        /// <summary>
        /// A matrix of zeros.
        /// </summary>
        public Matrix(int rows, int columns)
            : this(Matrix<double>.Build.Dense(rows, columns))
        {
        }

        /// <summary>
        /// A matrix with every element set to <paramref name="value"/>.
        /// </summary>
        public Matrix(int rows, int columns, double value)
            : this(Matrix<double>.Build.Dense(rows, columns, value))
        {
        }

        /// <summary>
        /// A matrix holding a copy of the given rows; all rows must have the same length.
        /// </summary>
        /// <exception cref="ArgumentException">The rows differ in length.</exception>
        public Matrix(double[][] data)
            : this(Matrix<double>.Build.DenseOfRowArrays(data))
        {
        }

        private Matrix(Matrix<double> data)
        {
            _data = data;
        }

        /// <summary>
        /// The number of rows.
        /// </summary>
        public int Rows => _data.RowCount;

        /// <summary>
        /// The number of columns.
        /// </summary>
        public int Columns => _data.ColumnCount;

        /// <summary>
        /// The element in row <paramref name="i"/>, column <paramref name="j"/>.
        /// </summary>
        public double this[int i, int j]
        {
            get { return _data[i, j]; }
            set { _data[i, j] = value; }
        }

        /// <summary>
        /// A copy of this matrix.
        /// </summary>
        public Matrix Clone()
        {
            return new Matrix(_data.Clone());
        }

        /// <summary>
        /// The transpose of this matrix.
        /// </summary>
        public Matrix Transpose()
        {
            return new Matrix(_data.Transpose());
        }

        /// <summary>
        /// The solution X of this * X = <paramref name="rightHandSide"/>: the exact solution for a
        /// square matrix, the least-squares solution when there are more rows than columns.
        /// </summary>
        /// <exception cref="ArgumentException">The row counts differ.</exception>
        /// <exception cref="InvalidOperationException">A square matrix is singular, or a tall one
        /// is rank deficient.</exception>
        public Matrix Solve(Matrix rightHandSide)
        {
            if (rightHandSide.Rows != Rows)
            {
                throw new ArgumentException("Matrix row dimensions must agree.", nameof(rightHandSide));
            }
            if (Rows == Columns)
            {
                LU<double> lu = _data.LU();
                if (hasZeroOnDiagonal(lu.U, Rows))
                {
                    throw new InvalidOperationException("Matrix is singular.");
                }
                return new Matrix(lu.Solve(rightHandSide._data));
            }
            if (Rows < Columns)
            {
                throw new ArgumentException("Matrix must have at least as many rows as columns.");
            }
            QR<double> qr = _data.QR(QRMethod.Thin);
            if (hasZeroOnDiagonal(qr.R, Rows))
            {
                throw new InvalidOperationException("Matrix is rank deficient.");
            }
            return new Matrix(qr.Solve(rightHandSide._data));
        }

        /// <summary>
        /// The product of a matrix and a number.
        /// </summary>
        public static Matrix Multiply(Matrix matrix, double value)
        {
            return new Matrix(matrix._data.Multiply(value));
        }

        /// <summary>
        /// The matrix product.
        /// </summary>
        /// <exception cref="ArgumentException">The inner dimensions differ.</exception>
        public static Matrix operator *(Matrix left, Matrix right)
        {
            return new Matrix(left._data.Multiply(right._data));
        }

        /// <summary>
        /// The product of a matrix and a number.
        /// </summary>
        public static Matrix operator *(Matrix left, double right)
        {
            return Multiply(left, right);
        }

        /// <summary>
        /// The elements, one row a line, separated by spaces.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    text.Append(_data[i, j].ToString(CultureInfo.InvariantCulture)).Append(' ');
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// The wrapped MathNet matrix, for the decompositions of this library.
        /// </summary>
        internal Matrix<double> Data => _data;

        /// <summary>
        /// Whether a triangular factor has a diagonal element that is zero to working precision
        /// (at most the row count of the system * machine epsilon * the largest diagonal
        /// magnitude), which makes the system singular or rank deficient.
        /// </summary>
        private static bool hasZeroOnDiagonal(Matrix<double> triangular, int systemRows)
        {
            int size = Math.Min(triangular.RowCount, triangular.ColumnCount);
            double largest = 0.0;
            for (int i = 0; i < size; i++)
            {
                largest = Math.Max(largest, Math.Abs(triangular[i, i]));
            }
            double tolerance = systemRows * Precision.PositiveDoublePrecision * largest;
            for (int i = 0; i < size; i++)
            {
                if (Math.Abs(triangular[i, i]) <= tolerance)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
