namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>
	/// String format used for scaled values; None is the default. The low two bits hold one of
	/// FormatBate, FormatFraction and FormatQss; the members from Cdp on are flags combined with |.
	/// </summary>
	public enum ScaleStringFormat
	{
		None,
		FormatBate,
		FormatFraction,
		FormatQss,
		Cdp = 1 << 2,
		ExcludeExchangeSpecificPriceFormatting = 1 << 3,
		ShowMinimalPriceWithTrailingZero = 1 << 4
	}
}
