/*
 * Pairs the argument array reached by a minimization with a code telling how it ended. The array
 * reference is stored as given, not copied.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Math.NumericalMethods.Minimization
{
	internal sealed class MinimizationResult
	{
		public readonly double[] Value;

		public readonly MinimizationResultCode ResultCode;

		public MinimizationResult(double[] value, MinimizationResultCode resultCode)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
			Value = value;
			ResultCode = resultCode;
		}
	}
}
