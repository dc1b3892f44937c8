using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Keeps one TCP client channel per process and builds proxies to the remote action handler.
	/// </summary>
	public static class AgentRemoting
	{
		#region Private Members
		/// <summary>
		/// Under-the-hood storage variable for the <see cref="TcpClientChannel"/> singleton.
		/// </summary>
		private static TcpClientChannel _clientChannel;
		#endregion

		#region Methods
		/// <summary>
		/// Registers a TCP channel for the AgentRemoting namespace.
		/// </summary>
		public static void RegisterTcpChannel()
		{
			// Registering a second channel with the same name throws, so registration is skipped
			// when the name is already present.
			if (!isTcpChannelRegistered())
			{
				// registers the client channel silently (i.e. anyone can make a remote call)
				ChannelServices.RegisterChannel(getTcpClientChannel(), false);
			}
		}

		/// <summary>
		/// Un-registers the TCP channel for the AgentRemoting namespace.
		/// </summary>
		public static void UnregisterTcpChannel()
		{
			// unregister it if its registered
			if (isTcpChannelRegistered())
			{
				// The channel instance is kept after unregistering, so a later RegisterTcpChannel
				// registers the same object again.
				ChannelServices.UnregisterChannel(getTcpClientChannel());
			}
		}

		/// <summary>
		/// Get a reference to the remote action handler using Remoting.
		/// </summary>
		/// <remarks>
		/// The channel must be registered before calling this method.
		/// </remarks>
		/// <param name="server">Name of the server where the action handler is running</param>
		/// <param name="port">Port number that the server is listening on</param>
		/// <returns>Proxy for the remote action handler</returns>
		public static ICenterActionHandler GetRemoteActionHandler(string server, int port)
		{
			return (ICenterActionHandler)Activator.GetObject(
				typeof(ICenterActionHandler),
				string.Format("tcp://{0}:{1}/{2}", server, port, typeof(ICenterActionHandler).Name));
		}

		/// <summary>
		/// Determines if the Tcp channel is registered with the current process.
		/// </summary>
		/// <returns>True if registered</returns>
		private static bool isTcpChannelRegistered()
		{
			// Matches any registered channel with the same name, not only this instance.
			foreach (IChannel chn in ChannelServices.RegisteredChannels)
			{
				if (getTcpClientChannel().ChannelName.Equals(chn.ChannelName))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the TcpClientChannel instance for the AgentRemoting namespace.
		/// </summary>
		/// <remarks>
		/// The purpose of this property is to ensure that there is only one <see cref="TcpClientChannel"/> instance
		/// created in the current process. Subsequent attempts to register more than one channel with the same name
		/// will throw a <see cref="RemotingException"/> due to name conflict. This property will always return the
		/// same <see cref="TcpClientChannel"/> instance for the duration of the process.
		/// </remarks>
		private static TcpClientChannel getTcpClientChannel()
		{
			// The lock ensures concurrent first calls create only one channel.
			lock (typeof(AgentRemoting))
			{
				if (_clientChannel == null)
				{
					// create a TCP channel for the client
					Hashtable ht = new Hashtable();
					// 15 minutes is 900000 ms.
					ht["timeout"] = (int)TimeSpan.FromMinutes(15).TotalMilliseconds; // the amount of time the remote proxy will
																						// wait until it throws a .NET exception
																						// instead of waiting indefinitely
					_clientChannel = new TcpClientChannel(ht, null);
				}

				return _clientChannel;
			}
		}
		#endregion
	}
}
