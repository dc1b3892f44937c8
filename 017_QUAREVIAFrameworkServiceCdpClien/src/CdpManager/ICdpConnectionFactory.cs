/*
 * Factory contract through which callers obtain a connection instance.
 */
namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal interface ICdpConnectionFactory
	{
		ICdpConnection Create();
	}
}
