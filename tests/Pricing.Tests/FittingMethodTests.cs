/*
 * Drives the curve-fitting wrappers through the pointer-based interface the host uses. Fit pins
 * the point arrays and a unit-weight array and calls PerformFit. It then copies the returned
 * coefficients into a managed array and frees the native block. Value pins those coefficients to
 * read the curve's value or derivative at one strike. The coefficients are plain data, so one
 * wrapper can fit them and another can read them. The tests check an exact quadratic fit,
 * agreement between each of six methods' derivatives and a difference quotient of their values,
 * and refusals of bad parameters and null pointers.
 */
using System;
using System.Runtime.InteropServices;
using NUnit.Framework;
using QUAREVIA.Options.OBVONIA.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers;

namespace Pricing.Tests
{
    /// <summary>
    /// The volatility-curve fitting methods as the host uses them: it fits a curve through points
    /// given as native arrays, keeps the returned coefficients, and later reads values and
    /// derivatives of the curve back from those coefficients.
    /// </summary>
    [TestFixture]
    public class FittingMethodTests
    {
        /// <summary>
        /// Nine strikes symmetric around 100, so both wings of the smile are sampled equally.
        /// </summary>
        private static readonly double[] Strikes = { 80, 85, 90, 95, 100, 105, 110, 115, 120 };

        /// <summary>
        /// A volatility smile: 0.2 at the money, rising 0.00005 per squared point away from it.
        /// </summary>
        private static double Smile(double strike)
        {
            // Example: Smile(110) = 0.2 + 0.00005*100 = 0.205. The slope is 0.0001*(strike - 100),
            // which is 0.0003 at 103.
            return 0.2 + 0.00005 * (strike - 100) * (strike - 100);
        }

        private static double[] Fit(FittingMethodAdapter method, double[] x, double[] y, out double squareError)
        {
            // Every point gets weight 1, so no point counts more than another.
            var weights = new double[x.Length];
            for (int i = 0; i < weights.Length; i++)
                weights[i] = 1;
            // Pinning keeps the arrays from moving while their addresses are in use. The finally
            // block frees all three handles even if PerformFit throws.
            GCHandle xPin = GCHandle.Alloc(x, GCHandleType.Pinned);
            GCHandle yPin = GCHandle.Alloc(y, GCHandleType.Pinned);
            GCHandle wPin = GCHandle.Alloc(weights, GCHandleType.Pinned);
            try
            {
                int count;
                IntPtr coefsPointer;
                method.PerformFit(x.Length, xPin.AddrOfPinnedObject(), yPin.AddrOfPinnedObject(), wPin.AddrOfPinnedObject(),
                    out count, out coefsPointer, out squareError);
                // count, returned by PerformFit, sizes the managed copy. The copy must be made
                // before the native block is freed.
                var coefs = new double[count];
                Marshal.Copy(coefsPointer, coefs, 0, count);
                // The host owns the returned block.
                Marshal.FreeCoTaskMem(coefsPointer);
                return coefs;
            }
            finally
            {
                xPin.Free();
                yPin.Free();
                wPin.Free();
            }
        }

        private static double Value(FittingMethodAdapter method, double[] coefs, double x, bool derivative = false)
        {
            // The coefficients are pinned only for this one call. coefs.Length tells the method
            // how many to read.
            GCHandle pin = GCHandle.Alloc(coefs, GCHandleType.Pinned);
            try
            {
                double result;
                if (derivative)
                    method.CalcDerivative(coefs.Length, pin.AddrOfPinnedObject(), x, out result);
                else
                    method.CalcValue(coefs.Length, pin.AddrOfPinnedObject(), x, out result);
                return result;
            }
            finally
            {
                pin.Free();
            }
        }

        private static double[] SmileValues()
        {
            // Smile values in the same order as Strikes, so each y lines up with its x.
            return Array.ConvertAll(Strikes, Smile);
        }

        [Test]
        public void PolynomialFitThroughASmileGivesItsValuesAndSlopes()
        {
            var method = new PolynomialApproximationWrapper();
            double squareError;
            double[] coefs = Fit(method, Strikes, SmileValues(), out squareError);

            // Degree 2: three coefficients plus the shift and scale of the strikes.
            Assert.AreEqual(5, coefs.Length);
            // The smile is itself quadratic, so a degree-2 fit reproduces it and the square error
            // is zero up to rounding.
            Assert.AreEqual(0, squareError, 1e-12);
            // The host reads the curve later, possibly through another instance.
            var reader = new PolynomialApproximationWrapper();
            Assert.AreEqual(Smile(103), Value(reader, coefs, 103), 1e-10);
            // Expected slope at 103 is 2 * 0.00005 * 3 = 0.0003.
            Assert.AreEqual(0.0003, Value(reader, coefs, 103, true), 1e-10);
        }

        [Test]
        public void EveryMethodFollowsTheSmileWithMatchingDerivative()
        {
            FittingMethodAdapter[] methods =
            {
                new ChebyshevApproximationWrapper(), new PolynomialApproximationWrapper(),
                new NonnegativePolynomialApproximationWrapper(), new HyperbolicApproximationWrapper(),
                new ExponentialApproximationWrapper(), new ReciprocalApproximationWrapper()
            };
            foreach (FittingMethodAdapter method in methods)
            {
                string name;
                // The name only labels assertion failures.
                method.GetMethodName(0, out name);
                // Parameter 0 is set to 3 for every method. For the polynomial wrapper this gives
                // six coefficients, as ParametersAndPointersAreChecked shows.
                method.SetParmValue(0, 3);
                double squareError;
                double[] coefs = Fit(method, Strikes, SmileValues(), out squareError);

                foreach (double strike in new[] { 87.5, 100, 112.5 })
                {
                    // Value tolerance 2e-3 lets the non-polynomial shapes miss the smile slightly.
                    // The derivative check below is tighter because it compares each curve only
                    // with itself.
                    Assert.AreEqual(Smile(strike), Value(method, coefs, strike), 2e-3, name + " value");
                    // Central difference: values at 1e-4 on each side, divided by the 2e-4 span.
                    double slope = (Value(method, coefs, strike + 1e-4) - Value(method, coefs, strike - 1e-4)) / 2e-4;
                    Assert.AreEqual(slope, Value(method, coefs, strike, true), 1e-6, name + " derivative");
                }
            }
        }

        [Test]
        public void ParametersAndPointersAreChecked()
        {
            var method = new PolynomialApproximationWrapper();
            method.SetParmValue(0, 3);
            int count;
            method.GetCoefsNo(Strikes.Length, out count);
            // 6 = 3 + 1 coefficients plus the shift and scale, matching the 5 of the first test at
            // degree 2.
            Assert.AreEqual(6, count);

            // 13 is refused for parameter 0, and setting parameter 1 is refused too. The error
            // text afterwards names the method.
            Assert.Throws<ArgumentException>(() => method.SetParmValue(0, 13));
            Assert.Throws<ArgumentException>(() => method.SetParmValue(1, 1));
            string error;
            method.GetLastErrorDescription(out error);
            StringAssert.Contains("Polynomial", error);

            double squareError;
            // Zero pointers for x, y and weights are refused even with a count of 3.
            Assert.Throws<ArgumentException>(() => method.PerformFit(3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero,
                out count, out _, out squareError));
        }
    }
}
