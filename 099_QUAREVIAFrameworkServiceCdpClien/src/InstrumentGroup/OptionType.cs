/*
 * Whether an option is a call or a put; Call is 0.
 */
namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	public enum OptionType
	{
		Call,
		Put
	}
}
