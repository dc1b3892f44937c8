using System;
using System.Collections.Generic;
using NUnit.Framework;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Service.VolatilityCalculators;

namespace Pricing.Tests
{
    /// <summary>
    /// Volatility curves by strike: a snapshot curve fitted through quoted points, and the blend of
    /// the settlement curve, moved with the underlying, with the curve of current quotes.
    /// </summary>
    [TestFixture]
    public class VolatilityCurveTests
    {
        private static List<VolatilityPoint> Points(Func<double, double> volatility, params double[] strikes)
        {
            var points = new List<VolatilityPoint>();
            foreach (double strike in strikes)
                points.Add(new VolatilityPoint(strike, volatility(strike)));
            return points;
        }

        private static double Smile(double strike)
        {
            return 0.2 + 0.00005 * (strike - 100) * (strike - 100);
        }

        [Test]
        public void SnapshotCurveFollowsTheQuotedSmile()
        {
            var calculator = new SnapshotVolatilityCalculator(new PolynomialApproximation(2));
            calculator.SetVolatilityPoints(Points(Smile, 80, 90, 100, 110, 120));

            IFunction1D curve = calculator.Calculate();

            Assert.AreEqual(Smile(95), curve.CalculateValue(95), 1e-10);
            Assert.AreEqual(Smile(125), curve.CalculateValue(125), 1e-10);
        }

        [Test]
        public void CurrentQuotesWeighByTickVolumeAgainstTheMovedSettlementCurve()
        {
            // Settlement: 0.30 at strike 100, rising 0.001 a point.
            Func<double, double> settlement = k => 0.3 + 0.001 * (k - 100);
            var calculator = new BourtovVolatilityCalculator(Points(settlement, 90, 100, 110), 100, new PolynomialApproximation(1));

            // Until current quotes come, the settlement curve moves with the underlying: 103 reads it at 97.
            Assert.AreEqual(settlement(97), calculator.Calculate(103).CalculateValue(100), 1e-10);

            calculator.SetCurrentVolatilityPoints(Points(k => 0.25, 95, 100, 105),
                new Dictionary<Strike, double> { { 100, 3 } });
            IFunction1D curve = calculator.Calculate(103);
            // A quoted strike with 3 ticks: three quarters current, one quarter settlement.
            Assert.AreEqual(0.75 * 0.25 + 0.25 * settlement(97), curve.CalculateValue(100), 1e-10);
            // A strike without ticks keeps the settlement curve alone.
            Assert.AreEqual(settlement(92), curve.CalculateValue(95), 1e-10);

            // A new quote at a known strike replaces it and brings its ticks.
            calculator.UpdateCurrentVolatilityPoint(new VolatilityPoint(95, 0.25), 1);
            Assert.AreEqual(0.5 * 0.25 + 0.5 * settlement(92), calculator.Calculate(103).CalculateValue(95), 1e-10);
        }

        [Test]
        public void NegativeStrikeWeightsAreRefused()
        {
            var calculator = new SnapshotVolatilityCalculator(new PolynomialApproximation(2));

            Assert.Throws<ArgumentException>(() => calculator.StrikeWeights = new Dictionary<Strike, double> { { 100, -1 } });
            Assert.Throws<InvalidOperationException>(() => calculator.Calculate());
        }
    }
}
