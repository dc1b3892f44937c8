using System;
using System.IO;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.FunctionTransformation;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Represents an approximation function.
    /// </summary>
    internal abstract class ApproximationFunction : IApproximationFunction
    {
        #region constants
        /// <summary>
        /// Version of approximation functions serialization format.
        /// </summary>
        private const byte CURRENT_VERSION = 1;
        #endregion

        #region data

        /// <summary>
        /// Evaluations run on normalized arguments through this function, which createFunction
        /// rebuilds whenever the coefficients or the normalizer change.
        /// </summary>
        private IDifferentiableFunction1D _function;
        private Normalizer _normalizer;
        private double[] _coefs;
        private readonly bool _needReverseTransformation;
        /// <summary>
        /// The readonly basis, flag and error calculator must be set before SetData is called,
        /// because createFunction reads the basis and the flag.
        /// </summary>
        private readonly IFunctionBasis _basis;
        private readonly IApproximationErrorCalculator _errorCalculator;
        #endregion

        public abstract ApproximationFunctionType GetApproximationFunctionType();

        #region cstor
        /// <summary>
        /// Initializes a new instance of the <see cref="ApproximationFunction"/> class.
        /// </summary>
        /// <param name="basis">Function basis which defines the space to build the linear combination in.</param>
        /// <param name="normalizer">Normalizer of argument if any. Can be used to get transformed interval. See Remarks.</param>
        /// <param name="coefs">Coefficients to build the linear combination with.</param>
        /// <param name="needReverseTransformation">True if the parameters of approximating function shall be transformed to the approximating function;
        /// false if the parameters of approximating function can be assigned to the approximating function directly.</param>
        /// <param name="errorCalculator">Object capable to calculate error function for given values.</param>
        protected ApproximationFunction(IFunctionBasis basis, Normalizer normalizer, double[] coefs, bool needReverseTransformation, IApproximationErrorCalculator errorCalculator)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(basis, "basis");
            QUAREVIAUtils.VerifyArgumentNotNull(normalizer, "normalizer");
            QUAREVIAUtils.VerifyArgumentNotNull(errorCalculator, "errorCalculator");

            _basis = basis;
            _needReverseTransformation = needReverseTransformation;
            _errorCalculator = errorCalculator;

            // Only shift and scale are copied from the normalizer; a fresh Normalizer is built
            // from them in SetData.
            SetData(coefs, normalizer.Shift, normalizer.Scale);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApproximationFunction"/> class. 
        /// Also reads the data required to initialize created instance from the specified
        /// stream. The data position will be positioned at the first byte following the serialized
        /// data.
        /// </summary>
        /// <param name="stream">Stream to read the data from.</param>
        /// <param name="basis">Function basis which defines the space to build the linear combination in.</param>
        /// <param name="needReverseTransformation">True if the parameters of approximating function shall be transformed to the approximating function;
        /// false if the parameters of approximating function can be assigned to the approximating function directly.</param>
        /// <param name="errorCalculator">Object capable to calculate error function for given values.</param>
        protected ApproximationFunction(Stream stream, IFunctionBasis basis, bool needReverseTransformation, IApproximationErrorCalculator errorCalculator)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(stream, "stream");
            QUAREVIAUtils.VerifyArgumentNotNull(basis, "basis");
            QUAREVIAUtils.VerifyArgumentNotNull(errorCalculator, "errorCalculator");

            BinaryReader reader = new BinaryReader(stream);
            double scale;
            double shift;
            double[] coefs;
            try
            {
                // Stream layout: a version byte, then scale, shift, an Int32 count, and that many
                // doubles. Serialize writes fields in this same order, and the two must change
                // together.
                if (reader.ReadByte() != CURRENT_VERSION)
                    throw new SerializationException("Unknown approximation function's version.");

                _basis = basis;
                _needReverseTransformation = needReverseTransformation;
                scale = reader.ReadDouble();
                shift = reader.ReadDouble();
                int coefsLength = reader.ReadInt32();
                // A zero or negative count is rejected, so Degree, which is Length - 1, never
                // underflows for deserialized data.
                if (coefsLength <= 0)
                    throw new SerializationException("Coefficients array's length must be positive.");
                coefs = new double[coefsLength];
                for (int i = 0; i < coefsLength; i++)
                {
                    coefs[i] = reader.ReadDouble();
                }
            }
            catch (Exception e)
            {
                // Any read failure, including end of stream or a bad version, surfaces as
                // SerializationException. The stream position after a failure is not restored.
                throw new SerializationException("Stream contains incorrect data.", e);
            }
            _errorCalculator = errorCalculator;
            SetData(coefs, shift, scale);
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets coefficients of the linear combination of basis vectors.
        /// </summary>
        public double[] Coefs
        {
            // The internal array is returned directly, so a caller that changes it changes this
            // function's coefficients without rebuilding _function.
            get { return _coefs; }
        }

        /// <summary>
        /// Gets the shift applied to normalize input value.
        /// </summary>
        public double Shift
        {
            get { return _normalizer.Shift; }
        }

        /// <summary>
        /// Gets the scale applied to normalize input value.
        /// </summary>
        public double Scale
        {
            get { return _normalizer.Scale; }
        }

        /// <summary>
        /// Gets the degree of the linear combination of basis vectors.
        /// </summary>
        public uint Degree
        {
            // For example, three coefficients give Degree 2. An empty array passed to SetData
            // would wrap around to uint.MaxValue.
            get { return (uint)(_coefs.Length - 1); }
        }

        #endregion
        #region set_data

        /// <summary>
        /// Sets base data to this instance.
        /// </summary>
        /// <param name="coefs">Coefficients of the linear combination of basis vectors.</param>
        /// <param name="shift">Shift applied to normalize input value.</param>
        /// <param name="scale">Scale applied to normalize input value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="coefs"/> is null.</exception>
        public void SetData(double[] coefs, double shift, double scale)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(coefs, "coefs");
            _coefs = coefs;
            _normalizer = new Normalizer(scale, shift);
            createFunction();
        }

        #endregion
        #region member methods

        /// <summary>
        /// Calculates value of approximation error at the specified points.
        /// </summary>
        /// <param name="x">Vector of argument values.</param>
        /// <param name="y">Vector of points to approximate.</param>
        /// <param name="w">Weights of the nodes.</param>
        /// <returns>Value of approximation error at the specified points.</returns>
        public virtual double CalculateApproximationError(double[] x, double[] y, double[] w)
        {
            return _errorCalculator.Calculate(this, x, y, w);
        }

        /// <summary>
        /// Calculates the value of derivative of approximation function at the given point.
        /// </summary>
        /// <param name="x">Point to calculate derivative at.</param>
        /// <returns>Value of derivative of approximation function at the given point.</returns>
        public double CalculateDerivative(double x)
        {
            // Chain rule: the normalized argument is x scaled by 1/Scale, so d/dx equals d/du
            // divided by Scale. This assumes Perform divides by Scale.
            return _function.CalculateDerivative(_normalizer.Perform(x)) / _normalizer.Scale;
        }

        /// <summary>
        /// Evaluates the function at the given point.
        /// </summary>
        /// <param name="x">Point at which to calculate the function value.</param>
        /// <returns>Value of function at the specified point.</returns>
        public double CalculateValue(double x)
        {
            return _function.CalculateValue(_normalizer.Perform(x));
        }

        /// <summary>
        /// Serializes approximation function to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        internal void Serialize(Stream stream)
        {
            // The writer is not disposed or flushed here, which leaves the caller's stream open.
            BinaryWriter writer = new BinaryWriter(stream);
            // Scale is written before Shift, matching the read order in the stream constructor.
            writer.Write(CURRENT_VERSION);
            writer.Write(_normalizer.Scale);
            writer.Write(_normalizer.Shift);
            writer.Write(_coefs.Length);
            for (int i = 0; i < _coefs.Length; i++)
            {
                writer.Write(_coefs[i]);
            }
        }

        /// <summary>
        /// Creates linear combination function and transform it into approximating function if need.
        /// </summary>
        private void createFunction()
        {
            // The wrapping happens after LinearCombination is built, so evaluations return the
            // reverse-transformed combination when the flag is set.
            _function = new LinearCombination(_basis, _coefs);
            if (_needReverseTransformation)
            {
                _function = new ReverseTransformation(_function);
            }
        }
        #endregion
    }
}
