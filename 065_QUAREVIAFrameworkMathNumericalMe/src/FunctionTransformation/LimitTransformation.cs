/*
 * Clamps a differentiable function's values to [MinimumLimit, MaximumLimit]. Wherever the clamped
 * value touches or passes a limit, the derivative is 0; elsewhere the original derivative passes
 * through. The limits stay strictly ordered because the constructor and each setter check the new
 * value against the other limit.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.FunctionTransformation
{
	public sealed class LimitTransformation : IDifferentiableFunction1D, IFunction1D
	{
		private double _maximumLimit;

		private double _minimumLimit;

		private readonly IDifferentiableFunction1D _originalFunction;

		public double MaximumLimit
		{
			get
			{
				return _maximumLimit;
			}
			set
			{
				// Each setter compares with the current opposite limit. To move [0, 1] to [5, 6],
				// set MaximumLimit = 6 first; setting MinimumLimit = 5 first fails the check.
				QUAREVIAUtils.VerifyArgument(MinimumLimit < value, "Maximum limit shall be greater than minimum");
				_maximumLimit = value;
			}
		}

		public double MinimumLimit
		{
			get
			{
				return _minimumLimit;
			}
			set
			{
				QUAREVIAUtils.VerifyArgument(value < MaximumLimit, "Maximum limit shall be greater than minimum");
				_minimumLimit = value;
			}
		}

		public LimitTransformation(double minimumLimit, double maximumLimit, IDifferentiableFunction1D originalFunction)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(originalFunction, "originalFunction");
			QUAREVIAUtils.VerifyArgument(minimumLimit < maximumLimit, "Maximum limit shall be greater than minimum");
			_minimumLimit = minimumLimit;
			_maximumLimit = maximumLimit;
			_originalFunction = originalFunction;
		}

		public double CalculateDerivative(double x)
		{
			double value = CalculateValue(x);
			// This test uses the clamped value, so a function that exactly reaches a limit also
			// gets derivative 0 there.
			if (value >= MaximumLimit || value <= MinimumLimit)
			{
				return 0.0;
			}
			return _originalFunction.CalculateDerivative(x);
		}

		public double CalculateValue(double x)
		{
			return cutFunction(_originalFunction.CalculateValue(x));
		}

		private double cutFunction(double functionValue)
		{
			if (functionValue > MaximumLimit)
			{
				return MaximumLimit;
			}
			if (functionValue < MinimumLimit)
			{
				return MinimumLimit;
			}
			return functionValue;
		}
	}
}
