/*
 * Consolidation phases that separate data preparation from data sending.
 */
namespace QUAREVIA.Framework.Service.CdpClient.Refreshing
{
	public enum CdpConsolidationState
	{
		DataPreparation,
		DataSending
	}
}
