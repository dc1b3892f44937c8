/*
 * Checks the option model wrappers against the formulas in ClosedForm and against relations
 * between outputs, such as put-call parity and knock-in plus knock-out equalling the vanilla
 * option. SetInputs sets the six inputs most tests need, one SetInputValue call each. Calc reads
 * one output through CalcOutputValue. A wrapper keeps its inputs, so changing one input and
 * calling Calc again reprices with the rest unchanged. Days to expiration are divided by a
 * days-in-year input; the tests rely on 365 when it is not set, so 365 days is t = 1. Parameters
 * are set by code or by list index, and each error case is checked for its own response.
 */
using System;
using System.Runtime.InteropServices;
using NUnit.Framework;
using QUAREVIA.Options.OBVONIA.PricingCalculators;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.AssetOrNothing;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.VanillaBarrier;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Bachelier;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.CoxRossRubinstein;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Whaley;
using Input = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType;
using Output = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelOutputType;

namespace Pricing.Tests
{
    /// <summary>
    /// The option pricing models as the host's option engine uses them: it creates a model
    /// wrapper, sets parameters and inputs one by one, and asks for outputs.
    /// </summary>
    [TestFixture]
    public class PricingModelTests
    {
        /// <summary>
        /// The value the adapter returns in place of a result the model cannot calculate.
        /// </summary>
        private const double NO_CONVERGENCE = -2147483648.0;

        private static void SetInputs<T>(PricingModelAdapter<T> model, bool call, double strike, double underlying,
            double days, double rate, double volatility)
        {
            // The call flag goes in as 1 or 0 because every input is a double. 0.5 is refused, as
            // InputsOutOfRangeAreRefused checks.
            model.SetInputValue(Input.INPUT_TYPE_IS_CALL, call ? 1 : 0);
            model.SetInputValue(Input.INPUT_TYPE_STRIKE_PRICE, strike);
            model.SetInputValue(Input.INPUT_TYPE_UNDER_PRICE, underlying);
            model.SetInputValue(Input.INPUT_TYPE_DAYS_TO_EXP, days);
            model.SetInputValue(Input.INPUT_TYPE_INTEREST_RATE, rate);
            model.SetInputValue(Input.INPUT_TYPE_VOLATILITY, volatility);
        }

        private static double Calc<T>(PricingModelAdapter<T> model, Output output)
        {
            double value;
            // The result comes back by out parameter. Failures arrive either as exceptions or as
            // NO_CONVERGENCE, which Calc passes through unchanged.
            model.CalcOutputValue(output, out value);
            return value;
        }

        [Test]
        public void BlackScholesPricesEuropeanCallAsTheClosedForm()
        {
            var model = new BlackScholesModelWrapper();
            // 365 days at the default year is t = 1. The closed form below uses b = r = 0.05,
            // plain Black-Scholes on a stock.
            SetInputs(model, true, 100, 100, 365, 0.05, 0.2);

            double d1 = ClosedForm.D1(100, 100, 1, 0.05, 0.2);
            // d2 = d1 - v*sqrt(t), which is d1 - 0.2 because t = 1.
            double d2 = d1 - 0.2;
            double price = ClosedForm.Price(true, 100, 100, 1, 0.05, 0.05, 0.2);
            // The known at-the-money value 10.4506 checks ClosedForm itself before the model is
            // compared with it.
            Assert.AreEqual(10.4506, price, 1e-4);
            Assert.AreEqual(price, Calc(model, Output.OUTPUT_TYPE_THEO_VALUE), 1e-4);
            Assert.AreEqual(ClosedForm.N(d1), Calc(model, Output.OUTPUT_TYPE_DELTA), 1e-6);
            // Gamma is n(d1) / (S v sqrt(t)); with t = 1 that is n(d1) / (100 * 0.2).
            Assert.AreEqual(ClosedForm.n(d1) / (100 * 0.2), Calc(model, Output.OUTPUT_TYPE_GAMMA), 1e-6);
            // Vega is S n(d1) sqrt(t) per unit of volatility, not per percentage point.
            Assert.AreEqual(100 * ClosedForm.n(d1), Calc(model, Output.OUTPUT_TYPE_VEGA), 1e-4);
            // Theta is the derivative by time to expiration.
            Assert.AreEqual(100 * 0.2 * ClosedForm.n(d1) / 2 + 0.05 * 100 * Math.Exp(-0.05) * ClosedForm.N(d2),
                Calc(model, Output.OUTPUT_TYPE_THETA), 1e-4);
            // Rho is K t e^(-rt) N(d2) with K = 100 and t = 1.
            Assert.AreEqual(100 * Math.Exp(-0.05) * ClosedForm.N(d2), Calc(model, Output.OUTPUT_TYPE_RHO), 1e-4);

            // Feeding the theoretical price back as the option price must give back the volatility
            // 0.2 it came from.
            model.SetInputValue(Input.INPUT_TYPE_OPTION_PRICE, price);
            Assert.AreEqual(0.2, Calc(model, Output.OUTPUT_TYPE_IMP_VOL), 1e-4);
        }

