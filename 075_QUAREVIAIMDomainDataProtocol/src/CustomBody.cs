/*
 * Holds an id and a body string, both fixed at construction and stored without checks, so either
 * may be null.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[Serializable]
	public class CustomBody
	{
		private string _id;
		private string _body;

		public CustomBody(string id, string body)
		{
			_id = id;
			_body = body;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Body
		{
			get { return _body; }
		}
	}
}
