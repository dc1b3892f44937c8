/*
 * Evaluates closed-form price, delta and gamma from the same inputs l, x, p_tau, p_t, sigma_p and
 * h. The price uses the supplied CumulativeNormalDistribution. Delta and gamma also call
 * NormalDistribution.CalculateValue. Only price and delta depend on the option type; gamma takes
 * no type.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions
{
    static class InterestRateModelsHelper
    {
        public static double CalculateTheoV(CumulativeNormalDistribution cnd, OptionType optionType, double l, double x, double p_tau, double p_t, double sigma_p, double h)
        {
            if (optionType == OptionType.Call)
            {
                double Nh = cnd.Calculate(h);
                double Nh_sigmaP = cnd.Calculate(h - sigma_p);
                // Call value: l·p_tau·N(h) − x·p_t·N(h − sigma_p).
                return l * p_tau * Nh - x * p_t * Nh_sigmaP;
            }
            else
            {
                double Nmh = cnd.Calculate(-h);
                double Nmh_sigmaP = cnd.Calculate(-h + sigma_p);
                // Put value: x·p_t·N(−h + sigma_p) − l·p_tau·N(−h), which mirrors the call with
                // negated arguments.
                return x * p_t * Nmh_sigmaP - l * p_tau * Nmh;
            }
        }

        public static double CalculateDelta(CumulativeNormalDistribution cnd, OptionType optionType, double l, double x, double p_tau, double p_t, double sigma_p, double h)
        {
            double NphA = NormalDistribution.CalculateValue(h);

            double NphA_sP = NormalDistribution.CalculateValue(h - sigma_p);

            double Nmh_sP = cnd.Calculate(h - sigma_p);

            // The call delta is computed first; the cnd value here is N(h − sigma_p), despite its
            // name.
            double delta = x * NphA_sP/sigma_p  -  x*Nmh_sP  -  l*p_tau*NphA/(sigma_p*p_t);
            
            if (optionType == OptionType.Put)
            {
                // Put delta is the call expression shifted by x, so the two deltas always differ
                // by exactly x.
                delta += x;
            }
            return delta;
        }

        public static double CalculateGamma(double l, double x, double p_tau, double p_t, double sigma_p, double h)
        {
            double NphA = NormalDistribution.CalculateValue(h);

            double NphA_sP = NormalDistribution.CalculateValue(h - sigma_p);

            // Divides by sigma_p and p_t, so zero in either gives an infinite or NaN result.
            double gamma = l*p_tau*NphA/(sigma_p*p_t*p_t)*(1 - h/sigma_p)  +  x*NphA_sP*h/(sigma_p*sigma_p*p_t);

            return gamma;
        }
    }
}
