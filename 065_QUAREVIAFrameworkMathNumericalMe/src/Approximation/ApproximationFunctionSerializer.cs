/*
 * Writes an approximation function to a stream as a one-byte type tag followed by the body written
 * by ApproximationFunction.Serialize, and reads it back by taking the tag first and handing the
 * same stream to the matching subclass constructor. That constructor then reads the body from
 * where the tag ended. Writer and reader must keep this order, tag then body, for a round trip to
 * work. Serialize accepts only functions derived from ApproximationFunction, because it casts to
 * that type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Reciprocal;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Class provides methods for approximation functions serialization and deserialization.
    /// </summary>
    public static class ApproximationFunctionSerializer
    {
        /// <summary>
        /// Serializes approximation function to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        /// <param name="function">Approximation function to serialize.</param>
        /// <exception cref="Exception"><paramref name="function"/> can't be serialized.</exception>
        public static void Serialize(Stream stream, IApproximationFunction function)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(stream, "stream");
            QUAREVIAUtils.VerifyArgumentNotNull(function, "function");

            BinaryWriter writer = new BinaryWriter(stream);
            // The tag is written before the body because Deserialize needs it to choose which
            // constructor reads the rest.
            writer.Write((byte)((ApproximationFunction)function).GetApproximationFunctionType());
            ((ApproximationFunction)function).Serialize(stream);
        }

        /// <summary>
        /// Deserialized approximation function of a certain type from stream.
        /// </summary>
        /// <param name="stream">Stream to deserialize from.</param>
        /// <returns>Deserialized approximation function.</returns>
        /// <exception cref="SerializationException">Function can't be deserialized.</exception>
        public static IApproximationFunction Deserialize(Stream stream)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(stream, "stream");

            // Casting a byte to the enum does not check that the value is defined, so an
            // unexpected tag only surfaces at the default branch. At the end of the stream,
            // ReadByte throws EndOfStreamException.
            ApproximationFunctionType type = (ApproximationFunctionType)new BinaryReader(stream).ReadByte();

            switch (type)
            {
                // Each case passes the stream, now positioned just after the tag, to a constructor
                // that reads the version byte, scale, shift and coefficients itself.
                case ApproximationFunctionType.Polynomial:
                    return new PolynomialApproximationFunction(stream);
                case ApproximationFunctionType.Chebyshev:
                    return new ChebyshevApproximationFunction(stream);
                case ApproximationFunctionType.Nonnegative:
                    return new NonnegativePolynomialApproximationFunction(stream);
                case ApproximationFunctionType.Hyperbolic:
                    return new HyperbolicApproximationFunction(stream);
                case ApproximationFunctionType.Reciprocal:
                    return new ReciprocalApproximationFunction(stream);
                case ApproximationFunctionType.Exponential:
                    return new ExponentialApproximationFunction(stream);
                // Any tag without a matching case, such as a type added to the enum but not listed
                // here, ends up here.
                default:
                    throw new SerializationException("Stream contains unknown approximation function's type.");
            }
        }
    }
}
