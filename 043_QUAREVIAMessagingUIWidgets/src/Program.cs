using System;
using System.Runtime.CompilerServices;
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
using ControllerConstants = QUAREVIA.Messaging.Service.ControllerContract.Constants;
using PathTags = QUAREVIA.Framework.Service.ApplicationControllerContract.Constants;

// The message-center tests start the process's components as Main does.
[assembly: InternalsVisibleTo("Messaging.Tests")]

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The message center process (MessageCenter.exe), which the host's message center controller
	/// starts with <c>/log:</c> and <c>/cfg:</c> folders and reaches over IPC.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The process's components: the window manager first, as the model already asks it for
		/// paths and pictures.
		/// </summary>
		internal const string COMPONENTS =
			"<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
			"<component type=\"QUAREVIA.Messaging.UI.Widgets.MessageCenterWindowManager, MessageCenter\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IMessagePublisherContainer, QUAREVIA.Messaging.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.Service.MessageCenter.MessageCenter, QUAREVIA.Messaging.Service.MessageCenter\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IMessageCenter, QUAREVIA.Messaging.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.Service.MessageCenter.PreferencesManager, QUAREVIA.Messaging.Service.MessageCenter\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IPreferencesManager, QUAREVIA.Messaging.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.Service.SystemLogMessageProvider.SystemLogMessageProvider, QUAREVIA.Messaging.Service.SystemLogMessageProvider\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IMessagePublisher, QUAREVIA.Messaging.Service.ClientContract\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.UI.Widgets.MessageGridModel, MessageCenter\">" +
			"<interface type=\"QUAREVIA.Messaging.UI.Widgets.IMessageGridModel, MessageCenter\"/></component>" +
			"<component type=\"QUAREVIA.IM.Service.Client.UserSession, QUAREVIA.IM.Service.Client\">" +
			"<interface type=\"QUAREVIA.IM.Service.ClientContract.IUserSession, QUAREVIA.IM.Service.ClientContract\"/>" +
			"<argument name=\"Server\" value=\"127.0.0.1\"/><argument name=\"Port\" value=\"5222\"/>" +
			"<argument name=\"Domain\" value=\"localhost\"/><argument name=\"Resource\" value=\"MessageCenter\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.Service.BroadcastMessageProvider.MessageProcessor, QUAREVIA.Messaging.Service.BroadcastMessageProvider\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract.IMessageProcessor, QUAREVIA.Messaging.Service.BroadcastMessageProvider\"/></component>" +
			"<component type=\"QUAREVIA.Messaging.Service.BroadcastMessageProvider.BroadcastMessageProvider, QUAREVIA.Messaging.Service.BroadcastMessageProvider\">" +
			"<interface type=\"QUAREVIA.Messaging.Service.ClientContract.IMessageProvider, QUAREVIA.Messaging.Service.ClientContract\"/></component>" +
			"</configuration>";

		private const string IPC_CLIENT_CHANNEL_NAME = "QUAREVIA.MessageCenter.IpcClient";

		[STAThread]
		static void Main(string[] args)
		{
			// The model takes arriving messages only on a named thread.
			Thread.CurrentThread.Name = "MessageCenter";
			// A failure on the UI thread is reported, and the message center keeps running.
			Application.ThreadException += (sender, e) => ExceptionProcessor.Instance.ReportException(e.Exception, "Unhandled exception on the UI thread.");

			// Visual styles and branding before any window is made: the forms read the brand's icon.
			Application.EnableVisualStyles();
			BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
			WindowFrame.BrandingIcon = BrandingHelper.Instance.Icon;

			DomainEnvironment.ConfigDirectory = getPathArgument(args, PathTags.ConfigPathTag) ?? Application.StartupPath;
			DomainEnvironment.LogDirectory = getPathArgument(args, PathTags.LogPathTag) ?? Application.StartupPath;
			Log.SetLogDirectoryPropertyValue(DomainEnvironment.LogDirectory);
			Log.Configure();
			Log.Info("Message center started with: {0}", string.Join(" ", args));

			// The server opens the controller's "remoting initialized" event, so a process that no
			// controller started ends here, before any window is made.
			var ipcServer = new IpcServer(ControllerConstants.IpcChannelName, ControllerConstants.RemotingInitializedName,
				ControllerConstants.IpcPortNameTmpl, ControllerConstants.RemoteObjectName, ControllerConstants.RemoteObjectUrlTmpl);

			var components = new ComponentManager(COMPONENTS, null, null);
			components.Startup();

			// The process reaches its own served object and calls the host back over IPC, so it has
			// a client channel of its own, under a name of its own.
			ChannelServices.RegisterChannel(new IpcClientChannel(IPC_CLIENT_CHANNEL_NAME, new BinaryClientFormatterSinkProvider()), false);
			ipcServer.Start(typeof(MessageCenterClientController));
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
