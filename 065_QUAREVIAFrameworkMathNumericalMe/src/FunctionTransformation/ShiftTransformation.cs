/*
 * Translates a differentiable function as h(x) = f(x − XShift) + YShift. The shifts accept any
 * value and can be changed after construction, which affects later evaluations.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.FunctionTransformation
{
	public sealed class ShiftTransformation : IDifferentiableFunction1D, IFunction1D
	{
		private double _xShift;

		private double _yShift;

		private readonly IDifferentiableFunction1D _originalFunction;

		public double XShift
		{
			get
			{
				return _xShift;
			}
			set
			{
				_xShift = value;
			}
		}

		public double YShift
		{
			get
			{
				return _yShift;
			}
			set
			{
				_yShift = value;
			}
		}

		public ShiftTransformation(IDifferentiableFunction1D originalFunction, double xShift, double yShift)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(originalFunction, "originalFunction");
			_originalFunction = originalFunction;
			_xShift = xShift;
			_yShift = yShift;
		}

		public double CalculateValue(double x)
		{
			// For f(x) = x², XShift = 1, YShift = 2 at x = 3: f(2) + 2 = 6.
			return _originalFunction.CalculateValue(x - _xShift) + _yShift;
		}

		public double CalculateDerivative(double x)
		{
			// YShift drops out of the derivative; only the argument is shifted.
			return _originalFunction.CalculateDerivative(x - _xShift);
		}
	}
}
