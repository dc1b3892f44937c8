/*
 * Recordset contract: callers read its data as a two-dimensional grid and receive change events.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal interface ICdpRecordset
	{
		event EventHandler<RecordsetChangedEventArgs> RecordsetChanged;

		bool IsEmpty();

		object[,] GetData();

		void Close();

		bool IsCompleted();
	}
}
