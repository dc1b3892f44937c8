/*
 * Minimizes a twice-differentiable multivariate function by damped Newton steps. Each step solves
 * (H + λ·diag(H))·δ = −g for the current gradient g and Hessian H, and it is accepted only if it
 * lowers the function value. After an accepted step λ shrinks tenfold and the gradient and Hessian
 * are recomputed; after a rejected step λ grows tenfold.
 */
using QUAREVIA.Framework.Core.Utility;
using Mapack;
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Minimization
{
	internal static class LMMinimization
	{
		private const double LAMBDA = 0.001;

		private const double LAMBDA_MULTIPLIER = 10.0;

		internal static MinimizationResult Perform(ITwiceDifferentiableFunction function, double[] initialArgApproximations, uint maxIterationsCount, double functionCalculationAccuracy)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(function, "function");
			QUAREVIAUtils.VerifyArgumentNotNull(initialArgApproximations, "initialArgApproximations");
			QUAREVIAUtils.VerifyArgument(function.NumberOfArgs == initialArgApproximations.Length, "The quantity of initial argument approximations shall be equal to the quantity of argumentswhich function being minimized depends on.");
			double[] paramValues = new double[function.NumberOfArgs];
			double[] nextParamValues = new double[function.NumberOfArgs];
			double[] paramDeltas = new double[function.NumberOfArgs];
			// Working on a copy leaves the caller's initial array unchanged.
			Array.Copy(initialArgApproximations, paramValues, paramValues.Length);
			double lambda = LAMBDA;
			double currentValue = function.CalculateValue(paramValues);
			double nextValue = double.MaxValue;
			Matrix gradient = function.CalculateGradient(paramValues);
			Matrix hessian = function.CalculateHessian(paramValues);
			try
			{
				// The loop continues while currentValue − nextValue exceeds the accuracy or is
				// negative, and iterations remain. Each pass, accepted or not, uses one iteration.
				for (; (currentValue - nextValue > functionCalculationAccuracy || currentValue - nextValue < 0.0) && maxIterationsCount > 0; maxIterationsCount--)
				{
					calculateNextParamValues(paramValues, ref paramDeltas, ref nextParamValues, gradient, hessian, lambda);
					nextValue = function.CalculateValue(nextParamValues);
					// For example, λ = 0.001 becomes 0.01 after a rejected step and 0.0001 after
					// an accepted one.
					if (nextValue >= currentValue)
					{
						lambda *= LAMBDA_MULTIPLIER;
					}
					else
					{
						lambda /= LAMBDA_MULTIPLIER;
						Array.Copy(nextParamValues, paramValues, nextParamValues.Length);
						gradient = function.CalculateGradient(paramValues);
						hessian = function.CalculateHessian(paramValues);
						currentValue = nextValue;
						// Resetting makes currentValue − nextValue negative, so the loop always
						// tries another step after an accepted one.
						nextValue = double.MaxValue;
					}
				}
			}
			catch (InvalidOperationException)
			{
				// Any InvalidOperationException raised in the loop returns the last accepted
				// parameters.
				return new MinimizationResult(paramValues, MinimizationResultCode.MinimumCalculationPrecisionReached);
			}
			if (maxIterationsCount == 0)
			{
				// The counter is 0 here only if the loop ran out of iterations or was given 0 on
				// entry.
				return new MinimizationResult(paramValues, MinimizationResultCode.NumberOfAcceptableInterationsReached);
			}
			return new MinimizationResult(paramValues, MinimizationResultCode.Success);
		}

		private static void calculateNextParamValues(double[] paramValues, ref double[] paramDeltas, ref double[] nextParamValues, Matrix gradient, Matrix hessian, double lambda)
		{
			Matrix matrix = rightHandSide(gradient);
			toOneDimArray(leftHandSide(hessian, lambda).Solve(matrix), ref paramDeltas);
			addArrays(paramValues, paramDeltas, ref nextParamValues);
		}

		private static void toOneDimArray(Matrix matrix, ref double[] array)
		{
			for (int i = 0; i < matrix.Rows; i++)
			{
				// The solution is read from column 0, as a column vector with NumberOfArgs rows.
				array[i] = matrix[i, 0];
			}
		}

		private static void addArrays(double[] array1, double[] array2, ref double[] result)
		{
			for (int i = 0; i < array1.Length; i++)
			{
				result[i] = array1[i] + array2[i];
			}
		}

		private static Matrix leftHandSide(Matrix hessian, double lambda)
		{
			Matrix matrix = hessian.Clone();
			for (int i = 0; i < hessian.Columns; i++)
			{
				// Only the diagonal is damped, by the factor 1 + λ; with λ = 0.001, a diagonal
				// entry of 4 becomes 4.004.
				matrix[i, i] *= 1.0 + lambda;
			}
			return matrix;
		}

		private static Matrix rightHandSide(Matrix gradient)
		{
			return Matrix.Multiply(gradient, -1.0);
		}
	}
}
