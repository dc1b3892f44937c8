/*
 * Reference formulas that the pricing tests compare model outputs against. N and n are the
 * standard normal distribution and density. D1 feeds Price, which gives the generalized
 * Black-Scholes value with cost of carry b. NormalModelPrice gives the discounted value under the
 * normal model.
 */
using System;
using MathNet.Numerics.Distributions;

namespace Pricing.Tests
{
    /// <summary>
    /// Textbook closed forms the models are checked against (generalized Black-Scholes with cost
    /// of carry b, and the normal model).
    /// </summary>
    internal static class ClosedForm
    {
        public static double N(double x)
        {
            return Normal.CDF(0, 1, x);
        }

        public static double n(double x)
        {
            return Normal.PDF(0, 1, x);
        }

        public static double D1(double s, double k, double t, double b, double v)
        {
            // t is in years. With t = 0 or v = 0 the denominator is zero.
            return (Math.Log(s / k) + (b + v * v / 2) * t) / (v * Math.Sqrt(t));
        }

        public static double Price(bool call, double s, double k, double t, double r, double b, double v)
        {
            double d1 = D1(s, k, t, b, v);
            double d2 = d1 - v * Math.Sqrt(t);
            // carry is e^((b-r)t). b = r gives 1, as for a stock without dividends; b = 0 gives
            // e^(-rt), as for futures.
            double carry = Math.Exp((b - r) * t);
            double discount = Math.Exp(-r * t);
            // The put uses N(-d1) and N(-d2), so call minus put equals s*carry - k*discount.
            return call
                ? s * carry * N(d1) - k * discount * N(d2)
                : k * discount * N(-d2) - s * carry * N(-d1);
        }

        public static double NormalModelPrice(bool call, double f, double k, double t, double r, double v)
        {
            // d is the forward's distance from the strike in standard deviations v*sqrt(t). No
            // logarithm is taken, so f and k may be zero or negative.
            double d = (f - k) / (v * Math.Sqrt(t));
            double intrinsic = call ? (f - k) * N(d) : (k - f) * N(-d);
            return Math.Exp(-r * t) * (intrinsic + v * Math.Sqrt(t) * n(d));
        }
    }
}
