/*
 * Reasons a recordset change can carry; Unspecified is the default value.
 */
namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal enum RecordsetChangeReason
	{
		Unspecified,
		RowInserted,
		RowUpdated,
		RowDeleted
	}
}
