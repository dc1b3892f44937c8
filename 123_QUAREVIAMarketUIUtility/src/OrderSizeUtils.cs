using System;
using System.Globalization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.UI.Utility;

/// <summary>
/// Regular expressions validating order size text data receiving from a user for trading hub.
/// </summary>
public static class OrderSizeUtils
{
	/// <summary>
	/// String representation of 0 order size value when formatted/parsed without any digit grouping.
	/// </summary>
	public const string ZERO_ORDER_SIZE_TEXT = "0";

	/// <summary>
	/// String representation of OVERFLOW_ORDER_SIZE_VALUE order size value when formatted/parsed without any digit grouping.
	/// </summary>
	public const string OVERFLOW_ORDER_SIZE_TEXT = "2B+";

	/// <summary>
	/// The maximum possible order size value that can be specified for order cell editor in trading hub.
	/// </summary>
	public const int MAX_EDITOR_ORDER_SIZE_VALUE = 2140000000;

	/// <summary>
	/// The maximum possible order size value.
	/// </summary>
	public const int MAX_ORDER_SIZE_VALUE = int.MaxValue;

	/// <summary>
	/// The minimum possible order size value.
	/// </summary>
	public const int MIN_ORDER_SIZE_VALUE = 0;

	/// <summary>
	/// Prints up to 14 decimals and drops trailing zeros, so 1.20 is shown as "1.2".
	/// </summary>
	private const string SHORTENED_NUMBER_FORMAT = "{0:0.##############}{1}";

	/// <summary>
	/// Added before Math.Floor so that it rounds half up, with a small margin for halves that
	/// double arithmetic stores slightly below .5.
	/// </summary>
	private const double ALMOST_HALF = 0.500000000000001;

	private const int SYMBOL_COUNT_LIMITS = 5;

	/// <summary>
	/// Two-way map between a power of ten and its suffix letter. Parsing goes from letter to power
	/// and formatting goes from power to letter.
	/// </summary>
	private static readonly IReadOnlyDualMap<int, string> _abbreviationByTenPower = new DualMap<int, string>
	{
		{ 3, "K" },
		{ 6, "M" },
		{ 9, "B" }
	};

	/// <summary>
	/// The cell mask suitible for WindowsForms.MaskedTextBox - to edit/input order size.
	/// </summary>
	public static readonly string ORDER_CELL_MASK_EDITOR = string.Concat("(\\d{1,5}|\\d{1,4}[KBM]{1}|\\d{1,2}\\" + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + "|\\d\\" + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + "\\d{1,2}[KBM]?|\\d{2}\\" + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + "\\d[KBM]?|[KBM]{1})");

	/// <summary>
	/// Converts quantityString value to integer value.
	/// </summary>
	/// <param name="quantityString">Quantity string.</param>
	/// <param name="isLimitedByEditorMaximumValue">
	/// A flag specifies, whether maximum value returned should be limited be MAX_EDITOR_ORDER_SIZE_VALUE or MAX_ORDER_SIZE_VALUE.
	/// </param>
	/// <returns>Converted value.</returns>
	public static int ConvertOrderSizeFromString(string quantityString, bool isLimitedByEditorMaximumValue)
	{
		if (!tryGetQuantityValue(quantityString, out var quantity))
		{
			return 0;
		}
		if (!isLimitedByEditorMaximumValue)
		{
			return quantity;
		}
		// The editor cap is 2140000000, which is below int.MaxValue.
		return Math.Min(quantity, MAX_EDITOR_ORDER_SIZE_VALUE);
	}

	/// <summary>
	/// Converts quantityString value to integer value.
	/// </summary>
	/// <param name="quantityString">Quantity string.</param>
	/// <returns>Converted value.</returns>
	public static int ConvertOrderSizeFromString(string quantityString)
	{
		return ConvertOrderSizeFromString(quantityString, isLimitedByEditorMaximumValue: true);
	}

	/// <summary>
	/// Converts orderSize to string value.
	/// </summary>
	/// <param name="orderSize">Order size.</param>
	/// <param name="symbolCountLimit">Notation length limit.</param>
	/// <returns>Converted value.</returns>
	public static string ConvertOrderSizeToString(int orderSize, int symbolCountLimit = SYMBOL_COUNT_LIMITS)
	{
		return ConvertOrderSizeToString((long)orderSize, symbolCountLimit);
	}

