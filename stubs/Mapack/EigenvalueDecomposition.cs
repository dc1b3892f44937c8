// Stand-in for Mapack's EigenvalueDecomposition (Mapack): the eigenvalues of a square real matrix,
// symmetric or not, computed by MathNet.Numerics' eigenvalue decomposition.

using System;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace Mapack
{
    /// <summary>
    /// The eigenvalues of a square matrix, split into real and imaginary parts.
    /// </summary>
    public class EigenvalueDecomposition
    {
        private readonly double[] _realEigenvalues;
        private readonly double[] _imaginaryEigenvalues;

        /// <summary>
        /// Decomposes <paramref name="value"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
        /// <exception cref="ArgumentException">The matrix is not square.</exception>
        public EigenvalueDecomposition(Matrix value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (value.Rows != value.Columns)
            {
                throw new ArgumentException("Matrix must be square.", nameof(value));
            }
            Evd<double> evd = value.Data.Evd(Symmetricity.Unknown);
            Vector<Complex> eigenvalues = evd.EigenValues;
            _realEigenvalues = new double[eigenvalues.Count];
            _imaginaryEigenvalues = new double[eigenvalues.Count];
            for (int i = 0; i < eigenvalues.Count; i++)
            {
                _realEigenvalues[i] = eigenvalues[i].Real;
                _imaginaryEigenvalues[i] = eigenvalues[i].Imaginary;
            }
        }

        /// <summary>
        /// The real parts of the eigenvalues.
        /// </summary>
        public double[] RealEigenvalues => _realEigenvalues;

        /// <summary>
        /// The imaginary parts of the eigenvalues, in the same order.
        /// </summary>
        public double[] ImaginaryEigenvalues => _imaginaryEigenvalues;
    }
}
