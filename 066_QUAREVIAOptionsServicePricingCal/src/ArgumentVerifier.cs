/*
 * Guards the arguments and results used by the pricing calculators. Each argument check passes a
 * condition, a message template and its values to QUAREVIAUtils.VerifyArgument, then returns the
 * checked value so a caller can validate and assign in one expression. IsValidOutput and the Throw
 * helpers raise ArithmeticException, ArgumentException or InvalidOperationException themselves.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Options.Service.PricingCalculators
{
    internal static class ArgumentVerifier
    {
        #region Methods

        /// <summary>
        /// The check is strict, so a value equal to the bound fails: IsGreater(0, 0, "Accuracy")
        /// fails. The template receives the name as {0}, the bound as {1} and the actual value as
        /// {2}.
        /// </summary>
        public static double IsGreater(double argument, double lowerBound, string argumentName)
        {
            QUAREVIAUtils.VerifyArgument(argument > lowerBound, ARG0_SHOULD_BE_GREATER_THAN_ARG1, argumentName, lowerBound, argument);
            return argument;
        }

        /// <summary>
        /// The int argument is widened to double before the comparison, so 1 against a bound of 0.5
        /// passes.
        /// </summary>
        public static int IsGreater(int argument, double lowerBound, string argumentName)
        {
            QUAREVIAUtils.VerifyArgument(argument > lowerBound, ARG0_SHOULD_BE_GREATER_THAN_ARG1, argumentName, lowerBound, argument);
            return argument;
        }

        /// <summary>
        /// The template has no {2} slot, so only the name and bound are passed and the failing
        /// value is not reported.
        /// </summary>
        public static double IsGreaterOrEqual(double argument, double lowerBound, string argumentName)
        {
            QUAREVIAUtils.VerifyArgument(argument >= lowerBound, ARG0_SHOULD_BE_GREATER_OR_EQUAL_THAN_ARG1, argumentName, lowerBound);
            return argument;
        }


        /// <summary>
        /// Both ends are inclusive: for [0, 1], both 0 and 1 pass, while 1.0001 fails.
        /// </summary>
        public static double IsInClosedRange(double argument, double lowerBound, double upperBound, string argumentName)
        {
            QUAREVIAUtils.VerifyArgument((argument >= lowerBound && argument <= upperBound), ARG0_SHOULD_BE_WITHIN_ARG1_ARG2_RANGE,
                argumentName, lowerBound, upperBound);
            return argument;
        }

        public static int IsInClosedRange(int argument, double lowerBound, double upperBound, string argumentName)
        {
            QUAREVIAUtils.VerifyArgument((argument >= lowerBound && argument <= upperBound), ARG0_SHOULD_BE_WITHIN_ARG1_ARG2_RANGE,
                argumentName, lowerBound, upperBound);
            return argument;
        }

        public static T IsNotNull<T>(T argument, string argumentName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(argument, argumentName);
            return argument;
        }

        public static void VerifyArgument(bool argumentCondition, string messageWithInsertables, params object[] args)
        {
            QUAREVIAUtils.VerifyArgument(argumentCondition, messageWithInsertables, args);
        }

        /// <summary>
        /// This is an extension method. A NaN or ±Infinity result, such as 1.0/0.0, becomes an
        /// ArithmeticException naming the quantity, so a broken numeric result stops here instead
        /// of flowing on to callers.
        /// </summary>
        public static double IsValidOutput(this double argument, string argumentName)
        {
            if (Double.IsNaN(argument)  || Double.IsInfinity(argument))
            {
                throw new ArithmeticException($"{ argumentName } cannot be calculated. The resulting value is either NaN or Positive(Negative)Infinity.");
            }
            return argument;
        }

        public static T ArgumentDefinedInEnum<T>(T argumentValue, string argumentName) where T : struct
        {
            return argumentValue;
        }

        /// <summary>
        /// Delegates to the overload with a null inner exception.
        /// </summary>
        public static void ThrowValueCannotBeCalculated(string message)
        {
            ThrowValueCannotBeCalculated(message, null);
        }

        public static void ThrowValueCannotBeCalculated(string message, Exception innerException)
        {
            throw new ArithmeticException(message, innerException);
        }

        public static void ThrowNotAllowedValue(string message)
        {
            throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws only when the flag is false, so callers use it as a state guard before an
        /// operation.
        /// </summary>
        public static void ThrowNotAllowedOperation(bool isOperationAllowed, string message)
        {
            if(!isOperationAllowed)
            {
                throw new InvalidOperationException(message);
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// The placeholders are filled in the order of the arguments given to VerifyArgument after
        /// the template.
        /// </summary>
        private const string ARG0_SHOULD_BE_GREATER_THAN_ARG1 = "{0} should be greater than {1}. But was {2}";
        private const string ARG0_SHOULD_BE_GREATER_OR_EQUAL_THAN_ARG1 = "{0} should be greater or equal to {1}.";
        private const string ARG0_SHOULD_BE_WITHIN_ARG1_ARG2_RANGE = "{0} should fall within the range [{1}, {2}].";
        #endregion
    }

}