        [Test]
        public void PutAndCallKeepParity()
        {
            var model = new BlackScholesModelWrapper();
            // Strike 105 is above the underlying 100. Later only the call flag changes, so the put
            // shares every other input.
            SetInputs(model, true, 105, 100, 365, 0.05, 0.3);
            double call = Calc(model, Output.OUTPUT_TYPE_THEO_VALUE);
            double callDelta = Calc(model, Output.OUTPUT_TYPE_DELTA);

            model.SetInputValue(Input.INPUT_TYPE_IS_CALL, 0);
            double put = Calc(model, Output.OUTPUT_TYPE_THEO_VALUE);

            // With b = r, call - put = S - K e^(-rt) = 100 - 105e^(-0.05), about 0.121.
            Assert.AreEqual(100 - 105 * Math.Exp(-0.05), call - put, 1e-4);
            // Call delta minus put delta is e^((b-r)t), which is 1 here.
            Assert.AreEqual(1, callDelta - Calc(model, Output.OUTPUT_TYPE_DELTA), 1e-6);
            Assert.AreEqual(ClosedForm.Price(false, 100, 105, 1, 0.05, 0.05, 0.3), put, 1e-4);
        }

        [Test]
        public void DaysToExpirationCountInTheGivenYear()
        {
            var model = new BlackScholesModelWrapper();
            SetInputs(model, false, 100, 95, 90, 0.04, 0.25);
            // Set after the days to expiration, so the order of inputs does not matter. With 360
            // days a year, 90 days is t = 0.25, as passed to the closed form.
            model.SetInputValue(Input.INPUT_TYPE_DAYS_IN_YEAR, 360);

            Assert.AreEqual(ClosedForm.Price(false, 95, 100, 0.25, 0.04, 0.04, 0.25),
                Calc(model, Output.OUTPUT_TYPE_THEO_VALUE), 1e-4);
        }

        [Test]
        public void CostOfCarryFollowsTheUnderlyingType()
        {
            // Black: futures, no carry.
            var black = new BlackModelWrapper();
            // The Black model prices with b = 0, as for futures.
            SetInputs(black, true, 100, 102, 365, 0.05, 0.2);
            Assert.AreEqual(ClosedForm.Price(true, 102, 100, 1, 0.05, 0, 0.2),
                Calc(black, Output.OUTPUT_TYPE_THEO_VALUE), 1e-4);
            // With b = 0, d1 and d2 do not depend on r, so rho = -t * price, which is -price at t
            // = 1.
            Assert.AreEqual(-1 * Calc(black, Output.OUTPUT_TYPE_THEO_VALUE), Calc(black, Output.OUTPUT_TYPE_RHO), 1e-6);

            // Garman-Kohlhagen: currency, the foreign rate set by its code.
            var currency = new GarmanKohlhagenModelWrapper();
            // Set before the inputs. Foreign rate 0.03 against the domestic rate 0.05 gives b =
            // 0.02, as in the closed form below.
            currency.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_FOREIGN_IR, 0.03);
            SetInputs(currency, true, 1.1, 1.05, 365, 0.05, 0.1);
            Assert.AreEqual(ClosedForm.Price(true, 1.05, 1.1, 1, 0.05, 0.02, 0.1),
                Calc(currency, Output.OUTPUT_TYPE_THEO_VALUE), 1e-6);

