/*
 * Request manager contract that exposes a state. It runs queries that report through a supplied
 * handler, and it cancels requests and closes recordsets.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal interface ICdpRequestManager
	{
		CdpRequestManagerState State { get; }

		void Open();

		ICdpAsyncRequest Execute(string cdpQuery, EventHandler<CdpRecordsetResponseEventArgs> cdpRecordsetResponseHandler);

		void Cancel(ICdpAsyncRequest cdpAsyncRequest);

		void CloseRecordset(ICdpRecordset recordset, EventHandler<RecordsetChangedEventArgs> completeEventHandler);

		void Close();
	}
}
