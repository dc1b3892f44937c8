/*
 * Immutable value pairing a ConnectionStatus with a text. Equality and the hash both use the
 * status and the text, and ToString prints them as "Status: Text".
 */
using QUAREVIA.Framework.Core.Utility;
using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class ConnectionState : IEquatable<ConnectionState>
	{
		public ConnectionState(ConnectionStatus status, string text)
		{
			Status = status;
			Text = text;
		}

		public ConnectionStatus Status { get; private set; }

		public string Text { get; private set; }

		public bool Equals(ConnectionState other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			// Text is compared with string ==, an ordinal value comparison, so two null texts are
			// equal while null and empty are not.
			return
				Status == other.Status &&
				Text == other.Text;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ConnectionState);
		}

		public override int GetHashCode()
		{
			int hash = HashCodeUtility.SEED;
			hash = HashCodeUtility.hash(hash, Status);
			hash = HashCodeUtility.hash(hash, Text);
			return hash;
		}

		public override string ToString()
		{
			return string.Format("{0}: {1}", Status, Text);
		}
	}
}
