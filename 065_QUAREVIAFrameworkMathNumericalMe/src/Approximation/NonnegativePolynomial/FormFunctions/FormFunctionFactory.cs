/*
 * Builds the list of candidate form functions for a requested degree, all bound to the same
 * approximation interval. CreateForms dispatches on the degree to one builder per degree. Each
 * call constructs new instances, so separate callers never share the mutable parameter and
 * derivative arrays those forms keep. Degrees 1 through 5 yield 1, 1, 4, 9 and 16 forms.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class FormFunctionFactory
    {
        /// <summary>
        /// The degree selects the builder. List order follows the numbering of the form classes, so
        /// index i holds form i+1 for that degree.
        /// </summary>
        public static IList<IFormFunction> CreateForms(uint degree, Interval approximationInterval)
        {
            switch (degree)
            {
                case 1:
                    return getFunctionalFormsForDegree1(approximationInterval);
                case 2:
                    return getFunctionalFormsForDegree2(approximationInterval);
                case 3:
                    return getFunctionalFormsForDegree3(approximationInterval);
                case 4:
                    return getFunctionalFormsForDegree4(approximationInterval);
                case 5:
                    return getFunctionalFormsForDegree5(approximationInterval);
                // Degree 0 and anything above 5 fall through here and get an empty list rather
                // than an exception, so callers must handle having no candidate forms.
                default:
                    return new List<IFormFunction>();
            }
        }

        /// <summary>
        /// Degrees 1 and 2 each have a single form, and the list capacity is set to that exact
        /// count.
        /// </summary>
        private static IList<IFormFunction> getFunctionalFormsForDegree1(Interval approximationInterval)
        {
            return new List<IFormFunction>(1) 
            {
                new Degree1FormFunction1(approximationInterval),
            };
        }

        private static IList<IFormFunction> getFunctionalFormsForDegree2(Interval approximationInterval)
        {
            return new List<IFormFunction>(1) 
            {
                new Degree2FormFunction1(approximationInterval)
            };
        }

        /// <summary>
        /// Four forms for degree 3; the capacity argument matches the element count and should be
        /// kept in step if forms are added.
        /// </summary>
        private static IList<IFormFunction> getFunctionalFormsForDegree3(Interval approximationInterval)
        {
            return new List<IFormFunction>(4) 
            {
                new Degree3FormFunction1(approximationInterval),
                new Degree3FormFunction2(approximationInterval),
                new Degree3FormFunction3(approximationInterval),
                new Degree3FormFunction4(approximationInterval)
            };
        }

        /// <summary>
        /// Nine forms for degree 4, again with capacity equal to the count.
        /// </summary>
        private static IList<IFormFunction> getFunctionalFormsForDegree4(Interval approximationInterval)
        {
            return new List<IFormFunction>(9) 
            {
                new Degree4FormFunction1(approximationInterval),
                new Degree4FormFunction2(approximationInterval),
                new Degree4FormFunction3(approximationInterval),
                new Degree4FormFunction4(approximationInterval),
                new Degree4FormFunction5(approximationInterval),
                new Degree4FormFunction6(approximationInterval),
                new Degree4FormFunction7(approximationInterval),
                new Degree4FormFunction8(approximationInterval),
                new Degree4FormFunction9(approximationInterval)
            };
        }

        /// <summary>
        /// Sixteen forms for degree 5. Among them, Degree5FormFunction7 through 9 place three
        /// simple roots at or beyond the interval bounds and one double root inside it.
        /// </summary>
        private static IList<IFormFunction> getFunctionalFormsForDegree5(Interval approximationInterval)
        {
            return new List<IFormFunction>(16) 
            {
                new Degree5FormFunction1(approximationInterval),
                new Degree5FormFunction2(approximationInterval),
                new Degree5FormFunction3(approximationInterval),
                new Degree5FormFunction4(approximationInterval),
                new Degree5FormFunction5(approximationInterval),
                new Degree5FormFunction6(approximationInterval),
                new Degree5FormFunction7(approximationInterval),
                new Degree5FormFunction8(approximationInterval),
                new Degree5FormFunction9(approximationInterval),
                new Degree5FormFunction10(approximationInterval),
                new Degree5FormFunction11(approximationInterval),
                new Degree5FormFunction12(approximationInterval),
                new Degree5FormFunction13(approximationInterval),
                new Degree5FormFunction14(approximationInterval),
                new Degree5FormFunction15(approximationInterval),
                new Degree5FormFunction16(approximationInterval)
            };
        }
    }
}
