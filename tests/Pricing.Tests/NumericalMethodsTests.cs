/*
 * Checks the equation solvers and central differences against functions with known answers: a
 * cubic with one real root, and a falling line. BrentSolver, NewtonSafeSolver and BisectionSolver
 * take a MonotonicBracketingStrategy, while NewtonSolver works from the guess and the derivative
 * alone. Solve takes a guess and an optional right-hand side, so a solver can find x with f(x)
 * equal to a target. With the strategy's last argument at 2, a root at 1 is still found from a
 * guess of 2. The cubic's root near 2.09 is not found that way and ends in
 * BracketNotFoundException.
 */
using System;
using NUnit.Framework;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace Pricing.Tests
{
    /// <summary>
    /// The numerical methods as the pricing code uses them: equation solvers that bracket a root
    /// from a guess, and central differences.
    /// </summary>
    [TestFixture]
    public class NumericalMethodsTests
    {
        /// <summary>
        /// f(x) = x^3 - 2x - 5, whose one real root is 2.0945514815423265.
        /// </summary>
        private sealed class Cubic : IDifferentiableFunction1D
        {
            public double CalculateValue(double x)
            {
                return x * x * x - 2 * x - 5;
            }

            /// <summary>
            /// The exact derivative, used by the Newton solvers. It is zero at x = ±sqrt(2/3).
            /// </summary>
            public double CalculateDerivative(double x)
            {
                return 3 * x * x - 2;
            }
        }

        /// <summary>
        /// Check: 2.0945514815423265^3 - 2*2.0945514815423265 - 5 is about 0.
        /// </summary>
        private const double Root = 2.0945514815423265;

        [Test]
        public void BrentSolverFindsTheRootFromAGuess()
        {
            var solver = new BrentSolver(new MonotonicBracketingStrategy(0.1, 1.6, 0, 100), 1e-8, 100);

            EquationSolvingResult result = solver.Solve(new Cubic(), 1.0);

            // Brent's tolerance also has a relative part of about 6e-8 of the root.
            Assert.IsTrue(result.IsAccuracyReached);
            Assert.AreEqual(Root, result.Root, 2e-7);
        }

        [Test]
        public void EverySolverReachesTheRightHandSide()
        {
            IEquationSolver[] solvers =
            {
                new NewtonSafeSolver(new MonotonicBracketingStrategy(0.1, 1.6, 0, 100), 1e-10, 100),
                new BisectionSolver(new MonotonicBracketingStrategy(0.1, 1.6, 0, 100), 1e-10, 200),
                new NewtonSolver(1e-10, 100)
            };
            foreach (IEquationSolver solver in solvers)
            {
                // x^3 - 2x - 5 = 16 at x = 3.
                EquationSolvingResult result = solver.Solve(new Cubic(), 2.5, 16);
                // The solver's type name labels which one failed.
                Assert.IsTrue(result.IsAccuracyReached, solver.GetType().Name);
                Assert.AreEqual(3, result.Root, 1e-8, solver.GetType().Name);
            }
        }

        /// <summary>
        /// f(x) = 1 - x, falling through its root 1.
        /// </summary>
        private sealed class Falling : IDifferentiableFunction1D
        {
            public double CalculateValue(double x)
            {
                return 1 - x;
            }

            public double CalculateDerivative(double x)
            {
                return -1;
            }
        }

        [Test]
        public void AGuessOnTheUpperBoundOfAFallingFunctionIsBracketed()
        {
            var solver = new BrentSolver(new MonotonicBracketingStrategy(0.1, 1.6, 0, 2), 1e-10, 100);

            // f(2) = -1, so the guess lies on the far side of the root at 1, at the strategy's
            // upper value 2.
            EquationSolvingResult result = solver.Solve(new Falling(), 2.0);

            Assert.IsTrue(result.IsAccuracyReached);
            Assert.AreEqual(1, result.Root, 1e-8);
        }

        [Test]
        public void ARootOutsideTheBoundsIsNotBracketed()
        {
            var solver = new BrentSolver(new MonotonicBracketingStrategy(0.1, 1.6, 0, 2), 1e-10, 100);

            // On [0, 2] the cubic stays negative, for example f(2) = 8 - 4 - 5 = -1, so no sign
            // change can be found.
            Assert.Throws<BracketNotFoundException>(() => solver.Solve(new Cubic(), 1.0));
        }

        [Test]
        public void CentralDifferencesGiveFirstAndSecondDerivatives()
        {
            var differentiation = new CentralDifferentiation();

            // Step 1e-5 for the first derivative and 1e-4 for the second, whose difference formula
            // divides by the step squared.
            Assert.AreEqual(Math.Exp(1), differentiation.CalculateFirstDerivative(Math.Exp, 1, 1e-5), 1e-8);
            // The second derivative of sin x is -sin x, hence the expected -sin(0.5).
            Assert.AreEqual(-Math.Sin(0.5), differentiation.CalculateSecondDerivative(Math.Sin, 0.5, 1e-4), 1e-6);
        }
    }
}
