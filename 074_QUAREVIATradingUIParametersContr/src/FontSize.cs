/*
 * Four font size choices, backed by integers rising from 11 to 14.
 */
namespace QUAREVIA.Trading.UI.ParametersContract
{
	public enum FontSize
	{
		ExtraSmall = 11,
		Small = 12,
		Medium = 13,
		Large = 14
	}
}
