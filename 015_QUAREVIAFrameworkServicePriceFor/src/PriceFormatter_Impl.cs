/*
 * Turns prices and volumes into display strings, and strings back into prices, by passing each
 * call to a native 64-bit formatting library through P/Invoke. PriceFormatter implements
 * IPriceFormatter explicitly, so its members are reachable only through that interface. Each call
 * either builds a FormatInfoParams from a scale, a display specification and an info class, or
 * forwards one the caller supplies, and hands it by ref to a FormatPriceWrapper entry point. Every
 * Format member catches only EntryPointNotFoundException, logs it and returns an empty string.
 * Unformat and the JSON conversions have no handler. The wrapper keeps no state, so calls need no
 * set order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Core.Utility;
using System.Globalization;

namespace QUAREVIA.Framework.Service.PriceFormatting
{
	public sealed class PriceFormatter : IPriceFormatter
	{
		#region IPriceFormatter implementation
		// Value returned by the formatting library as the parsed price
		// when unable to parse the string.
		private const int INVALID_PARSED_VALUE = -2147483648;

		string IPriceFormatter.Format(double priceValue, short scale, PriceDisplaySpecification priceDisplaySpecification, int expressionInfoClass)
		{
			try
			{
				// The short scale widens to int when passed to the helper.
				FormatInfoParams parameters = createFormatPriceParameters(scale, priceDisplaySpecification, expressionInfoClass);
				return FormatPriceWrapper.FormatPriceEx(priceValue, ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.Format] : Failed to format the value.");
				// Callers see an empty string instead of an exception when the native entry point
				// cannot be found.
				return string.Empty;
			}
		}

		/// <summary>
		/// Uses caller-built parameters as given, for settings the helper does not fill.
		/// </summary>
		string IPriceFormatter.Format(double priceValue, FormatInfoParams parameters)
		{
			try
			{
				return FormatPriceWrapper.FormatPriceEx(priceValue, ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.Format] : Failed to format the value.");
				return string.Empty;
			}
		}

		string IPriceFormatter.FormatVolume(double value, FormatInfoParams parameters)
		{
			try
			{
				return FormatPriceWrapper.FormatVolume(value, ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.FormatVolume] : Failed to format the value.");
				return string.Empty;
			}
		}

		string IPriceFormatter.FormatVolume(decimal value, FormatInfoParams parameters)
		{
			try
			{
				return FormatPriceWrapper.FormatVolume(decimal.ToDouble(value), ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.FormatVolume] : Failed to format the value.");
				return string.Empty;
			}
		}
		
		string IPriceFormatter.FormatVolumeHiPrecision(decimal value, FormatInfoParams parameters)
		{
			try
			{
				// The decimal is boxed to object and marshalled as UnmanagedType.Struct, which
				// sends it as a VARIANT, so the native side receives it without the conversion to
				// double.
				return FormatPriceWrapper.FormatVolumeHiPrecision(value, ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.FormatVolumeHiPrecision] : Failed to format the value.");
				return string.Empty;
			}
		}

		string IPriceFormatter.FormatToPlainText(double priceValue, short scale, PriceDisplaySpecification priceDisplaySpecification, int expressionInfoClass)
		{
			try
			{
				// Turning off AllowPlusesForHalves before the parameters are built is the only
				// difference from Format.
				priceDisplaySpecification.AllowPlusesForHalves = false;
				FormatInfoParams parameters = createFormatPriceParameters(scale, priceDisplaySpecification, expressionInfoClass);
				return FormatPriceWrapper.FormatPriceEx(priceValue, ref parameters);
			}
			catch (System.EntryPointNotFoundException ex)
			{
				Log.Error(ex, "[PriceFormatter.FormatToPlainText] : Failed to format the value.");
				return string.Empty;
			}
		}

		bool IPriceFormatter.UnformatFromPlainText(string priceString, out double priceValue)
		{
			// Skips the native library and parses with the invariant culture and
			// NumberStyles.Float. For example, "1.5e3" gives 1500, while "1,5" fails. A null
			// string returns false.
			return double.TryParse(priceString, NumberStyles.Float, CultureInfo.InvariantCulture, out priceValue);
		}

		bool IPriceFormatter.Unformat(string priceString, short scale, PriceDisplaySpecification priceDisplaySpecification, int expressionInfoClass, out double priceValue)
		{
			FormatInfoParams parameters = createFormatPriceParameters(scale, priceDisplaySpecification, expressionInfoClass);
			// There is no catch here, so a missing entry point or DLL throws to the caller.
			priceValue = FormatPriceWrapper.ParsePriceEx(priceString, ref parameters);

			// The int constant is widened to double for the comparison, so only the exact sentinel
			// counts as failure.
			return (priceValue != INVALID_PARSED_VALUE);
		}

		PriceDisplaySpecification IPriceFormatter.FromJson(string jsonPriceDisplaySpecification) 
		{
			PriceDisplaySpecification priceDisplaySpecification;
			// The native call fills the out struct from the JSON text, and no success flag is read
			// back.
			FormatPriceWrapper.FromJson(jsonPriceDisplaySpecification, out priceDisplaySpecification);
			return priceDisplaySpecification;
		}

		string IPriceFormatter.ToJson(PriceDisplaySpecification priceDisplaySpecification)
		{
			return FormatPriceWrapper.ToJson(ref priceDisplaySpecification);
		}
		#endregion

		#region Utility

		/// <summary>
		/// Sets only the info classification, the scale and the display specification; other fields
		/// keep the defaults from new.
		/// </summary>
		private static FormatInfoParams createFormatPriceParameters(int scale, PriceDisplaySpecification priceDisplaySpecification,
			int expressionInfoClass)
		{
			FormatInfoParams parameters = new FormatInfoParams();
			parameters.InfoClassification = expressionInfoClass;
			parameters.PriceScale.Scale = scale;
			parameters.PriceDisplaySpecification = priceDisplaySpecification;

			return parameters;
		}

		#endregion
	}

	/// <summary>
	/// These suppressions let the P/Invoke declarations stay public inside this internal class.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass"), 
	SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible"), 
	SuppressMessage("Microsoft.Usage", "CA2205:UseManagedEquivalentsOfWin32Api")]
	internal static class FormatPriceWrapper
	{
		/// <summary>
		/// The runtime loads this library on the first call; if it is not found,
		/// DllNotFoundException is thrown, which the PriceFormatter handlers do not catch.
		/// </summary>
		private const string FORMATTING_LIBRARY_NAME = "FormatPriceWrapper_64.dll";
		
		#region UnFormatPrice

		/// <summary>
		/// parse formatted price string to double value
		/// </summary>
		/// <param name="price">Formatted string representation of the price.</param>
		/// <param name="formatPriceParameters">Formatting parameters (e.g. symbol scale and decimal symbol)</param>
		/// <returns> price value in double format </returns>
		[DllImport(FORMATTING_LIBRARY_NAME, EntryPoint = "UnformatPriceEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		public static extern double ParsePriceEx([MarshalAs(UnmanagedType.LPStr)]string price,
			[MarshalAs(UnmanagedType.Struct)] ref FormatInfoParams formatPriceParameters);
		
		#endregion

		#region FormatPrice
		/// <summary>
		/// With no EntryPoint given, the method name is used as the native export name. The
		/// marshaller copies the returned BSTR into a managed string and frees it.
		/// </summary>
		[DllImport(FORMATTING_LIBRARY_NAME, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public static extern string FormatPriceEx(double priceValue,
			[MarshalAs(UnmanagedType.Struct)]ref FormatInfoParams formatPriceParameters);
		
		#endregion

		#region FormatVolume
		
		[DllImport(FORMATTING_LIBRARY_NAME, CharSet=CharSet.Auto, CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public static extern string FormatVolume(double value,
			[MarshalAs(UnmanagedType.Struct)]ref FormatInfoParams parameters);

		#endregion
		
		#region FormatVolumeHiPrecision

		[DllImport(FORMATTING_LIBRARY_NAME, CharSet=CharSet.Auto, CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public static extern string FormatVolumeHiPrecision([MarshalAs(UnmanagedType.Struct)] object value,
			[MarshalAs(UnmanagedType.Struct)] ref FormatInfoParams parameters);

		#endregion

		#region PriceDisplaySpecification To/From Json
		
		/// <summary>
		/// The native side writes the whole struct; nothing is passed in through it.
		/// </summary>
		[DllImport(FORMATTING_LIBRARY_NAME, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		public static extern void FromJson([MarshalAs(UnmanagedType.LPStr)] string jsonValue,
			[MarshalAs(UnmanagedType.Struct)] out PriceDisplaySpecification priceDisplaySpecification);
		
		/// <summary>
		/// The spec is passed by ref because the native export takes it by pointer.
		/// </summary>
		[DllImport(FORMATTING_LIBRARY_NAME, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public static extern string ToJson([MarshalAs(UnmanagedType.Struct)] ref PriceDisplaySpecification priceDisplaySpecification);

		#endregion
	}
}
