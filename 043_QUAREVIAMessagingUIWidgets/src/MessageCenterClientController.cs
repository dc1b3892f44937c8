using System;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.Login;
using QUAREVIA.Metadata.Service.Login;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ControllerContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The object the message center process serves over IPC to the host's message center
	/// controller. Remoting makes it on the first call, on its own thread; each call runs on the UI
	/// thread of the process.
	/// </summary>
	public sealed class MessageCenterClientController : MarshalByRefObject, IExtAppController, IMessageCenterController
	{
		private IExtAppControllerCallback _host;

		/// <summary>
		/// The object lives as long as the process, like the controller's own callback wrapper.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		void IExtAppController.Start(IExtAppControllerCallback host)
		{
			_host = host;
			invoke(() => MessageCenterWindowManager.Instance.SetHost(host));
		}

		/// <summary>
		/// The connection settings go to the form, which hands them to the session; the login module
		/// then logs the session in on a thread of its own and reports whether it succeeded to the host.
		/// </summary>
		void IExtAppController.Login(ConnectionSettings settings, LoginInfo loginInfo)
		{
			invoke(() => MessageCenterWindowManager.Instance.MessageCenterWindow.SetConnectionSettings(settings));
			SoapLoginModule.GetInstance().AsyncLogin(new LoginInformation(loginInfo.Login, loginInfo.Password), (sender, e) =>
			{
				try
				{
					_host.OnLogin(e.Exception == null);
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "[MessageCenterClientController.Login] The login was not reported to the host.");
				}
			});
		}

		void IExtAppController.Redirect(string hostname, ushort port)
		{
			SoapLoginModule.GetInstance().SetRedirector(hostname, port);
		}

		void IExtAppController.Logout()
		{
			SoapLoginModule.GetInstance().Logout();
		}

		uint IExtAppController.GetProcessId()
		{
			return (uint)Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// Ends the process: the session logs out while the window is still there (the window saves
		/// its preferences on the disconnect, and a session that logged out is not logged in
		/// again), then the message loop stops and the forms close.
		/// </summary>
		void IExtAppController.Stop()
		{
			invoke(() =>
			{
				SoapLoginModule.GetInstance().Logout();
				Application.Exit();
			});
		}

		void IExtAppController.Show()
		{
			invoke(() => MessageCenterWindowManager.Instance.MessageCenterWindow.RestoreWindow());
		}

		/// <summary>
		/// The folders came on the command line; the controller keeps the paths for the next start.
		/// </summary>
		void IExtAppController.SetPath(PathInfo pathInfo)
		{
		}

		void IMessageCenterController.NewMessage(MessagePriority messagePriority, string messageSubject, string messageBody)
		{
			invoke(() => MessageCenterWindowManager.Instance.NewMessage(messagePriority, messageSubject, messageBody));
		}

		void IMessageCenterController.SetProperties(MessageCenterProperties properties)
		{
			invoke(() => MessageCenterWindowManager.Instance.MessageCenterWindow.SetProperties(properties));
		}

		void IMessageCenterController.UpdateStatistics()
		{
			invoke(() => MessageCenterWindowManager.Instance.UpdateStatistics());
		}

		private static void invoke(MethodInvoker action)
		{
			MessageCenterWindowManager.SyncInvoke.Invoke(action, null);
		}
	}
}
