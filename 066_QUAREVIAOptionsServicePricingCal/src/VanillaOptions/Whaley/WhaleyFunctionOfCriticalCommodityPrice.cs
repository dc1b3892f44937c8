/*
 * Defines the equation whose root is the critical commodity price, the spot where the approximate
 * American value meets the exercise value, together with its slope for a Newton solver. Accept
 * copies the inputs and precomputes the carry and volatility terms and 1/q. After that,
 * CalculateValue and CalculateDerivative take a trial spot s.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Whaley
{
    internal sealed class WhaleyFunctionOfCriticalCommodityPrice : IDifferentiableFunction1D
    {
        private readonly VanillaPricingInput _inputData;
        private readonly BlackScholesModel _bsModel;
        private readonly CumulativeNormalDistribution _cnd;
        private double _eToBRT;
        private double _vSqrtT;
        private double _oneDivQ;
        private double _optionTypeAdjustment;
        private double _bDivVSqrtTSubHalfOfVSqrtT;

        public WhaleyFunctionOfCriticalCommodityPrice(CumulativeNormalDistribution cnd)
        {
            _inputData = new VanillaPricingInput();
            _bsModel = new BlackScholesModel();
            _cnd = cnd;
        }

        public void Accept(VanillaPricingInput inData, double q)
        {
            // The inputs are copied so the caller can keep changing its own object. CalculateValue
            // later overwrites only the copy's UnderlyingPrice.
            _inputData.DeepCopy(inData);
            double interestRate = inData.InterestRate;
            double t = inData.TimeToExpiration;

            double b = CostOfCarryRate.Calculate(inData.UnderlyingType, interestRate, inData.DividendYield, inData.ForeignInterestRate);
            _eToBRT = Math.Exp((b - interestRate) * t);
            _vSqrtT = inData.Volatility * Math.Sqrt(t);

            _bDivVSqrtTSubHalfOfVSqrtT = b * t / _vSqrtT + 0.5 * _vSqrtT;

            if (inData.OptionType == OptionType.Call)
            {
                _optionTypeAdjustment = +1.0;
            }
            else
            {
                _optionTypeAdjustment = -1.0;
            }

            // q is stored inverted, so a zero q would make this factor infinite.
            _oneDivQ = 1.0 / q;
        }

        #region IDifferentiableFunction Members

        public double CalculateValue(double s)
        {
            _inputData.UnderlyingPrice = s;
            _bsModel.Accept(_inputData);
            double d1 = Math.Log(s / _inputData.Strike) / _vSqrtT + _bDivVSqrtTSubHalfOfVSqrtT;
            double n = _cnd.Calculate(_optionTypeAdjustment * d1);
            // For a call, f(s) = s − X − c(s) − (s/q)(1 − e^((b−r)T)N(d1)). For a put the signs
            // flip, and the root is where X − s equals the put value plus the premium term.
            return s - _optionTypeAdjustment * _bsModel.CalculateTheoV() - s * _oneDivQ * (1.0 - _eToBRT * n) - _inputData.Strike;
        }

        public double CalculateDerivative(double s)
        {
            double d1 = Math.Log(s / _inputData.Strike) / _vSqrtT + _bDivVSqrtTSubHalfOfVSqrtT;
            double nd1 = NormalDistribution.CalculateValue(_optionTypeAdjustment * d1);
            double n = _cnd.Calculate(_optionTypeAdjustment * d1);
            // The analytic slope of CalculateValue, used by the Newton steps. It reuses d1 and
            // does not re-accept the Black-Scholes model.
            return 1.0 - _eToBRT * n * (1.0 - _oneDivQ) - _oneDivQ * (1.0 - _optionTypeAdjustment *
                _eToBRT * nd1 / _vSqrtT);
        }
        #endregion
    }
}
