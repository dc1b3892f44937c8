/*
 * Connection contract: opened with a data source, credentials, timeout and memory limit, then
 * creates requests per query.
 */
namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal interface ICdpConnection
	{
		void Open(string dataSource, string userId, string password, int initTimeout, string cdpMemoryLimitation);

		void Close();

		ICdpAsyncRequest CreateRequest(string cdpQuery);
	}
}
