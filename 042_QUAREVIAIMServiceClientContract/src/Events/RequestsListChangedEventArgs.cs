/*
 * Carries the list of client requests that changed.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public class RequestsListChangedEventArgs : EventArgs
	{
		private List<ClientRequest> _list;

		/// <summary>
		/// Keeps the caller's list object itself, which may be null.
		/// </summary>
		public RequestsListChangedEventArgs( List<ClientRequest> list )
		{
			_list = list;
		}

		/// <summary>
		/// Wraps a single request in a new one-item list. A null request gives a list that holds
		/// null.
		/// </summary>
		public RequestsListChangedEventArgs( ClientRequest request )
		{
			_list = new List<ClientRequest>();
			_list.Add( request );
		}

		public List<ClientRequest> List
		{
			get { return _list; }
		}
	}
}
