using System;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.Service.Login;

namespace QUAREVIA.IM.Client
{
	/// <summary>
	/// The object the messenger process serves over IPC to the host's IM controller. Remoting makes
	/// it on the first call, on its own thread; each call runs on the UI thread of the process.
	/// </summary>
	public sealed class IMClientController : MarshalByRefObject, IExtAppController, IIMController
	{
		/// <summary>
		/// The object lives as long as the process, like the controller's own callback wrapper.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		void IExtAppController.Start(IExtAppControllerCallback host)
		{
			invoke(() => IMClient.Instance.SetHost(host));
		}

		void IExtAppController.Login(ConnectionSettings settings, LoginInfo loginInfo)
		{
			invoke(() => IMClient.Instance.Login(settings, loginInfo));
		}

		void IExtAppController.Redirect(string hostname, ushort port)
		{
			SoapLoginModule.GetInstance().SetRedirector(hostname, port);
		}

		void IExtAppController.Logout()
		{
			invoke(IMClient.Instance.Logout);
		}

		uint IExtAppController.GetProcessId()
		{
			return (uint)Process.GetCurrentProcess().Id;
		}

		void IExtAppController.Stop()
		{
			invoke(IMClient.Instance.Stop);
		}

		void IExtAppController.Show()
		{
			invoke(IMClient.Instance.Show);
		}

		/// <summary>
		/// The folders came on the command line; the controller keeps the paths for the next start.
		/// </summary>
		void IExtAppController.SetPath(PathInfo pathInfo)
		{
		}

		void IIMController.SetEnablements(AccessMode mode)
		{
			invoke(() => IMClient.Instance.SetEnablements(mode));
		}

		void IIMController.SendScreenshot()
		{
			invoke(IMClient.Instance.SendScreenshot);
		}

		void IIMController.SendScreenshotFile(string filePath, bool deleteOnComplete)
		{
			invoke(() => IMClient.Instance.SendScreenshotFile(filePath, deleteOnComplete));
		}

		void IIMController.PushMessageToConversation(string message)
		{
			invoke(() => IMClient.Instance.PushMessageToConversation(message));
		}

		private static void invoke(MethodInvoker action)
		{
			IMClient.Instance.SyncInvoke.Invoke(action, null);
		}
	}
}
