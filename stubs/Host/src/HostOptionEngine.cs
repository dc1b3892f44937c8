// Stand-in for the native host application (not part of this code and not rebuilt): the host's option
// engine, which prices the options of its market data with the option pricing models (part 103) as the
// host does: it creates a model, sets its inputs and asks for the outputs.

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// What the option engine computes for an option at its underlying's last price: the theoretical
    /// value, its Greeks, the quotes (the theoretical value rounded to the tick, bid and ask a tick
    /// around it) and the implied volatility of that price, with the inputs it priced with.
    /// </summary>
    public sealed class HostOptionValues
    {
        public double UnderlyingPrice { get; internal set; }
        public double Volatility { get; internal set; }
        public double InterestRate { get; internal set; }
        public int DaysToExpiration { get; internal set; }
        public double TheoreticalValue { get; internal set; }
        public double Delta { get; internal set; }
        public double Gamma { get; internal set; }
        public double Vega { get; internal set; }
        public double Theta { get; internal set; }
        public double Rho { get; internal set; }
        public double Last { get; internal set; }
        public double Bid { get; internal set; }
        public double Ask { get; internal set; }
        public double ImpliedVolatility { get; internal set; }
    }

    /// <summary>
    /// Prices options on futures with Black's model (<see cref="BlackModelWrapper"/>) at one
    /// volatility and interest rate.
    /// </summary>
    public sealed class HostOptionEngine
    {
        private readonly object _sync = new object();
        private readonly BlackModelWrapper _model = new BlackModelWrapper();

        /// <summary>
        /// Creates the engine that prices with the given volatility and interest rate (fractions of 1).
        /// </summary>
        public HostOptionEngine(double volatility, double interestRate)
        {
            Volatility = volatility;
            InterestRate = interestRate;
        }

        public double Volatility { get; private set; }

        public double InterestRate { get; private set; }

        /// <summary>
        /// Prices the option at its underlying's last price with the days from
        /// <paramref name="today"/> to its expiry.
        /// </summary>
        public HostOptionValues Price(HostInstrument option, HostInstrument underlying, DateTime today)
        {
            QUAREVIAUtils.VerifyArgument(option != null && option.IsOption, "An option is needed.");
            QUAREVIAUtils.VerifyArgumentNotNull(underlying, "underlying");

            int days = Math.Max(0, (int)(option.Expiry.Date - today.Date).TotalDays);
            var values = new HostOptionValues
            {
                UnderlyingPrice = underlying.Last, Volatility = Volatility, InterestRate = InterestRate, DaysToExpiration = days,
            };

            lock (_sync)
            {
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_IS_CALL, option.IsCall ? 1 : 0);
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_STRIKE_PRICE, option.Strike);
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_UNDER_PRICE, underlying.Last);
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_DAYS_TO_EXP, days);
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_INTEREST_RATE, InterestRate);
                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_VOLATILITY, Volatility);

                values.TheoreticalValue = calculate(eOptionModelOutputType.OUTPUT_TYPE_THEO_VALUE);
                values.Delta = calculate(eOptionModelOutputType.OUTPUT_TYPE_DELTA);
                values.Gamma = calculate(eOptionModelOutputType.OUTPUT_TYPE_GAMMA);
                values.Vega = calculate(eOptionModelOutputType.OUTPUT_TYPE_VEGA);
                values.Theta = calculate(eOptionModelOutputType.OUTPUT_TYPE_THETA);
                values.Rho = calculate(eOptionModelOutputType.OUTPUT_TYPE_RHO);

                double tick = option.TickSize > 0 ? option.TickSize : underlying.TickSize;
                values.Last = Math.Round(Math.Round(values.TheoreticalValue / tick) * tick, 6);
                values.Bid = Math.Round(Math.Max(0, values.Last - tick), 6);
                values.Ask = Math.Round(values.Last + tick, 6);

                _model.SetInputValue(eOptionModelInputType.INPUT_TYPE_OPTION_PRICE, values.Last);
                values.ImpliedVolatility = calculate(eOptionModelOutputType.OUTPUT_TYPE_IMP_VOL);
            }

            return values;
        }

        private double calculate(eOptionModelOutputType output)
        {
            double value;
            _model.CalcOutputValue(output, out value);
            return value;
        }
    }
}
