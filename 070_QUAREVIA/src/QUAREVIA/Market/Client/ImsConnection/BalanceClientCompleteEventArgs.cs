using System;

namespace QUAREVIA.Market.Client.ImsConnection
{
	/// <summary>Provides info for 'BalanceClientCompleted' event</summary>
	public sealed class BalanceClientCompleteEventArgs : EventArgs
	{
		/// <summary>Peer's endpoint system type.</summary>
		public readonly int ServerType;
		/// <summary>IP address of the corresponding server.</summary>
		public readonly string Address;
		/// <summary>Creates new instance.</summary>
		/// <param name="serverType">Peer's endpoint system type.</param>
		/// <param name="address">IP address of the corresponding server.</param>
		public BalanceClientCompleteEventArgs(int serverType, string address)
		{
			ServerType = serverType;
			// A null address is stored as an empty string, so handlers never see null here; the
			// server type is passed through unchecked.
			Address = address ?? string.Empty;
		}
	}
}
