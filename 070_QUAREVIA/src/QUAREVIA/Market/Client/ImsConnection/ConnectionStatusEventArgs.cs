using QUAREVIA.Framework.Core.UnicasterContract;

namespace QUAREVIA.Market.Client.ImsConnection
{
	/// <summary>Contains arguments for IMS transport connection status notification.</summary>
	public class ConnectionStatusEventArgs : System.EventArgs
	{
		/// <summary>Represents the result of connection status validation.</summary>
		public readonly ConnectionStatus ConnectionStatus;

		/// <summary>
		/// Constructor of the object.
		/// </summary>
		/// <param name="connectionStatus">The result of connection status validation.</param>
		public ConnectionStatusEventArgs(ConnectionStatus connectionStatus) { ConnectionStatus = connectionStatus; }
	}
}
