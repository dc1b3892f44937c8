/*
 * Prices single-barrier European options with an optional rebate in closed form, by adding and
 * subtracting six standard terms, A to F. Accept copies a VanillaBarrierPricingInput into fields.
 * Calculate, or one of the CalculateBy methods, then passes four market values to calculateTheoV,
 * which works out the cost of carry, mu and the discount factors once. That method picks a group
 * by whether the strike is above the barrier, then by call or put, then by barrier type, and each
 * case sums the terms it needs. The x, y and z helpers supply the normal-distribution arguments to
 * those terms.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using System;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier
{
    internal sealed class VanillaBarrierTheoVCalculator : ITheoVCalculator<VanillaBarrierPricingInput>
    {
        /// <summary>
        /// phi (+1 call, -1 put) flips the sign of the payoff in terms A to D. eta (+1 down, -1 up)
        /// flips the arguments of N. PHI_CALL equals ETA_DOWN and PHI_PUT equals ETA_UP, so passing
        /// a PHI constant in an eta slot gives the same number.
        /// </summary>
        private const int PHI_CALL = 1;
        private const int PHI_PUT = -1;
        private const int ETA_DOWN = 1;
        private const int ETA_UP = -1;

        /// <summary>
        /// These fields are filled only by Accept and read by every term method. Only the four
        /// values exposed by getters can be replaced per call.
        /// </summary>
        private Domain.Data.OptionType _optionType;
        private double _underlyingPrice;
        private UnderlyingType _underlyingType;
        private double _dividendYield;
        private double _foreignInterestRate;
        private double _strike;
        private double _timeToExpiration;
        private double _volatility;
        private double _interestRate;
        private BarrierType _barrierType;
        private double _barrierValue;
        private double _rebate;

        private CumulativeNormalDistribution _cnd;

        public VanillaBarrierTheoVCalculator(CumulativeNormalDistribution cnd)
        {
            CumulativeNormalDistribution = cnd;
        }

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
        }

        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
        }

        public double InterestRate
        {
            get { return _interestRate; }
        }

        public double Volatility
        {
            get { return _volatility; }
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get { return _cnd; }
            // A null distribution is rejected here. The constructor assigns through this setter,
            // so it gets the same check.
            set { _cnd = ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution"); }
        }

        /// <summary>
        /// Takes a value snapshot of every input. Strike, barrier, rebate, dividend and foreign
        /// rate stay fixed for all later CalculateBy calls until the next Accept.
        /// </summary>
        public void Accept(VanillaBarrierPricingInput inData)
        {
            ArgumentVerifier.IsNotNull(inData, "inData");

            _optionType = inData.OptionType;
            _barrierType = inData.BarrierType;
            
            _interestRate = inData.InterestRate;
            _dividendYield = inData.DividendYield;
            _foreignInterestRate = inData.ForeignInterestRate;
            _underlyingPrice = inData.UnderlyingPrice;
            _underlyingType = inData.UnderlyingType;

            _strike = inData.Strike;
            _timeToExpiration = inData.TimeToExpiration;
            _volatility = inData.Volatility;
            _barrierValue = inData.BarrierValue;
            _rebate = inData.Rebate;
        }

        /// <summary>
        /// Calculate and the four CalculateBy methods all call calculateTheoV. Each CalculateBy
        /// method replaces only its named argument.
        /// </summary>
        public double Calculate()
        {
            return calculateTheoV(_underlyingPrice, _volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByUnderlyingPrice(double underlyingPrice)
        {
            return calculateTheoV(underlyingPrice, _volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByVolatility(double volatility)
        {
            return calculateTheoV(_underlyingPrice, volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByTimeToExpiration(double timeToExpiration)
        {
            return calculateTheoV(_underlyingPrice, _volatility, timeToExpiration, _interestRate);
        }

        public double CalculateByInterestRate(double interestRate)
        {
            return calculateTheoV(_underlyingPrice, _volatility, _timeToExpiration, interestRate);
        }

        /// <summary>
        /// Shared factors are computed once here and passed down, so the term methods never
        /// recompute the cost of carry or the discounting.
        /// </summary>
        private double calculateTheoV(double underlyingPrice, double volatility, double timeToExpiration,
            double interestRate)
        {
            double costOfCarryRate = CostOfCarryRate.Calculate(_underlyingType, interestRate, _dividendYield,
                _foreignInterestRate);
            // mu = b/sigma^2 - 1/2. Example: b = 0.05 and sigma = 0.25 give 0.05 / 0.0625 - 0.5 =
            // 0.3. A volatility of 0 makes this division infinite.
            double mu = (costOfCarryRate/(volatility*volatility)) - 0.5;
            // eOfBRT = e^((b-r)t) scales the underlying leg; it is 1 when b equals r. eOfRT =
            // e^(-rt) discounts the strike and the rebate paid at expiry.
            double eOfBRT = Math.Exp((costOfCarryRate - interestRate)*timeToExpiration);
            double eOfRT = Math.Exp(-interestRate*timeToExpiration);
            // sigmaSqrtT divides every x, y and z value, so a zero time or volatility gives
            // infinite or NaN arguments.
            double sigmaSqrtT = volatility*Math.Sqrt(timeToExpiration);
            // The test is strict: a strike equal to the barrier uses the second group of formulas
            // below.
            if (_strike > _barrierValue)
            {
                switch (_optionType)
                {
                    case Domain.Data.OptionType.Call:
                        return calculateAboveBarrierCallValue(interestRate, volatility, underlyingPrice,
                            sigmaSqrtT, eOfBRT, eOfRT, mu);
                    case Domain.Data.OptionType.Put:
                        return calculateAboveBarrierPutValue(interestRate, volatility, underlyingPrice, sigmaSqrtT,
                            eOfBRT, eOfRT, mu);
                    default:
                        // Reached only for an option type that is neither Call nor Put.
                        throw new InvalidOperationException(string.Format("Unknown Option Type {0}", _optionType));
                }
            }
            switch (_optionType)
            {
                case Domain.Data.OptionType.Call:
                    return calculateBelowBarrierCallValue(interestRate, volatility, underlyingPrice, sigmaSqrtT, eOfBRT,
                        eOfRT, mu);
                case Domain.Data.OptionType.Put:
                    return calculateBelowBarrierPutValue(interestRate, volatility, underlyingPrice, sigmaSqrtT, eOfBRT,
                        eOfRT, mu);
                default:
                    throw new InvalidOperationException(string.Format("Unknown Option Type {0}", _optionType));
            }
        }

        /// <summary>
        /// For a strike above the barrier: DownAndIn = C + E, DownAndOut = A - C + F, UpAndIn = A +
        /// E, UpAndOut = F. Only the x and y values a case uses are computed.
        /// </summary>
        private double calculateAboveBarrierCallValue(double interestRate, double volatility, double underlyingPrice,
            double sigmaSqrtT, double eOfBRT, double eOfRT, double mu)
        {
            double underlyingPriceSigmaSqrtT;
            double lambda;
            double x1;
            double x2;
            double y1;
            double y2;
            double z;
            switch (_barrierType)
            {
                case BarrierType.DownAndIn:
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    // Despite its name, this variable holds the C term.
                    underlyingPriceSigmaSqrtT = calculateC(PHI_CALL, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT,
                        eOfRT, mu, y1);
                    return underlyingPriceSigmaSqrtT + calculateE(ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.DownAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateA(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateC(PHI_CALL, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) +
                        calculateF(ETA_DOWN, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                case BarrierType.UpAndIn:
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateA(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) +
                        calculateE(ETA_UP, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.UpAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    // Only the rebate term remains, so a zero rebate gives a value of 0 here.
                    return calculateF(ETA_UP, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                default:
                    throw new InvalidOperationException(string.Format("Unknown barrier type {0}", _barrierType));
            }
        }

        /// <summary>
        /// Put with strike above barrier: DownAndIn = B - C + D + E, DownAndOut = A - B + C - D +
        /// F, UpAndIn = A - B + D + E, UpAndOut = B - D + F.
        /// </summary>
        private double calculateAboveBarrierPutValue(double interestRate, double volatility, double underlyingPrice,
            double sigmaSqrtT, double eOfBRT, double eOfRT, double mu)
        {
            double lambda;
            double x1;
            double x2;
            double y1;
            double y2;
            double z;
            switch (_barrierType)
            {
                case BarrierType.DownAndIn:
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateB(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) -
                        calculateC(PHI_PUT, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) +
                        calculateD(PHI_PUT, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateE(ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);

                case BarrierType.DownAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateA(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateB(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) +
                        calculateC(PHI_PUT, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) -
                        calculateD(PHI_PUT, ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateF(ETA_DOWN, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                // PHI_PUT is passed in the eta slots of D and E; its value -1 is the same as
                // ETA_UP. The same happens in UpAndOut below.
                case BarrierType.UpAndIn:
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateA(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateB(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) +
                        calculateD(PHI_PUT, PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateE(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.UpAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateB(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) -
                        calculateD(PHI_PUT, PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateF(PHI_PUT, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                default:
                    throw new InvalidOperationException(string.Format("Unknown barrier type {0}", _barrierType));
            }
        }

        /// <summary>
        /// Call with strike at or below barrier: DownAndIn = A - B + D + E, DownAndOut = B - D + F,
        /// UpAndIn = B - C + D + E, UpAndOut = A - B + C - D + F.
        /// </summary>
        private double calculateBelowBarrierCallValue(double interestRate, double volatility, double underlyingPrice,
            double sigmaSqrtT, double eOfBRT, double eOfRT, double mu)
        {
            double lambda;
            double x1;
            double x2;
            double y1;
            double y2;
            double z;
            switch (_barrierType)
            {
                // PHI_CALL fills the eta slots of D and E here and in DownAndOut; its value +1 is
                // the same as ETA_DOWN.
                case BarrierType.DownAndIn:
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateA(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateB(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) +
                        calculateD(PHI_CALL, PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateE(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.DownAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateB(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) -
                        calculateD(PHI_CALL, PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateF(PHI_CALL, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                case BarrierType.UpAndIn:
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateB(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) -
                        calculateC(PHI_CALL, ETA_UP, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) +
                        calculateD(PHI_CALL, ETA_UP, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateE(ETA_UP, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.UpAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateA(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateB(PHI_CALL, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x2) +
                        calculateC(PHI_CALL, ETA_UP, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) -
                        calculateD(PHI_CALL, ETA_UP, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y2) +
                        calculateF(ETA_UP, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                default:
                    throw new InvalidOperationException(string.Format("Unknown barrier type {0}", _barrierType));
            }
        }

        /// <summary>
        /// Put with strike at or below barrier: DownAndIn = A + E, DownAndOut = F, UpAndIn = C + E,
        /// UpAndOut = A - C + F.
        /// </summary>
        private double calculateBelowBarrierPutValue(double interestRate, double volatility, double underlyingPrice,
            double sigmaSqrtT, double eOfBRT, double eOfRT, double mu)
        {
            double lambda;
            double x1;
            double x2;
            double y1;
            double y2;
            double z;
            switch (_barrierType)
            {
                case BarrierType.DownAndIn:
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateA(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) +
                        calculateE(ETA_DOWN, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.DownAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return calculateF(ETA_DOWN, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                // PHI_PUT fills the eta slots of C and E here and in UpAndOut; its value -1 is the
                // same as ETA_UP.
                case BarrierType.UpAndIn:
                    x2 = calculateX2(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    y2 = calculateY2(underlyingPrice, sigmaSqrtT, mu);
                    return
                        calculateC(PHI_PUT, PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) +
                        calculateE(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfRT, mu, x2, y2);
                case BarrierType.UpAndOut:
                    lambda = calculateLambda(interestRate, volatility, mu);
                    x1 = calculateX1(underlyingPrice, sigmaSqrtT, mu);
                    y1 = calculateY1(underlyingPrice, sigmaSqrtT, mu);
                    z = calculateZ(underlyingPrice, sigmaSqrtT, lambda);
                    return
                        calculateA(PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, x1) -
                        calculateC(PHI_PUT, PHI_PUT, underlyingPrice, sigmaSqrtT, eOfBRT, eOfRT, mu, y1) +
                        calculateF(PHI_PUT, underlyingPrice, sigmaSqrtT, mu, lambda, z);
                default:
                    throw new InvalidOperationException(string.Format("Unknown barrier type {0}", _barrierType));
            }
        }

        /// <summary>
        /// A is the plain Black-Scholes-style value with x1: phi*S*e^((b-r)t)*N(phi*x1) -
        /// phi*K*e^(-rt)*N(phi*x1 - phi*sigma*sqrt(t)). With phi = -1 both N arguments flip sign,
        /// which gives the put form.
        /// </summary>
        private double calculateA(int phi, double underlyingPrice, double sigmaSqrtT, double eOfBRT, double eOfRT,
            double x1)
        {
            double value = phi*x1;
            return phi*underlyingPrice*eOfBRT*_cnd.Calculate(value) -
                   phi*_strike*eOfRT*_cnd.Calculate(value - phi*sigmaSqrtT);
        }

        /// <summary>
        /// B has the same shape as A but uses x2, which measures the distance to the barrier
        /// instead of the strike.
        /// </summary>
        private double calculateB(int phi, double underlyingPrice, double sigmaSqrtT, double eOfBRT, double eOfRT,
            double x2)
        {
            double value = phi*x2;

            return phi*underlyingPrice*eOfBRT*_cnd.Calculate(value) -
                   phi*_strike*eOfRT*_cnd.Calculate(value - phi*sigmaSqrtT);
        }

        /// <summary>
        /// C is the reflected term. ratio = H/S, raised to 2mu and then multiplied by the ratio
        /// twice, so the underlying leg carries (H/S)^(2mu+2). Example: H = 90, S = 100, mu = 0.3
        /// gives 0.9^0.6 ≈ 0.9387, and times 0.81 ≈ 0.7604.
        /// </summary>
        private double calculateC(int phi, int eta, double underlyingPrice, double sigmaSqrtT, double eOfBRT,
            double eOfRT, double mu, double y1)
        {
            double underlyingPriceBarrierRatio = _barrierValue/underlyingPrice;
            double barrierRatioPowCoefficient = phi*Math.Pow(underlyingPriceBarrierRatio, mu + mu);
            double value = eta*y1;
            return
                underlyingPrice*eOfBRT*barrierRatioPowCoefficient*underlyingPriceBarrierRatio*underlyingPriceBarrierRatio*
                _cnd.Calculate(value) - _strike*eOfRT*barrierRatioPowCoefficient*_cnd.Calculate(value - eta*sigmaSqrtT);
        }

        /// <summary>
        /// D is identical to C except that it evaluates N at eta*y2 instead of eta*y1.
        /// </summary>
        private double calculateD(int phi, int eta, double underlyingPrice, double sigmaSqrtT, double eOfBRT,
            double eOfRT, double mu, double y2)
        {
            double underlyingPriceBarrierRatio = _barrierValue/underlyingPrice;
            double barrierRatioPowCoefficient = phi*Math.Pow(underlyingPriceBarrierRatio, mu + mu);
            double value = eta*y2;
            return
                underlyingPrice*eOfBRT*barrierRatioPowCoefficient*underlyingPriceBarrierRatio*underlyingPriceBarrierRatio*
                _cnd.Calculate(value) - _strike*eOfRT*barrierRatioPowCoefficient*_cnd.Calculate(value - eta*sigmaSqrtT);
        }

        /// <summary>
        /// E values the rebate paid at expiry, discounted by eOfRT. N is evaluated at eta*x2 and
        /// eta*y2, each shifted by eta*sigma*sqrt(t). A zero rebate makes it 0.
        /// </summary>
        private double calculateE(int eta, double underlyingPrice, double sigmaSqrtT, double eOfRT, double mu, double x2,
            double y2)
        {
            double underlyingPriceBarrierRatio = _barrierValue/underlyingPrice;
            double sigmaSqrtTEta = eta*sigmaSqrtT;
            return _rebate*eOfRT*(_cnd.Calculate(eta*x2 - sigmaSqrtTEta) -
                                   Math.Pow(underlyingPriceBarrierRatio, (mu + mu))*
                                   _cnd.Calculate(eta*y2 - sigmaSqrtTEta));
        }

        /// <summary>
        /// F values the rebate without eOfRT, using the powers (H/S)^(mu+lambda) and
        /// (H/S)^(mu-lambda). A zero rebate makes it 0.
        /// </summary>
        private double calculateF(int eta, double underlyingPrice, double sigmaSqrtT, double mu, double lambda, double z)
        {
            double underlyingPriceBarrierRatio = _barrierValue/underlyingPrice;
            double value = eta*z;
            return _rebate*(Math.Pow(underlyingPriceBarrierRatio, mu + lambda)*
                             _cnd.Calculate(value) + Math.Pow(underlyingPriceBarrierRatio, mu - lambda)*
                             _cnd.Calculate(value - 2*eta*lambda*sigmaSqrtT));
        }

        /// <summary>
        /// x1 uses log(S/K) and is shifted by (1 + mu)*sigma*sqrt(t), as are x2, y1 and y2 below.
        /// </summary>
        private double calculateX1(double underlyingPrice, double sigmaSqrtT, double mu)
        {
            return Math.Log(underlyingPrice/_strike)/sigmaSqrtT + (1 + mu)*sigmaSqrtT;
        }

        /// <summary>
        /// x2 uses log(S/H), with the barrier in the place of the strike.
        /// </summary>
        private double calculateX2(double underlyingPrice, double sigmaSqrtT, double mu)
        {
            return Math.Log(underlyingPrice/_barrierValue)/sigmaSqrtT + (1 + mu)*sigmaSqrtT;
        }

        /// <summary>
        /// y1 uses log(H^2/(S*K)), the underlying reflected across the barrier.
        /// </summary>
        private double calculateY1(double underlyingPrice, double sigmaSqrtT, double mu)
        {
            return Math.Log(_barrierValue*_barrierValue/(underlyingPrice*_strike))/sigmaSqrtT +
                    (1 + mu)*sigmaSqrtT;
        }

        /// <summary>
        /// y2 uses log(H/S).
        /// </summary>
        private double calculateY2(double underlyingPrice, double sigmaSqrtT, double mu)
        {
            return Math.Log(_barrierValue/underlyingPrice)/sigmaSqrtT + (1 + mu)*sigmaSqrtT;
        }

        /// <summary>
        /// z is shifted by lambda*sigma*sqrt(t) instead of (1 + mu)*sigma*sqrt(t).
        /// </summary>
        private double calculateZ(double underlyingPrice, double sigmaSqrtT, double lambda)
        {
            return Math.Log(_barrierValue/underlyingPrice)/sigmaSqrtT + lambda*sigmaSqrtT;
        }

        /// <summary>
        /// lambda = sqrt(mu^2 + 2r/sigma^2). Example: mu = 0.3, r = 0.05, sigma = 0.25 gives
        /// sqrt(0.09 + 1.6) = 1.3.
        /// </summary>
        private double calculateLambda(double interestRate, double volatility, double mu)
        {
            return Math.Sqrt(mu*mu + 2*interestRate/(volatility*volatility));
        }
    }
}
