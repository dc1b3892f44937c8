/*
 * Fits a nonnegative polynomial by trying every candidate form that FormFunctionFactory produces
 * for the degree and interval. Each form's parameters are tuned by LMMinimization on a
 * ChiFunction, and the tuned form is then scored by its weighted sum of squared errors. The form
 * with the smallest score is converted to a Polynom. Because each form object is left holding its
 * tuned parameters, the winning form converts with its fitted values.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions;
using QUAREVIA.Framework.Math.NumericalMethods.Minimization;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
{
    internal static class FormFunctionFitting
    {
        /// <summary>
        /// These limits are passed unchanged to LMMinimization for every candidate form.
        /// </summary>
        private const uint MAX_ITERATION_NUMBER = 250;
        private const double CHI_FUNCTION_ACCURACY = 0.000001;

        public static Polynom Perform(uint degree, Interval approximationInterval, double[] x, double[] y, double[] w)
        {
            double errorCurrentValue;
            double errorValueMin = Double.MaxValue;
            IFormFunction resultingForm = null;
            foreach (IFormFunction formFunction in FormFunctionFactory.CreateForms(degree, approximationInterval))
            {
                errorCurrentValue = PerformFormFunction(formFunction, x, y, w);
                // The comparison is strict, so on equal errors the earlier form is kept. A NaN
                // error never wins.
                if (errorCurrentValue < errorValueMin)
                {
                    errorValueMin = errorCurrentValue;
                    resultingForm = formFunction;
                }
            }

            // Returns null when the factory yields no forms or when no error falls below
            // Double.MaxValue, for example when every error is NaN.
            return resultingForm == null
                ? null
                : resultingForm.ConvertToPolynom();
        }

        internal static double PerformFormFunction(IFormFunction functionalForm, double[] x, double[] y, double[] w)
        {
            MinimizationResult parameters =
                    LMMinimization.Perform(
                        new ChiFunction(functionalForm, x, y, w),
                        functionalForm.InitialParameters,
                        MAX_ITERATION_NUMBER,
                        CHI_FUNCTION_ACCURACY);

            // Applies the minimized parameters to the form, so the error below and any later
            // ConvertToPolynom use them.
            functionalForm.AcceptParameters(parameters.Value);
            return calculateSumOfErrorSquares(functionalForm, x, y, w);
        }

        private static double calculateSumOfErrorSquares(IFormFunction formFunction, double[] x, double[] y, double[] w)
        {
            double sumOfErrorSquares = 0;
            for (int i = 0; i < x.Length; ++i)
            {
                // This error is not divided by σ² the way ChiFunction's value is, so scores stay
                // comparable across forms.
                double member = w[i] * (formFunction.CalculateValue(x[i]) - y[i]);
                sumOfErrorSquares += member * member;
            }
            return sumOfErrorSquares;
        }
    }
}
