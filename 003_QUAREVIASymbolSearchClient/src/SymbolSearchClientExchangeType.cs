/*
 * Byte-backed states for an exchange in symbol search, where None is zero and later values count
 * up from one.
 */
namespace QUAREVIA.SymbolSearch.Client
{
	internal enum  SymbolSearchClientExchangeType : byte
	{
		None = 0,
		PrimaryServiceEnabled,
		Delayed,
		EndOfDayDataEnabled,
	};
}
