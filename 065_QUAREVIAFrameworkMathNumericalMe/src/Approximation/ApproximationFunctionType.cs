namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// <see cref="ApproximationFunctionType" /> enumerates the approximation function implementation
    /// classes defined in the library
    /// </summary>
    internal enum ApproximationFunctionType : byte
    {
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev.ChebyshevApproximationFunction" /></summary>
        Chebyshev,
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential.ExponentialApproximationFunction" /></summary>
        Exponential,
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic.HyperbolicApproximationFunction" /></summary>
        Hyperbolic,
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.NonnegativePolynomialApproximationFunction" /></summary>
        Nonnegative,
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial.PolynomialApproximationFunction" /></summary>
        Polynomial,
        /// <summary><see cref="QUAREVIA.Framework.Math.NumericalMethods.Approximation.Reciprocal.ReciprocalApproximationFunction" /></summary>
        Reciprocal

    }
}
