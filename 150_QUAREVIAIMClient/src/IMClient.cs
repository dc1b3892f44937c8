using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using QUAREVIA.IM.Service.Login;
using QUAREVIA.IM.UI.Widgets.ToastBox;
using QUAREVIA.Metadata.Service.Login;
using ControllerConstants = QUAREVIA.IM.Service.ControllerContract.Constants;
using AccessMode = QUAREVIA.IM.Service.ControllerContract.AccessMode;

namespace QUAREVIA.IM.Client
{
	/// <summary>
	/// The messenger of the process: its session's components, the host it reports to and the
	/// conversation, which is with the user whose chat arrived last. It has no conversation window:
	/// an arriving chat shows a toast, and what the host pushes goes to that user.
	/// </summary>
	internal sealed class IMClient
	{
		private static readonly IMClient _instance = new IMClient();

		private IUserSession _session;
		private IPreferencesManager _preferencesManager;
		private IMessageProcessor _messageProcessor;
		private IContactManager _contactManager;
		private Control _invoker;
		private IExtAppControllerCallback _host;
		private string _conversation;

		private IMClient()
		{
		}

		public static IMClient Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// The UI thread, on which the host's calls and the toasts run.
		/// </summary>
		public ISynchronizeInvoke SyncInvoke
		{
			get { return _invoker; }
		}

		/// <summary>
		/// Takes the components of the started component manager; the local preferences are kept in
		/// <paramref name="configDirectory"/>. Runs on the UI thread.
		/// </summary>
		public void Initialize(ComponentManager components, string configDirectory)
		{
			_session = components.GetInstance<IUserSession>();
			_preferencesManager = components.GetInstance<IPreferencesManager>();
			_messageProcessor = components.GetInstance<IMessageProcessor>();
			_contactManager = components.GetInstance<IContactManager>();
			_preferencesManager.SetLocalConfigPath(configDirectory);

			// The handle makes the control able to run calls of other threads.
			_invoker = new Control();
			IntPtr handle = _invoker.Handle;
			_messageProcessor.SubscribeToMessageReceived(typeof(ChatMessage), (sender, e) => _invoker.BeginInvoke((MethodInvoker)(() => chatReceived((ChatMessage)e.Message))));
		}

		/// <summary>
		/// Keeps the host's callback, which hears of the login from now on.
		/// </summary>
		public void SetHost(IExtAppControllerCallback host)
		{
			_host = host;
		}

		/// <summary>
		/// Hands the connection settings to the session and logs it in on a thread of the login
		/// module; a login that succeeds sets the controller's "login completed" event, for which
		/// the host's later calls wait, and is reported to the host.
		/// </summary>
		public void Login(ConnectionSettings settings, LoginInfo loginInfo)
		{
			SoapLoginModule loginModule = SoapLoginModule.GetInstance();
			loginModule.SetConnectionSettings(settings);
			loginModule.AsyncLogin(new LoginInformation(loginInfo.Login, loginInfo.Password), (sender, e) =>
			{
				if (e.Exception != null)
				{
					Log.Error(e.Exception, "[IMClient.Login] '{0}' is not logged in.", loginInfo.Login);
					reportLogin(false);
					return;
				}

				Log.Info("[IMClient.Login] '{0}' is logged in.", loginInfo.Login);
				EventWaitHandle loginCompleted;
				if (EventWaitHandle.TryOpenExisting(ControllerConstants.LoginCompletedName, out loginCompleted))
					loginCompleted.Set();
				else
					Log.Error("[IMClient.Login] The controller's event '{0}' does not exist.", ControllerConstants.LoginCompletedName);
				reportLogin(true);
			});
		}

		/// <summary>
		/// Logs the session out and tells the host.
		/// </summary>
		public void Logout()
		{
			SoapLoginModule.GetInstance().Logout();
			reportLogin(false);
		}

