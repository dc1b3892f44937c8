/*
 * Implements the COM fitting interfaces once for every wrapper; each wrapper supplies only an
 * IApproximation, names, a version, a type mask and a coefficient count. PerformFit copies the
 * unmanaged x, y and weight arrays, replaces each weight with its square root and fits through
 * Perform. It returns the coefficients plus two trailing shift/scale values in a CoTaskMem block.
 * CalcValue and CalcDerivative read such a block back through setCoefs, which undoes that
 * encoding, into the single stored approximation function. Every fit or evaluation therefore
 * replaces what the previous call loaded. Each failing public call records a message for
 * GetLastErrorDescription and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation
{
	/// <summary>
	/// Naming conversion : 
	///	FittingMethodAdapter - Adapter class for an approximation method(Chebyshev, Polynomial, Reciprocal etc.) 
	/// </summary>
	public abstract class FittingMethodAdapter :
										ICQGFittingConversion,
										ICQGFittingDerivative,
										ICQGFittingMethod,
										ICQGFittingParameters,
										ICQGFittingMethodAssemblyInfo
	{
		#region fields

		/// <summary>
		/// Only the constructor and setLastErrorInfo write this field, so a later successful call
		/// leaves the previous message in place.
		/// </summary>
		private string _lastError = string.Empty;

		// Default approxiamtion function of the approximation method,
		// as the approximation function isn't complete after approximation validation is failed.
		private IApproximationFunction _approximationFunction;

		#endregion

		#region constructor

		/// <summary>
		/// The default function must be non-null, because CalcValue or CalcDerivative called before
		/// any PerformFit load coefficients into it.
		/// </summary>
		internal FittingMethodAdapter(IApproximationFunction defaultResult)
		{
			try
			{
				QUAREVIAUtils.VerifyArgumentNotNull(defaultResult, "defaultResult");

				_approximationFunction = defaultResult;

				this.Parameters = new List<Parameter>();
				_lastError = string.Empty;
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		#endregion

		#region implementation of ICQGFittingMethodAssemblyInfo

		public void GetAssemblyVersion(out string o_assemblyVersion)
		{
			o_assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public void GetAssemblyPath(out string o_assemblyPath)
		{
			o_assemblyPath = Assembly.GetExecutingAssembly().Location;
		}

		#endregion ICQGFittingMethodAssemblyInfo

		#region implementation of ICQGFittingParameters

		public void GetParmsNo(out int o_parmsNo)
		{
			o_parmsNo = this.Parameters.Count;
		}

		public void GetParmRange(int i_parm, out double o_minParmValue, out double o_maxParmValue)
		{
			try
			{
				verifyIndex(i_parm);

				o_minParmValue = this.Parameters[i_parm].MinValue;
				o_maxParmValue = this.Parameters[i_parm].MaxValue;
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		public void SetParmValue(int i_parm, double i_parmValue)
		{
			try
			{
				verifyIndex(i_parm);

				// The Parameter setter checks the range first, so an out-of-range value throws
				// before Degree is touched.
				this.Parameters[i_parm].Value = i_parmValue;

				if (i_parm == 0)
				{
					// The cast truncates, so 3.7 becomes degree 3. For other indexes the value is
					// only stored.
					this.Approximation.Degree = (uint) i_parmValue;
				}
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		public void GetParmName(int i_parm, out string o_name)
		{
			try
			{
				verifyIndex(i_parm);

				o_name = this.Parameters[i_parm].Name;
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		#endregion

		#region implementation of ICQGFittingConversion

		public void GetMethodVersion(out int i_version)
		{
			i_version = this.Version;
		}

		public void ConvertApprCoefs(int i_oldVesion, int i_nOldCoefs, IntPtr i_oldCoefs, out int o_nNewCoefs,
			out IntPtr o_newCoefs)
		{
			try
			{
				QUAREVIAUtils.VerifyArgument(i_oldCoefs != IntPtr.Zero, "i_oldCoefs");
				// Coefficients are copied unchanged, so only blocks from the same version are
				// accepted.
				QUAREVIAUtils.VerifyArgument(this.Version == i_oldVesion, "i_oldVesion");

				o_nNewCoefs = i_nOldCoefs;

				double[] oldCoefs = intPtrToArray(i_oldCoefs, i_nOldCoefs);

				// The new block belongs to the caller, which must release it with CoTaskMemFree.
				o_newCoefs = Marshal.AllocCoTaskMem(o_nNewCoefs * Marshal.SizeOf(typeof(double)));

				Marshal.Copy(oldCoefs, 0, o_newCoefs, o_nNewCoefs);
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		#endregion

		#region implementation of ICQGFittingMethod

		public void GetMethodName(sbyte i_long, out string o_name)
		{
			// Zero selects the short name; any other value, including a negative one, selects the
			// long name.
			o_name = i_long == 0 ? this.MethodShortName : this.MethodLongName;
		}

		public void GetMethodType(out uint mask)
		{
			mask = this.TypeMask;
		}

		public void GetCoefsNo(int i_nPoints, out int o_nCoefs)
		{
			try
			{
				// Example: degree 2 gives 3 + 2 = 5 values, and the last two carry shift and
				// scale.
				o_nCoefs = GetCoefsQuantity(i_nPoints) + 2; // Two extra coefs at the end represent shift/scale data.
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		public void PerformFit(int i_nPoints, IntPtr i_xArray, IntPtr i_yArray, IntPtr i_weights, out int o_nCoefs, out IntPtr o_coefs, out double o_squareError)
		{
			try
			{
				QUAREVIAUtils.VerifyArgument(i_xArray != IntPtr.Zero, "i_xArray");
				QUAREVIAUtils.VerifyArgument(i_yArray != IntPtr.Zero, "i_yArray");
				QUAREVIAUtils.VerifyArgument(i_weights != IntPtr.Zero, "i_weights");

				var x = intPtrToArray(i_xArray, i_nPoints);
				var y = intPtrToArray(i_yArray, i_nPoints);
				var w = intPtrToArray(i_weights, i_nPoints);

				for (var i = 0; i < w.Length; i++)
				{
					// A negative weight becomes NaN here. The same rooted weights feed both the
					// fit and the error computed below.
					w[i] = System.Math.Sqrt(w[i]);
				}

				// This is assigned before the next lines, which size the output, copy the
				// coefficients and compute the error from the new function. If Perform throws, the
				// previous function stays in place.
				_approximationFunction = Perform(x, y, w);

				GetCoefsNo(i_nPoints, out o_nCoefs);
				o_coefs = createOutputCoefs(o_nCoefs);
				o_squareError = _approximationFunction.CalculateApproximationError(x, y, w);
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		public void GetLastErrorDescription(out string o_mes)
		{
			o_mes = _lastError;
		}

		public void CalcValue(int i_nCoefs, IntPtr i_coefs, double i_x, out double o_value)
		{
			try
			{
				QUAREVIAUtils.VerifyArgument(i_coefs != IntPtr.Zero, "i_coefs");

				setCoefs(i_nCoefs, intPtrToArray(i_coefs, i_nCoefs));

				// Evaluates with whatever setCoefs just loaded, which replaces the coefficients of
				// the last fit.
				o_value = _approximationFunction.CalculateValue(i_x);
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		#endregion

		#region implementation of ICQGFittingDerivative

		public void CalcDerivative(int i_nCoefs, IntPtr i_coefs, double i_x, out double o_derivative)
		{
			try
			{
				QUAREVIAUtils.VerifyArgument(i_coefs != IntPtr.Zero, "i_coefs");

				var coefs = intPtrToArray(i_coefs, i_nCoefs);
				this.setCoefs(i_nCoefs, coefs);

				o_derivative = _approximationFunction.CalculateDerivative(i_x);
			}
			catch (Exception ex)
			{
				setLastErrorInfo(ex);
				throw;
			}
		}

		#endregion

		protected IList<Parameter> Parameters;

		#region properties & methods, which are need to be processed

		/// <summary>
		/// This is an overridable hook; the nonnegative wrapper sets its interval here before
		/// delegating.
		/// </summary>
		protected internal virtual IApproximationFunction Perform(double[] x, double[] y, double[] w)
		{
			return this.Approximation.Perform(x, y, w);
		}

		protected internal abstract IApproximation Approximation { get; }

		protected internal abstract int Version { get; }

		protected internal abstract string MethodShortName { get; }

		protected internal abstract string MethodLongName { get; }

		protected internal abstract uint TypeMask { get; }

		protected internal abstract int GetCoefsQuantity(int points);

		#endregion

		#region private methods

		private void verifyIndex(int i_parm)
		{
			QUAREVIAUtils.VerifyArgument(i_parm >= 0 && i_parm < this.Parameters.Count, "Parameter's index is out of range");
		}

		private void setCoefs(int i_nCoefs, double[] i_coefs)
		{
			// i_nCoefs must be at least 2; below that the array size is negative and array
			// creation throws.
			var coefs = new double[i_nCoefs - 2];

			Array.Copy(i_coefs, coefs, i_nCoefs - 2);

			var shift = i_coefs[i_nCoefs - 2];
			var scale = i_coefs[i_nCoefs - 1];

			// Shift/scale values were accumulated in "double" dimesion. Let's retranslate them to the Normalizer's dimension.

			scale /= Constants.X_MUL;
			// This is the inverse of createOutputCoefs with X_MUL = 1 and X_ADD = 10. Shift 2 and
			// scale 0.5 are stored as (2 + 10) * 0.5 = 6 and 0.5, and here 6 * 1 / 0.5 - 10 gives
			// back 2. A stored scale of zero yields an infinite or NaN shift rather than an
			// exception.
			shift = (shift * Constants.X_MUL / scale) - Constants.X_ADD;

			_approximationFunction.SetData(coefs, shift, scale);
		}

		private static double[] intPtrToArray(IntPtr source, int length)
		{
			double[] result = new double[length];

			Marshal.Copy(source, result, 0, length);

			return result;
		}

		private IntPtr createOutputCoefs(int o_nCoefs)
		{
			// Any slots between the function's own coefficients and the final two stay zero.
			var coefs = new double[o_nCoefs];

			// Approximation's coefficients
			Array.Copy(_approximationFunction.Coefs, coefs, _approximationFunction.Coefs.Length);

			// Scale/shift values of a normalization operation. Preserving a double dimension for normalized value.
			coefs[o_nCoefs - 2] = (_approximationFunction.Shift + Constants.X_ADD) * _approximationFunction.Scale;
			coefs[o_nCoefs - 1] = _approximationFunction.Scale * Constants.X_MUL;

			// sizeof(double) is 8; the caller owns this block and frees it with CoTaskMemFree.
			IntPtr result = Marshal.AllocCoTaskMem(o_nCoefs * sizeof (double));
			Marshal.Copy(coefs, 0, result, o_nCoefs);

			return result;
		}

		private void setLastErrorInfo(Exception ex)
		{
			_lastError = string.Format("Error has occurred in .Net fitting model {0}: {1}", this.MethodShortName, ex.Message);
		}

		#endregion
	}
}
