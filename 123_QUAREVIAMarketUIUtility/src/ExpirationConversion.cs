using System;
using System.Collections.Generic;
using System.Globalization;

namespace QUAREVIA.Market.UI.Utility;

/// <summary>
/// Utility class containing methods to convert Expiration values to strings.
/// </summary>
public static class ExpirationConversion
{
	/// <summary>
	/// Futures month codes, indexed by month minus one: F is January and Z is December. The order
	/// must match the two name arrays below.
	/// </summary>
	private static readonly char[] _month = new char[12]
	{
		'F',
		'G',
		'H',
		'J',
		'K',
		'M',
		'N',
		'Q',
		'U',
		'V',
		'X',
		'Z'
	};

	private static readonly IDictionary<char, string> _monthLetterToNameMap;

	private static readonly string[] _longMonthName;

	private static readonly string[] _normalMonthName;

	/// <summary>
	/// The arrays are built before the loop because it reads _normalMonthName. Dictionary.Add
	/// throws if a letter appears twice in _month.
	/// </summary>
	static ExpirationConversion()
	{
		_monthLetterToNameMap = new Dictionary<char, string>();
		_longMonthName = new string[12]
		{
			"January", "February", "March", "April", "May", "June", "July", "August", "September", "October",
			"November", "December"
		};
		_normalMonthName = new string[12]
		{
			"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct",
			"Nov", "Dec"
		};
		for (int i = 0; i < _month.Length; i++)
		{
			// Maps each month code to its short name, so 'H' maps to "Mar".
			_monthLetterToNameMap.Add(_month[i], _normalMonthName[i]);
		}
	}

	/// <summary>
	/// Returns a month in "Month" + "space" + "{ 2-digit year }" format.
	/// </summary>
	/// <param name="expiration">Instance representing expiration month.</param>
	/// <returns>Month name with a 2-digit year.</returns>
	public static string ToLongExpirationMonth(DateTime expiration)
	{
		// DateTime.Month is 1 to 12, so the index is always 0 to 11.
		int monthIndex = expiration.Month - 1;
		int year = expiration.Year;
		// Keeps only the last two digits of the year, so 2025 becomes 25 and 2005 becomes "05"
		// after "00" formatting.
		year %= 100;
		return $"{_longMonthName[monthIndex]} {year.ToString("00", CultureInfo.InvariantCulture)}";
	}

	/// <summary>
	/// Returns a month in "Mon" + "space" + "{ 2-digit year }" format.
	/// </summary>
	/// <param name="expiration">Instance representing expiration month.</param>
	/// <returns>Short month name with a 2-digit year.</returns>
	public static string ToShortExpirationMonth(DateTime expiration)
	{
		int monthIndex = expiration.Month - 1;
		int year = expiration.Year;
		year %= 100;
		return $"{_normalMonthName[monthIndex]} {year.ToString("00", CultureInfo.InvariantCulture)}";
	}

	/// <summary>
	/// Returns a month in "Mon" + "space" + "{ 2-digit year }" format.
	/// </summary>
	/// <param name="expiration">Expiration string from an ICQGInstrument object.</param>
	/// <returns>Short month name with a 2-digit year.</returns>
	public static string ToShortExpirationMonth(string expiration)
	{
		// The input must be a month letter followed by a year, such as "H25". Anything shorter
		// gives an empty string.
		if (string.IsNullOrEmpty(expiration) || expiration.Length < 2)
		{
			return string.Empty;
		}
		// The letter lookup is case-sensitive, so only upper-case codes are recognised.
		if (!_monthLetterToNameMap.TryGetValue(expiration[0], out var value))
		{
			return string.Empty;
		}
		int result;
		// Whatever follows the letter is parsed as the year and padded to two digits, so "H5"
		// gives "Mar 05". A longer year such as "H2025" is printed in full.
		if (!int.TryParse(expiration.Substring(1), out result))
		{
			return string.Empty;
		}
		return $"{value} {result.ToString("00", CultureInfo.InvariantCulture)}";
	}

	/// <summary>
	/// Returns expiration month code.
	/// </summary>
	/// <param name="expiration">Instance representing expiration month.</param>
	/// <returns>Expiration month code.</returns>
	public static string ToExpirationMonth(DateTime expiration)
	{
		int monthIndex = expiration.Month - 1;
		int year = expiration.Year;
		year %= 100;
		// For example, 15 March 2025 gives "H25".
		return $"{_month[monthIndex]}{year.ToString("00", CultureInfo.InvariantCulture)}";
	}
}
