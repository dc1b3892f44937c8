namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>
	/// String format used for scaled values; None is the default.
	/// </summary>
	public enum ScaleStringFormat
	{
		None,
		FormatBate,
		FormatFraction,
		FormatQss
	}
}