		/// <summary>
		/// The host's access mode is the user's role, which decides which messages the message
		/// processor lets through: none while unknown, only the support desk's when restricted
		/// (a customer), all with full access (a guest of the support desk), and a support person's.
		/// </summary>
		public void SetEnablements(AccessMode mode)
		{
			switch (mode)
			{
				case AccessMode.Restricted:
					_session.UserRole = UserRole.Customer;
					break;
				case AccessMode.Full:
					_session.UserRole = UserRole.Guest;
					break;
				case AccessMode.CSP:
					_session.UserRole = UserRole.CSP;
					break;
				default:
					_session.UserRole = UserRole.Unknown;
					break;
			}
			Log.Info("[IMClient.SetEnablements] Access {0}: role {1}.", mode, _session.UserRole);
		}

		/// <summary>
		/// With no conversation window, shows the chats not yet read, each in its toast.
		/// </summary>
		public void Show()
		{
			foreach (ChatMessage message in _messageProcessor.GetUnreadMessages(typeof(ChatMessage)))
				showToast(message);
		}

		/// <summary>
		/// Sends <paramref name="text"/> as a chat to the user of the conversation.
		/// </summary>
		public void PushMessageToConversation(string text)
		{
			if (!hasConversation("message"))
				return;

			_messageProcessor.SendMessage(new ChatMessage(_conversation, _session.User.UserId, text, Guid.NewGuid().ToString()));
			Log.Info("[IMClient.PushMessageToConversation] Message sent to '{0}'.", _conversation);
		}

		/// <summary>
		/// Sends a picture of the screen to the user of the conversation; the picture's file is
		/// deleted when the sending ends.
		/// </summary>
		public void SendScreenshot()
		{
			if (!hasConversation("screenshot"))
				return;

			Rectangle screen = SystemInformation.VirtualScreen;
			string path = Path.Combine(Path.GetTempPath(), string.Format("Screenshot {0:yyyy-MM-dd HH-mm-ss}.png", DateTime.Now));
			using (var picture = new Bitmap(screen.Width, screen.Height))
			{
				using (Graphics graphics = Graphics.FromImage(picture))
					graphics.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
				picture.Save(path, ImageFormat.Png);
			}
			SendScreenshotFile(path, true);
		}

		/// <summary>
		/// Sends the file at <paramref name="filePath"/> to the user of the conversation, and deletes
		/// it when the sending ends if <paramref name="deleteOnComplete"/>.
		/// </summary>
		public void SendScreenshotFile(string filePath, bool deleteOnComplete)
		{
			if (!hasConversation("file"))
				return;

			var file = new FileInfo(filePath);
			_messageProcessor.SendFile(new FileMessage(_conversation, _session.User.UserId, file, file.Name), (sender, e) =>
			{
				if (e.State == FileSendingState.SendingData)
					return;

				Log.Info("[IMClient.SendScreenshotFile] '{0}' to '{1}': {2}.", file.Name, _conversation, e.State);
				if (deleteOnComplete)
					File.Delete(file.FullName);
			});
		}

		/// <summary>
		/// Ends the process: the session logs out, then the message loop stops.
		/// </summary>
		public void Stop()
		{
			SoapLoginModule.GetInstance().Logout();
			Application.Exit();
		}

		private void chatReceived(ChatMessage message)
		{
			_conversation = message.From;
			if (_preferencesManager.GetLocalPreferences().DisplayToast)
				showToast(message);
		}

		/// <summary>
		/// A toast with the sender's name (a contact's display name) as its caption and the text; a
		/// click on it reads the chat.
		/// </summary>
		private void showToast(ChatMessage message)
		{
			string sender = _contactManager.ContactExists(message.From) ? _contactManager.GetContactDisplayName(message.From) : message.From;
			var toast = new Toast(sender, message.Text, null, new ChatToastParameters(), BrandingHelper.Instance.Icon, true,
				(source, e) => _messageProcessor.MakeMessageRead(message));
			toast.Control.HideHeaders();
			FormAnimator.Instance.ShowForm(toast);
		}

		private bool hasConversation(string what)
		{
			if (_conversation != null)
				return true;

			Log.Warn("[IMClient] No chat has arrived yet, so the {0} has no conversation to go to.", what);
			return false;
		}

		private void reportLogin(bool isLoggedIn)
		{
			if (_host == null)
				return;

			try
			{
				_host.OnLogin(isLoggedIn);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "[IMClient] The login was not reported to the host.");
			}
		}
	}
}