	/// <summary>
	/// Converts orderSize to string value.
	/// </summary>
	/// <param name="orderSize">Order size.</param>
	/// <param name="symbolCountLimit">Notation length limit.</param>
	/// <returns>Converted value.</returns>
	public static string ConvertOrderSizeToString(decimal orderSize, int symbolCountLimit = SYMBOL_COUNT_LIMITS)
	{
		return ConvertOrderSizeToString(Convert.ToInt64(orderSize), symbolCountLimit);
	}

	/// <summary>
	/// Converts orderSize to string value.
	/// </summary>
	/// <param name="orderSize">Order size.</param>
	/// <param name="symbolCountLimit">Notation length limit.</param>
	/// <returns>Converted value.</returns>
	public static string ConvertOrderSizeToString(long orderSize, int symbolCountLimit = SYMBOL_COUNT_LIMITS)
	{
		if (orderSize < 0)
		{
			return "0";
		}
		// Anything above int.MaxValue is shown as "2B+". tryGetQuantityValue reads that text back
		// as int.MaxValue.
		if (orderSize > 2147483647L)
		{
			return "2B+";
		}
		// exponent is the number of digits minus one. Values with fewer than symbolCountLimit
		// digits are printed in full: with the default of 5, 12345 stays "12345".
		int exponent = (int)Math.Log10(orderSize);
		if (exponent < symbolCountLimit)
		{
			return orderSize.ToString(CultureInfo.InvariantCulture);
		}
		// groupExponent is the exponent rounded down to a multiple of 3, which picks K, M or B.
		// scaleDownPower scales the value down to its leading digits, and scaleBackPower scales it
		// back to get decimals.
		int exponentInGroup = exponent % 3;
		int groupExponent = exponent - exponentInGroup;
		int scaleDownPower = symbolCountLimit - exponent - 2;
		int scaleBackPower = -(symbolCountLimit - exponentInGroup - 2);
		// Worked example with the limit of 5. For 123456, scaleDownPower is -3 and scaleBackPower
		// is 0, so floor(123.456 + 0.5) gives "123K". For 1234567, scaleDownPower is -4 and
		// scaleBackPower is -2, so 123 × 0.01 gives "1.23M".
		if (scaleBackPower != 0)
		{
			scaleBackPower++;
			scaleDownPower--;
		}
		decimal shownValue = (decimal)(Math.Floor(orderSize * Math.Pow(10.0, scaleDownPower) + ALMOST_HALF) * Math.Pow(10.0, scaleBackPower));
		// Rounding can carry into the next group. For example, 999600 rounds to 1000K, which
		// becomes "1M".
		if (shownValue == 1000m)
		{
			shownValue = decimal.One;
			groupExponent += 3;
		}
		// Powers of ten with no letter in the map get an empty suffix from getLetterForTenPower.
		if (groupExponent <= 12)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.##############}{1}", shownValue, getLetterForTenPower(groupExponent));
		}
		return ConvertOrderSizeToString(2147483647L);
	}

	/// <summary>
	/// Gets next order size.
	/// </summary>
	/// <param name="orderSize">Current order size.</param>
	/// <param name="stepValue">Step value.</param>
	/// <returns>Next order size.</returns>
	public static string GetNextOrderSize(string orderSize, int stepValue)
	{
		if (string.IsNullOrEmpty(orderSize))
		{
			return "0";
		}
		double quantity;
		try
		{
			getOrderSizeParameters(orderSize, out quantity, out var powerOfTen);
			// Below 100K the step is applied to the unit count. "5K" with step 1 gives 5001.
			if (powerOfTen == 1000.0 && quantity < 100.0)
			{
				quantity = Math.Floor(quantity * powerOfTen + stepValue + ALMOST_HALF);
			}
			else if (powerOfTen == 1000.0 && quantity == 100.0 && stepValue < 0)
			{
				quantity = 100000 + stepValue;
			}
			else if (powerOfTen > 1000.0 && quantity == 1.0 && stepValue < 0)
			{
				quantity = Math.Floor(quantity * powerOfTen + ALMOST_HALF) + powerOfTen * stepValue / 1000.0;
			}
			else
			{
				// In the remaining cases the step counts in the shown unit. "2M" with step 1 gives
				// "3M".
				quantity += stepValue;
				quantity = Math.Floor(quantity * powerOfTen + ALMOST_HALF);
			}
		}
		catch (Exception)
		{
			return "0";
		}
		if (quantity < 0.0)
		{
			return "0";
		}
		// Stepping never goes beyond the editor maximum.
		if (quantity > MAX_EDITOR_ORDER_SIZE_VALUE)
		{
			quantity = MAX_EDITOR_ORDER_SIZE_VALUE;
		}
		return ConvertOrderSizeToString(Convert.ToInt64(quantity));
	}

	/// <summary>
	/// Converts quantityString value to integer value.
	/// </summary>
	/// <param name="quantityString">Quantity string.</param>
	/// <param name="quantity">Converted value.</param>
	/// <param name="isLimitedByEditorMaximumValue">
	/// A flag specifies, whether maximum value returned should be limited be MAX_EDITOR_ORDER_SIZE_VALUE or MAX_ORDER_SIZE_VALUE.
	/// </param>
	/// <returns>True, if value can be converted. Otherwise, false.</returns>
	public static bool TryConvertOrderSizeFromString(string quantityString, out int quantity, bool isLimitedByEditorMaximumValue = true)
	{
		if (!tryGetQuantityValue(quantityString, out quantity))
		{
			return false;
		}
		if (isLimitedByEditorMaximumValue)
		{
			quantity = Math.Min(quantity, MAX_EDITOR_ORDER_SIZE_VALUE);
		}
		return true;
	}

	private static void getOrderSizeParameters(string orderSize, out double quantity, out double powerOfTen)
	{
		quantity = 0.0;
		powerOfTen = 1.0;
		try
		{
			int numberLength = orderSize.Length;
			// A non-digit last character is treated as a suffix letter. An unknown letter gives a
			// power of 0, which is a factor of 1.
			if (!char.IsDigit(orderSize, orderSize.Length - 1))
			{
				powerOfTen = Math.Pow(10.0, getTenPowerForLetter(orderSize.Substring(orderSize.Length - 1)));
				numberLength = orderSize.Length - 1;
				// A suffix on its own counts as one unit, so "K" means 1000.
				if (numberLength == 0)
				{
					quantity = 1.0;
					return;
				}
			}
			// Only digits and a decimal point are accepted, read with the invariant culture. A
			// sign or group separator throws.
			quantity = double.Parse(orderSize.Substring(0, numberLength), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			Log.Error("Could not parse order size. Exception: {0}", ex);
			throw;
		}
	}

	private static int getTenPowerForLetter(string letter)
	{
		// The letter is upper-cased first, so "k" is read the same as "K".
		if (!_abbreviationByTenPower.TryGetKey(letter.ToUpper(), out var key))
		{
			return 0;
		}
		return key;
	}

	private static string getLetterForTenPower(int powerOfTen)
	{
		if (!_abbreviationByTenPower.TryGetValue(powerOfTen, out var value))
		{
			return string.Empty;
		}
		return value;
	}

	private static bool tryGetQuantityValue(string quantityString, out int quantity)
	{
		// This initial value is negative, so it is never returned with true.
		quantity = int.MinValue;
		if (string.IsNullOrEmpty(quantityString))
		{
			return false;
		}
		// Round-trips the overflow text that ConvertOrderSizeToString produces.
		if (quantityString == "2B+")
		{
			quantity = int.MaxValue;
			return true;
		}
		try
		{
			getOrderSizeParameters(quantityString, out var parsedQuantity, out var powerOfTen);
			// For example, "1.5K" becomes 1500. Fractions are rounded half up, and values beyond
			// int range are clamped.
			double roundedQuantity = Math.Floor(parsedQuantity * powerOfTen + ALMOST_HALF);
			quantity = ((roundedQuantity > 2147483647.0) ? int.MaxValue : ((int)roundedQuantity));
		}
		catch (Exception)
		{
			return false;
		}
		if (quantity < 0)
		{
			return false;
		}
		return true;
	}
}