            // Merton: stock with a dividend yield.
            var merton = new MertonModelWrapper();
            // A dividend yield of 0.02 gives b = 0.05 - 0.02 = 0.03.
            merton.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_DIVIDENDS, 0.02);
            SetInputs(merton, false, 100, 100, 365, 0.05, 0.2);
            Assert.AreEqual(ClosedForm.Price(false, 100, 100, 1, 0.05, 0.03, 0.2),
                Calc(merton, Output.OUTPUT_TYPE_THEO_VALUE), 1e-4);
        }

        [Test]
        public void InputsOutOfRangeAreRefused()
        {
            var model = new BlackScholesModelWrapper();
            // Refused in turn: a call flag neither 0 nor 1, a negative rate, a zero strike, an
            // input type of 256, and the implied-underlying output for this model.
            Assert.Throws<ArgumentException>(() => model.SetInputValue(Input.INPUT_TYPE_IS_CALL, 0.5));
            Assert.Throws<ArgumentException>(() => model.SetInputValue(Input.INPUT_TYPE_INTEREST_RATE, -0.01));
            Assert.Throws<ArgumentException>(() => model.SetInputValue(Input.INPUT_TYPE_STRIKE_PRICE, 0));
            Assert.Throws<ArgumentException>(() => model.SetInputValue((Input)256, 1));
            Assert.Throws<ArgumentException>(() => model.CalcOutputValue(Output.OUTPUT_TYPE_IMP_UND, out _));
        }

        [Test]
        public void OutputsWaitForTheirObligatoryInputs()
        {
            var model = new BlackScholesModelWrapper();
            // Every input but the volatility and the option price is set.
            model.SetInputValue(Input.INPUT_TYPE_IS_CALL, 1);
            model.SetInputValue(Input.INPUT_TYPE_STRIKE_PRICE, 100);
            model.SetInputValue(Input.INPUT_TYPE_UNDER_PRICE, 100);
            model.SetInputValue(Input.INPUT_TYPE_DAYS_TO_EXP, 365);
            model.SetInputValue(Input.INPUT_TYPE_INTEREST_RATE, 0.05);

            // The price needs the volatility; the implied volatility needs the option price only.
            Assert.Throws<InvalidOperationException>(() => model.CalcOutputValue(Output.OUTPUT_TYPE_THEO_VALUE, out _));
            // The volatility is still unset, yet the implied volatility can now be calculated, so
            // it does not use that input.
            model.SetInputValue(Input.INPUT_TYPE_OPTION_PRICE, ClosedForm.Price(true, 100, 100, 1, 0.05, 0.05, 0.25));
            Assert.AreEqual(0.25, Calc(model, Output.OUTPUT_TYPE_IMP_VOL), 1e-4);
        }

        [Test]
        public void ImpliedVolatilityOfAnUnreachablePriceIsReportedAsNoConvergence()
        {
            var model = new BlackScholesModelWrapper();
            SetInputs(model, true, 80, 100, 365, 0.05, 0.2);
            // Below the discounted intrinsic value no volatility gives the price.
            model.SetInputValue(Input.INPUT_TYPE_OPTION_PRICE, 15);

            // Here the bound is 100 - 80e^(-0.05), about 23.90, above the 15 given. The adapter
            // returns NO_CONVERGENCE instead of throwing, and the value is compared exactly.
            Assert.AreEqual(NO_CONVERGENCE, Calc(model, Output.OUTPUT_TYPE_IMP_VOL));
        }

        [Test]
        public void ParametersAreSetWithinTheirRules()
        {
            var model = new BlackScholesModelWrapper();
            // Not configurable for this model, unknown to it, out of the list.
            Assert.Throws<ArgumentException>(() => model.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_UND_TYPE, 0));
            Assert.Throws<ArgumentException>(() => model.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_FOREIGN_IR, 0.01));
            Assert.Throws<ArgumentException>(() => model.SetParameterValue(2, 4));

            // The solver is chosen by its index in the list the model shows.
            string name;
            model.GetListItemName(2, 2, out name);
            Assert.AreEqual("Newton", name);
            // The implied volatility below is then solved by the Newton solver.
            model.SetParameterValue(2, 2);
            SetInputs(model, true, 110, 100, 180, 0.03, 0.35);
            // 180 / 365.0 years matches 180 days at the default year; the .0 keeps the division in
            // floating point.
            model.SetInputValue(Input.INPUT_TYPE_OPTION_PRICE, ClosedForm.Price(true, 100, 110, 180 / 365.0, 0.03, 0.03, 0.35));
            Assert.AreEqual(0.35, Calc(model, Output.OUTPUT_TYPE_IMP_VOL), 1e-4);
        }

        [Test]
        public void BatchCalculateFillsEveryRequestedOutput()
        {
            var model = new BlackScholesModelWrapper();
            // Each mask entry names the input that the same position in inputs sets. The 6 and 2
            // passed to Calculate are the lengths of the input and output pairs.
            int[] inputMask =
            {
                (int)Input.INPUT_TYPE_IS_CALL, (int)Input.INPUT_TYPE_STRIKE_PRICE, (int)Input.INPUT_TYPE_UNDER_PRICE,
                (int)Input.INPUT_TYPE_DAYS_TO_EXP, (int)Input.INPUT_TYPE_INTEREST_RATE, (int)Input.INPUT_TYPE_VOLATILITY
            };
            // The first value, 0 for the call flag, makes this a put. That is why the expected
            // values are the put price and delta N(d1) - 1.
            double[] inputs = { 0, 100, 100, 365, 0.05, 0.2 };
            int[] outputMask = { (int)Output.OUTPUT_TYPE_THEO_VALUE, (int)Output.OUTPUT_TYPE_DELTA };
            var outputs = new double[2];

            // Calculate reads and writes through raw addresses, so all four arrays are pinned. The
            // finally block frees every handle even if Calculate throws.
            GCHandle[] pins =
            {
                GCHandle.Alloc(inputMask, GCHandleType.Pinned), GCHandle.Alloc(inputs, GCHandleType.Pinned),
                GCHandle.Alloc(outputMask, GCHandleType.Pinned), GCHandle.Alloc(outputs, GCHandleType.Pinned)
            };
            try
            {
                model.Calculate(6, pins[0].AddrOfPinnedObject(), pins[1].AddrOfPinnedObject(),
                    2, pins[2].AddrOfPinnedObject(), pins[3].AddrOfPinnedObject());
            }
            finally
            {
                foreach (GCHandle pin in pins)
                    pin.Free();
            }

            // outputs are filled in outputMask order: price first, then delta.
            Assert.AreEqual(ClosedForm.Price(false, 100, 100, 1, 0.05, 0.05, 0.2), outputs[0], 1e-4);
            Assert.AreEqual(ClosedForm.N(ClosedForm.D1(100, 100, 1, 0.05, 0.2)) - 1, outputs[1], 1e-6);
        }

        [Test]
        public void BachelierPricesTheNormalModelAndTakesNegativePrices()
        {
            var model = new BachelierModelWrapper();
            // 182.5 days is t = 0.5. The volatility 8 is in price units, as the normal model uses.
            SetInputs(model, true, 95, 100, 182.5, 0.05, 8);
            double price = ClosedForm.NormalModelPrice(true, 100, 95, 0.5, 0.05, 8);
            Assert.AreEqual(price, Calc(model, Output.OUTPUT_TYPE_THEO_VALUE), 1e-5);
            // Delta is e^(-rt) N(d) with d = (100 - 95) / (8 sqrt(0.5)), about 0.884.
            Assert.AreEqual(Math.Exp(-0.025) * ClosedForm.N(5 / (8 * Math.Sqrt(0.5))), Calc(model, Output.OUTPUT_TYPE_DELTA), 1e-6);
            // In this model d does not depend on r, so rho = -t * price = -0.5 * price.
            Assert.AreEqual(-0.5 * price, Calc(model, Output.OUTPUT_TYPE_RHO), 1e-5);
            model.SetInputValue(Input.INPUT_TYPE_OPTION_PRICE, price);
            Assert.AreEqual(8, Calc(model, Output.OUTPUT_TYPE_IMP_VOL), 1e-4);

            // A spread may trade below zero.
            SetInputs(model, false, -2, -5, 182.5, 0.05, 3);
            // Underlying -5 and strike -2 put the put 3 in the money. The normal model prices it
            // without a logarithm.
            Assert.AreEqual(ClosedForm.NormalModelPrice(false, -5, -2, 0.5, 0.05, 3),
                Calc(model, Output.OUTPUT_TYPE_THEO_VALUE), 1e-5);
        }

        [Test]
        public void KnockInAndKnockOutTogetherMakeTheVanillaOption()
        {
            // Down barrier under a call struck above it, and up barrier over a put struck below it.
            AssertInOutParity(true, 100, 90, 2, 3);
            // The pairs are list indices: 2 in and 3 out for the down barrier at 90, 1 in and 0
            // out for the up barrier at 110.
            AssertInOutParity(false, 100, 110, 1, 0);
        }

        private static void AssertInOutParity(bool call, double strike, double barrier, int knockIn, int knockOut)
        {
            // Garman-Kohlhagen with the same foreign rate 0.04 is the vanilla option that the
            // barrier pair must add up to.
            var vanilla = new GarmanKohlhagenModelWrapper();
            vanilla.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_FOREIGN_IR, 0.04);
            SetInputs(vanilla, call, strike, 100, 180, 0.08, 0.25);
            vanilla.SetInputValue(Input.INPUT_TYPE_DAYS_IN_YEAR, 360);

            double price = 0, delta = 0, rho = 0;
            foreach (int barrierType in new[] { knockIn, knockOut })
            {
                // A fresh wrapper for each barrier type, so the two legs share no state.
                var model = new VanillaBarrierModelWrapper();
                // Parameters: 3 foreign rate, 4 barrier type (list index), 5 barrier value, 6 rebate.
                model.SetParameterValue(3, 0.04);
                model.SetParameterValue(4, barrierType);
                model.SetParameterValue(5, barrier);
                SetInputs(model, call, strike, 100, 180, 0.08, 0.25);
                model.SetInputValue(Input.INPUT_TYPE_DAYS_IN_YEAR, 360);
                // The in and out legs are summed output by output, so price, delta and rho are
                // each compared with the vanilla value.
                price += Calc(model, Output.OUTPUT_TYPE_THEO_VALUE);
                delta += Calc(model, Output.OUTPUT_TYPE_DELTA);
                rho += Calc(model, Output.OUTPUT_TYPE_RHO);
            }

            // The price must match to 1e-4, delta to 1e-3 and rho only to 1e-2.
            Assert.AreEqual(Calc(vanilla, Output.OUTPUT_TYPE_THEO_VALUE), price, 1e-4);
            Assert.AreEqual(Calc(vanilla, Output.OUTPUT_TYPE_DELTA), delta, 1e-3);
            Assert.AreEqual(Calc(vanilla, Output.OUTPUT_TYPE_RHO), rho, 1e-2);
        }

        [Test]
        public void AssetOrNothingCallAndPutTogetherPayTheAsset()
        {
            // At expiry one of the call and put always pays the asset, so their sum is S e^(-r_f
            // t) with the foreign rate as the yield.
            double sum = 0;
            foreach (bool call in new[] { true, false })
            {
                var model = new AssetOrNothingModelWrapper();
                SetInputs(model, call, 100, 100, 365, 0.05, 0.2);
                sum += Calc(model, Output.OUTPUT_TYPE_THEO_VALUE);
            }
            // Currency underlying with the default foreign rate of 0.05.
            Assert.AreEqual(100 * Math.Exp(-0.05), sum, 1e-4);
        }

        [Test]
        public void LookbackOptionsWithoutCostOfCarryArePricedAsWithAlmostNone()
        {
            // Parameters: 3 foreign rate, 4 lookback type (0 floating, 1 fixed strike), 5 lowest
            // and 6 highest price. A foreign rate equal to the interest rate leaves no carry.
            foreach (int lookbackType in new[] { 0, 1 })
            {
                foreach (bool call in new[] { true, false })
                {
                    double[] prices = new double[2];
                    for (int i = 0; i < 2; i++)
                    {
                        var model = new LookbackModelWrapper();
                        // The second model's foreign rate is 1e-6 above the interest rate 0.05, so
                        // its carry is -1e-6 instead of exactly zero.
                        model.SetParameterValue(3, 0.05 + i * 1e-6);
                        model.SetParameterValue(4, lookbackType);
                        // The lowest and highest prices, 90 and 110, lie on either side of the
                        // underlying at 100.
                        model.SetParameterValue(5, 90);
                        model.SetParameterValue(6, 110);
                        SetInputs(model, call, 100, 100, 365, 0.05, 0.2);
                        prices[i] = Calc(model, Output.OUTPUT_TYPE_THEO_VALUE);
                    }
                    // Four comparisons in all: floating and fixed strike, each as call and put.
                    // The exact zero-carry price must agree with the nearby one within 1e-4.
                    Assert.AreEqual(prices[1], prices[0], 1e-4, "lookback type {0}, call {1}", lookbackType, call);
                }
            }
        }

        [Test]
        public void AmericanModelsMatchEuropeanPricesWhereEarlyExerciseIsWorthless()
        {
            // Cox-Ross-Rubinstein set to European style, on futures.
            var tree = new CoxRossRubinsteinModelWrapper();
            // Style code 1 makes the tree European. No underlying type is set, and the comparison
            // uses b = 0.
            tree.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_STYLE, 1);
            SetInputs(tree, true, 100, 100, 365, 0.05, 0.2);
            Assert.AreEqual(ClosedForm.Price(true, 100, 100, 1, 0.05, 0, 0.2),
                Calc(tree, Output.OUTPUT_TYPE_THEO_VALUE), 0.05);

            // Whaley: an American call on a stock without dividends is never exercised early.
            var whaley = new WhaleyModelWrapper();
            // Underlying type 1 is compared with b = r = 0.05, a stock without dividends.
            whaley.SetParameterByCode(eOptionModelParameterCode.PARAMETER_CODE_UND_TYPE, 1);
            SetInputs(whaley, true, 100, 100, 365, 0.05, 0.2);
            Assert.AreEqual(ClosedForm.Price(true, 100, 100, 1, 0.05, 0.05, 0.2),
                Calc(whaley, Output.OUTPUT_TYPE_THEO_VALUE), 1e-4);
        }
    }
}
