/*
 * Delivers a list of history messages together with the request ID they answer.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public class HistoryArrivedEventArgs : EventArgs
	{
		private List<Message> _history;
		// requestID used as identifier for some client application queue id
		private string _requestId;

		public HistoryArrivedEventArgs( List<Message> history, string requestId )
		{
			// The caller's list reference is stored as is, so handlers share the same list object
			// as the code that raised the event.
			_history = history;
			_requestId = requestId;
		}

		public List<Message> History
		{
			get
			{
				return _history;
			}
		}

		public string RequestId
		{
			get
			{
				return _requestId;
			}
		}
	}
}
