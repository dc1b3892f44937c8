using System.Text.RegularExpressions;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Utility;

/// <summary>
/// Keyboard and text checks for typed instrument symbols and spread expressions.
/// </summary>
public static class SymbolEntryUtils
{
	/// <summary>
	/// The instrument symbol regular expression without length limits 
	/// </summary>
	public const string INSTRUMENT_SYMBOL_REGEX = "[\\?\\.\\-a-zA-Z0-9]";

	/// <summary>
	/// Regular expresion for extended notation spread (actual for old hubs who should support this)
	/// </summary>
	public const string EXTENDED_NOTATION_SPREAD_REGEX = "[\\ \\(\\)\\+\\-\\*\\?\\.\\-\\,\\:_a-zA-Z0-9]";

	/// <summary>
	/// Maximum length of the instrument symbol supported by the service
	/// </summary>
	public const int MAX_INSTRUMENT_SYMBOL_LENGTH = 50;

	private static readonly Regex _instrumentSymbolRegex = CreateInstrumentSymbolRegex(50);

	private static readonly Regex _extendedNotationSpreadRegex = CreateSymbolRegex(50, "[\\ \\(\\)\\+\\-\\*\\?\\.\\-\\,\\:_a-zA-Z0-9]");

	public static bool IsSymbolEntryKeyChar(char keyChar)
	{
		// Accepts letters, digits, punctuation, symbols and the space character. Control
		// characters are rejected.
		if (!char.IsLetterOrDigit(keyChar) && !char.IsPunctuation(keyChar) && !char.IsSymbol(keyChar))
		{
			return keyChar == ' ';
		}
		return true;
	}

	public static bool IsSymbolEntryKey(Keys key)
	{
		// Accepts letters, both rows of digit keys, and a few operator and bracket keys.
		if (key < Keys.A || key > Keys.Z)
		{
			if (key < Keys.D0 || key > Keys.D9)
			{
				if (key < Keys.NumPad0 || key > Keys.NumPad9)
				{
					if (key != Keys.Decimal && key != Keys.Multiply && key != Keys.OemOpenBrackets && key != Keys.OemCloseBrackets)
					{
						return key == Keys.Subtract;
					}
					return true;
				}
				return true;
			}
			return true;
		}
		return true;
	}

	public static bool ValidateInstrumentSymbol(string symbol, Regex instrumentSymbolRegex)
	{
		// A null regex is rejected through QUAREVIAUtils. An empty or null symbol returns false.
		QUAREVIAUtils.VerifyArgumentNotNull(instrumentSymbolRegex, "instrumentSymbolRegex");
		if (string.IsNullOrEmpty(symbol))
		{
			return false;
		}
		Match match = instrumentSymbolRegex.Match(symbol);
		// The regex has no anchors. Comparing the first match with the whole symbol makes any
		// disallowed character, or a symbol longer than the limit, fail the check.
		if (match.Success && string.Compare(symbol, match.Value, ignoreCase: true) == 0)
		{
			return true;
		}
		return false;
	}

	public static bool ValidateInstrumentSymbol(string symbol)
	{
		return ValidateInstrumentSymbol(symbol, _instrumentSymbolRegex);
	}

	public static bool ValidateExtendedNotationSpread(string symbol)
	{
		return ValidateInstrumentSymbol(symbol, _extendedNotationSpreadRegex);
	}

	/// <summary>
	/// Creates instrument symbol regular expression with specified length limits.
	/// </summary>
	public static Regex CreateInstrumentSymbolRegex(int maximumLength)
	{
		return CreateSymbolRegex(maximumLength, "[\\?\\.\\-a-zA-Z0-9]");
	}

	public static Regex CreateSymbolRegex(int maximumLength, string regexExpr)
	{
		QUAREVIAUtils.VerifyArgument(maximumLength > 0, "Maximum symbol legth shall be more than 0.");
		// Builds a pattern of the character class repeated 1 to maximumLength times. For example,
		// a limit of 50 gives "[...]{1,50}".
		return new Regex($"{regexExpr}{{1,{maximumLength}}}");
	}
}
