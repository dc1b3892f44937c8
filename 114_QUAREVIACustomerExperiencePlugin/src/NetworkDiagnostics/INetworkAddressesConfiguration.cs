/*
 * Settings naming which addresses to include: two built-in server addresses plus a free-text list.
 */
namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public interface INetworkAddressesConfiguration
	{
		bool IncludeDataServerAddress { get; set; }
		bool IncludeSessionManagerAddress { get; set; }
		string IPAddressesOrDNSNames { get; set; }
	}
}
