/*
 * Declares the IUnknown-based COM interfaces that FittingMethodAdapter implements. Unmanaged
 * callers pass arrays as pointers to doubles with a separate count and get strings back as LPWStr.
 * They find each interface by its fixed GUID, so changing a GUID or the order of members breaks
 * clients built against the current layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces
{
	#region QUAREVIAFittingMethod
	//Interface of Approximation method
	[ComVisible(true),
	 Guid("07895AAE-47BE-11D4-B833-00C04F6BB385"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICQGFittingMethod
	{
		/// <summary>
		/// i_long is a flag: zero asks for the short name, and any other value asks for the long
		/// one.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetMethodName([In] sbyte i_long, [Out, MarshalAs(UnmanagedType.LPWStr)] out string o_name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetMethodType(out uint mask);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetCoefsNo(
			[In] int i_nPoints,
			out int o_nCoefs);

		/// <summary>
		/// Each input pointer must address i_nPoints doubles. o_coefs receives a CoTaskMem block of
		/// o_nCoefs doubles, which the caller frees.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PerformFit(
			[In] int i_nPoints,
			[In] IntPtr i_xArray,
			[In] IntPtr i_yArray,
			[In] IntPtr i_weights,
			out int o_nCoefs,
			out IntPtr o_coefs,
			out double o_squareError);

		/// <summary>
		/// Returns the message of the most recent failure; a successful call does not clear it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLastErrorDescription([Out, MarshalAs(UnmanagedType.LPWStr)] out string o_mes);

		/// <summary>
		/// i_coefs must hold i_nCoefs values in the layout PerformFit returns, ending with shift
		/// and scale.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CalcValue(
			[In] int i_nCoefs,
			[In] IntPtr i_coefs,
			[In] double i_x,
			out double o_value);
	}

	[ComVisible(true),
	 Guid("50A77E97-E583-467c-9ECD-0229FA2DB9B4"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICQGFittingMethodAssemblyInfo
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetAssemblyVersion(out string o_assemblyVersion);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetAssemblyPath(out string o_assemblyPath);
	}

	#endregion QUAREVIAFittingInterfaces

	//QUAREVIAFitting interface of Coef Conversion
	[ComVisible(true),
	 Guid("07895AB0-47BE-11D4-B833-00C04F6BB385"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICQGFittingConversion
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetMethodVersion(out int i_version);

		/// <summary>
		/// Returns a fresh copy of the coefficients; i_oldVesion must equal the current method
		/// version.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConvertApprCoefs(
			[In] int i_oldVesion,
			[In] int i_nOldCoefs,
			[In] IntPtr i_oldCoefs,
			out int o_nNewCoefs,
			out IntPtr o_newCoefs);
	}

	//QUAREVIAFitting interface of Derivative
	[ComVisible(true),
	 Guid("07895AAF-47BE-11D4-B833-00C04F6BB385"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICQGFittingDerivative
	{
		/// <summary>
		/// Reads the same coefficient layout as CalcValue and returns the derivative at i_x.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CalcDerivative(
			[In] int i_nCoefs,
			[In] IntPtr i_coefs,
			[In] double i_x,
			out double o_derivative);
	}

	//QUAREVIAFitting interface of Parameters
	[ComVisible(true),
	 Guid("07895AB1-47BE-11D4-B833-00C04F6BB385"),
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICQGFittingParameters
	{
		/// <summary>
		/// In each wrapper the only parameter, at index 0, is the degree.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParmsNo(out int o_parmsNo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParmRange(
			[In] int i_parm,
			out double o_minParmValue,
			out double o_maxParmValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetParmValue(
			[In] int i_parm,
			[In] double i_parmValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParmName(
			[In] int i_parm,
			[Out, MarshalAs(UnmanagedType.LPWStr)] out string o_name);
	}
}
