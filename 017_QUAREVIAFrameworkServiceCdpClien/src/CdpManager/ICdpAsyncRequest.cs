/*
 * Contract for one asynchronous query request. It raises an event when execution starts and
 * another when it completes, carrying the recordset response.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Communication;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
	internal interface ICdpAsyncRequest : IIdentifiable
	{
		event EventHandler<EventArgs> ExecutionStarted;

		event EventHandler<CdpRecordsetResponseEventArgs> ExecutionCompleted;

		void Execute();

		void Cancel();

		void Release();

		void SetTimedOut();

		string CdpQuery { get; }
	}
}
