/*
 * Turns raw supervisor messages delivered by a proxy into typed events for the splash screen, and
 * sends the SystemReady notification back through the same proxy. Start stores the proxy and
 * subscribes to its MessageReceived event. SendSystemReady and Stop require a prior Start and
 * throw ApplicationException otherwise; Stop detaches and forgets the proxy. Each message carries
 * a type and a pointer to unmanaged data. Depending on the type, the data is decoded as a
 * null-terminated UTF-16 string, a pipe-separated pair or a 32-bit integer before the matching
 * event is raised. Messages that cannot be decoded are logged and dropped instead of raised.
 */
using System;
using QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor;
using QUAREVIA.News.Utility;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.News.System.SplashScreen.Client.Supervisor
{
	/// <summary>
	/// Represents a callback for message processing
	/// </summary>
	public sealed class SupervisorMessageProcessor : ISplashSupervisor
	{
		#region Fields
		/// <summary>
		/// Null until Start and again after Stop; this null check serves as the started flag for
		/// SendSystemReady and Stop.
		/// </summary>
		private ISupervisorMessageProxy _proxy;
		#endregion

		#region Interface ISplashSupervisor

		#region Properties
		#endregion

		#region Events
		/// <summary>
		/// Raised from proxy_OnMessageReceived, one event per supervisor message type. Each
		/// argument type matches how that message's payload is decoded.
		/// </summary>
		public event EventHandler ShowViewFromTray;
		public event EventHandler StopSplash;
		public event EventHandler<DataEventArgs<string>> ShowCurrentStatus;
		public event EventHandler<NewsConnectionEventArgs> ShowNews;
		public event EventHandler<DataEventArgs<string>> ShowCurrentHost;
		public event EventHandler<DataEventArgs<int>> ShowCopyrightYear;
		public event EventHandler<SoftwareVersionEventArgs> ShowCurrentZALLABEXVersion;
		public event EventHandler<DataEventArgs<int>> UpdateTimeZone;
		public event EventHandler<DataEventArgs<bool>> ShowMessageToHoldShift;
		public event EventHandler<DataEventArgs<string>> ShowAdvertisement;
		#endregion

		#region Methods
		#endregion

		#endregion

        #region Public Methods

		/// <exception cref="ApplicationException">If the method was called when Start method had not been called yet</exception>
		public void SendSystemReady()
		{
			Log.Info("[{0}]: SendSystemReady", GetType().Name);
			if (_proxy == null)
			{
				string errorMessage = string.Format("[{0}]: SendSystemReady - method was called before start", GetType().Name);
				Log.Error(errorMessage);
				throw new ApplicationException(errorMessage);
			}
			_proxy.SendMessage(SplashMessageType.SystemReady);
		}

		/// <exception cref="ArgumentNullExceptionG">If any argument is null</exception>
		public void Start(ISupervisorMessageProxy proxy)
		{
			Log.Info("[{0}]: Start", GetType().Name);
			_proxy = Guard.ArgumentNotNull(proxy, "proxy");
			_proxy.MessageReceived += proxy_OnMessageReceived;
		}
			
		public void Stop()
		{
			Log.Info("[{0}]: Stop", GetType().Name);
			if (_proxy == null)
			{
				string errorMessage = string.Format("[{0}]: Stop - method was called before start", GetType().Name);
				Log.Error(errorMessage);
				throw new ApplicationException(errorMessage);
			}
			// Unsubscribes before clearing the field. A second Stop throws because the proxy is
			// already null.
			_proxy.MessageReceived -= proxy_OnMessageReceived;
			_proxy = null;
		}

		#endregion

		#region Private Methods
		private void proxy_OnMessageReceived(object sender, DataEventArgs<SupervisorMessage> e)
		{
			// A null argument is logged and ignored instead of thrown.
			if (e == null)
			{
				Log.Error(string.Format("[{0}]: proxy_OnMessageReceived - EventArgs cannot be null", GetType().Name));
				return;
			}
			try
			{
				var message = e.Data;
				switch (message.Type)
				{
					case SupervisorMessageType.ShowCurrentStatus:
						{
							// PtrToStringUni reads UTF-16 characters up to the first null
							// character.
							var currentStatus = Marshal.PtrToStringUni(message.Data);
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, currentStatus);
							EventsHelper.InvokeEventHandler(ShowCurrentStatus, this, new DataEventArgs<string>(currentStatus));
							break;
						}
					case SupervisorMessageType.ShowCurrentZALLABEXVersion:
						{
							var stringFromQUAREVIA = Marshal.PtrToStringUni(message.Data);
							var separator = new char[] { '|' };
							// Example: "7.2|1234" splits into "7.2" and "1234". Segments after the
							// second are ignored. A string with no pipe yields one segment and is
							// dropped with an error.
							var splittedString = stringFromQUAREVIA.Split(separator);
							if (splittedString.Length < 2)
							{
								Log.Error(string.Format("[{0}]: proxy_OnMessageReceived - Not enough data for message {1} processing", GetType().Name, message.Type));
								break;
							}
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}, {3}", GetType().Name, message.Type, splittedString[0], splittedString[1]);
							var eventArgs = new SoftwareVersionEventArgs(splittedString[0], splittedString[1]);
							EventsHelper.InvokeEventHandler(ShowCurrentZALLABEXVersion, this, eventArgs);
							break;
						}
					case SupervisorMessageType.UpdateTimeZone:
						{
							// The four bytes at the pointer are read as a signed 32-bit integer
							// and forwarded unchanged.
							var timeZoneOffset = Marshal.ReadInt32(message.Data);
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, timeZoneOffset);
							EventsHelper.InvokeEventHandler(UpdateTimeZone, this, new DataEventArgs<int>(timeZoneOffset));
							break;
						}
					case SupervisorMessageType.StopSplash:
						Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received", GetType().Name, message.Type);
						EventsHelper.InvokeEventHandler(StopSplash, this, EventArgs.Empty);
						break;
					case SupervisorMessageType.ShowNews:
						{
							// createShowNewsEventArgs returns null for a malformed payload, and in
							// that case no event is raised.
							var eventArgs = createShowNewsEventArgs(message);
							if (eventArgs != null)
							{
								EventsHelper.InvokeEventHandler(ShowNews, this, eventArgs);
							}
							break;
						}
					case SupervisorMessageType.ShowMessageToHoldShift:
						{
							// Only the exact value 1 means true; 0, 2 or any other value gives
							// false.
							var value = Marshal.ReadInt32(message.Data) == 1;
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, value);
							EventsHelper.InvokeEventHandler(ShowMessageToHoldShift, this, new DataEventArgs<bool>(value));
							break;
						}
					case SupervisorMessageType.ShowCurrentHost:
						{
							var siteName = Marshal.PtrToStringUni(message.Data);
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, siteName);
							EventsHelper.InvokeEventHandler(ShowCurrentHost, this, new DataEventArgs<string>(siteName));
							break;
						}
					case SupervisorMessageType.ShowCopyrightYear:
						{
							var copyrightYear = Marshal.ReadInt32(message.Data);
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, copyrightYear);
							EventsHelper.InvokeEventHandler(ShowCopyrightYear, this, new DataEventArgs<int>(copyrightYear));
							break;
						}
					case SupervisorMessageType.ShowViewFromTray:
						Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received", GetType().Name, message.Type);
						EventsHelper.InvokeEventHandler(ShowViewFromTray, this, EventArgs.Empty);
						break;
					case SupervisorMessageType.ShowAdvertisement:
						{
							// The string is forwarded as received, without decoding.
							var adBase64String = Marshal.PtrToStringUni(message.Data);
							Log.Info("[{0}]: proxy_OnMessageReceived - {1} message received: {2}", GetType().Name, message.Type, adBase64String);
							EventsHelper.InvokeEventHandler(ShowAdvertisement, this, new DataEventArgs<string>(adBase64String));
							break;
						}
					// Types outside the cases above are logged, not raised.
					default:
						Log.Error(string.Format("[{0}]: proxy_OnMessageReceived - Unknown enum value {1}", GetType().Name, message.Type));
						break;
				}
			}
			catch (ArgumentException ex)
			{
				Log.Error(ex, "[{0}]: exception during demarshaling", GetType().Name);
			}
		}

		/// <summary>
		/// Parses a "number|text" payload into event arguments. Example: "12|host" gives 12 and
		/// "host". "abc|host" fails TryParse, while "" and "12" fail the earlier checks. Each
		/// failure is logged and returns null.
		/// </summary>
		private NewsConnectionEventArgs createShowNewsEventArgs(SupervisorMessage message)
		{
			var stringFromQUAREVIA = Marshal.PtrToStringUni(message.Data);
			if (string.IsNullOrEmpty(stringFromQUAREVIA))
			{
				Log.Error(string.Format("[{0}]: createShowNewsEventArgs - Invalid message data", GetType().Name));
				return null;
			}
			var separator = new char[] { '|' };
			var splittedString = stringFromQUAREVIA.Split(separator);
			if (splittedString.Length < 2)
			{
				Log.Error(string.Format("[{0}]: createShowNewsEventArgs - Not enough data for message {1} processing", GetType().Name, message.Type));
				return null;
			}
			Log.Info("[{0}]: createShowNewsEventArgs - {1} message received: {2}, {3}", GetType().Name, message.Type, splittedString[0], splittedString[1]);
			int romId;
			if (!int.TryParse(splittedString[0], out romId))
			{
				Log.Error(string.Format("[{0}]: createShowNewsEventArgs - Invalid rom number {1}", GetType().Name, splittedString[0]));
				return null;
			}
			var eventArgs = new NewsConnectionEventArgs(romId, splittedString[1]);
			return eventArgs;
		}
		#endregion				
	}
}
