using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.Remoting;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using ControllerConstants = QUAREVIA.IM.Service.ControllerContract.Constants;
using PathTags = QUAREVIA.Framework.Service.ApplicationControllerContract.Constants;

namespace QUAREVIA.IM.Client
{
	/// <summary>
	/// The instant messenger's process, which the host's IM controller (057) starts with <c>/log:</c>,
	/// <c>/cfg:</c> and <c>/snd:</c> folders and reaches over IPC.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The process's components: the session to the XMPP server (as the message center's, on this
		/// machine unless the host redirects it), its preferences, messages and contacts.
		/// </summary>
		internal static readonly string COMPONENTS =
			"<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
			"<component type=\"QUAREVIA.IM.Service.Client.UserSession, QUAREVIA.IM.Service.Client\">" +
			"<interface type=\"QUAREVIA.IM.Service.ClientContract.IUserSession, QUAREVIA.IM.Service.ClientContract\"/>" +
			"<argument name=\"Server\" value=\"127.0.0.1\"/><argument name=\"Port\" value=\"5222\"/>" +
			"<argument name=\"Domain\" value=\"localhost\"/><argument name=\"Resource\" value=\"" + ControllerConstants.IM_RESOURCE_NAME + "\"/></component>" +
			"<component type=\"QUAREVIA.IM.Service.Client.PreferencesManager, QUAREVIA.IM.Service.Client\">" +
			"<interface type=\"QUAREVIA.IM.Service.ClientContract.IPreferencesManager, QUAREVIA.IM.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.IM.Service.Client.MessageProcessor, QUAREVIA.IM.Service.Client\">" +
			"<interface type=\"QUAREVIA.IM.Service.ClientContract.IMessageProcessor, QUAREVIA.IM.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.IM.Service.Client.ContactManager, QUAREVIA.IM.Service.Client\">" +
			"<interface type=\"QUAREVIA.IM.Service.ClientContract.IContactManager, QUAREVIA.IM.Service.ClientContract\"/></component>" +
			"</configuration>";

		private const string IPC_SERVER_CHANNEL_NAME = "QUAREVIA.IM.Ipc";
		private const string IPC_CLIENT_CHANNEL_NAME = "QUAREVIA.IM.IpcClient";

		[STAThread]
		static void Main(string[] args)
		{
			Thread.CurrentThread.Name = ControllerConstants.ClientProcessName;
			// A failure on the UI thread is reported, and the messenger keeps running.
			Application.ThreadException += (sender, e) => ExceptionProcessor.Instance.ReportException(e.Exception, "Unhandled exception on the UI thread.");

			// Visual styles and branding before any window is made: the toasts show the brand's icon.
			Application.EnableVisualStyles();
			BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
			WindowFrame.BrandingIcon = BrandingHelper.Instance.Icon;

			DomainEnvironment.ConfigDirectory = getPathArgument(args, PathTags.ConfigPathTag) ?? Application.StartupPath;
			DomainEnvironment.LogDirectory = getPathArgument(args, PathTags.LogPathTag) ?? Application.StartupPath;
			Log.SetLogDirectoryPropertyValue(DomainEnvironment.LogDirectory);
			Log.Configure();
			Log.Info("Instant messenger started with: {0}", string.Join(" ", args));

			// The server opens the controller's "remoting initialized" event, so a process that no
			// controller started ends here.
			var ipcServer = new IpcServer(IPC_SERVER_CHANNEL_NAME, ControllerConstants.RemotingInitializedName,
				ControllerConstants.IpcPortNameTmpl, ControllerConstants.RemoteObjectName, ControllerConstants.RemoteObjectUrlTmpl);

			var components = new ComponentManager(COMPONENTS, null, null);
			components.Startup();
			IMClient.Instance.Initialize(components, DomainEnvironment.ConfigDirectory);

			// The process reaches its own served object and calls the host back over IPC, so it has
			// a client channel of its own.
			ChannelServices.RegisterChannel(new IpcClientChannel(IPC_CLIENT_CHANNEL_NAME, new BinaryClientFormatterSinkProvider()), false);
			ipcServer.Start(typeof(IMClientController));
			try
			{
				Application.Run();
			}
			finally
			{
				ipcServer.Stop();
				components.Shutdown();
			}
		}

		/// <summary>
		/// The folder given as <c>tag + escaped path</c>, or null.
		/// </summary>
		private static string getPathArgument(string[] args, string tag)
		{
			foreach (string arg in args)
				if (arg.StartsWith(tag, StringComparison.OrdinalIgnoreCase))
					return Uri.UnescapeDataString(arg.Substring(tag.Length));

			return null;
		}
	}
}
