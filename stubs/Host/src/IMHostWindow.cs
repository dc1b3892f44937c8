// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// side of the instant messenger, which it drives through the IM controller (057): it starts the
// messenger process, points it at the IM server, logs it in, gives it the user's access, shows it,
// pushes text and screenshots into its conversation and stops it; it shows what the messenger
// reports back.

using System;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.IM.Service.ControllerContract;

using ControllerConstants = QUAREVIA.IM.Service.ControllerContract.Constants;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window for the messenger: Start (SetPath, Start, Redirect, Login, SetEnablements,
    /// Show), Show, Stop, the access to set, a text to push into the conversation, a file or a
    /// screenshot to send, and the login state and process the messenger reports.
    /// </summary>
    public sealed class IMHostWindow : Form
    {
        private const string IM_SECTION = "IM";

        private readonly IExtAppController _controller;
        private readonly IIMController _messenger;
        private readonly HostIniFile _iniFile;
        private readonly PathInfo _paths;
        private readonly IMHostCallback _callback = new IMHostCallback();
        private readonly ComboBox _access;
        private readonly TextBox _message;
        private readonly TextBox _file;
        private readonly Label _loginLabel;
        private readonly Label _processLabel;
        private readonly Label _lastLabel;
        private bool _started;

        /// <summary>
        /// Creates the window over a created IM controller; the messenger's configuration (its local
        /// preferences) goes to <paramref name="configDirectory"/>, its log to <paramref name="logDirectory"/>.
        /// The IM server, login and access are the host's (<c>[IM] Server</c> (host:port, by default
        /// 127.0.0.1:5222), <c>Login</c>, <c>Password</c> (by default the system user without password)
        /// and <c>AccessMode</c> (by default Full) of quarevia.ini).
        /// </summary>
        public IMHostWindow(string componentName, IExtAppController controller, HostIniFile iniFile, string configDirectory, string logDirectory)
        {
            _controller = controller;
            _messenger = (IIMController)controller;
            _iniFile = iniFile;
            _paths = new PathInfo { ConfigPath = configDirectory, LogPath = logDirectory };

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(420, 250);
            var start = new Button { Text = "Start", Location = new Point(12, 12), Size = new Size(80, 26) };
            var show = new Button { Text = "Show", Location = new Point(100, 12), Size = new Size(80, 26) };
            var stop = new Button { Text = "Stop", Location = new Point(188, 12), Size = new Size(80, 26) };
            start.Click += (sender, e) => StartMessenger();
            show.Click += (sender, e) => _controller.Show();
            stop.Click += (sender, e) => StopMessenger();

            _access = new ComboBox { Location = new Point(12, 48), Size = new Size(110, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            _access.Items.AddRange(new object[] { AccessMode.Unknown, AccessMode.Restricted, AccessMode.Full, AccessMode.CSP });
            _access.SelectedItem = parseAccess(_iniFile.GetValue(IM_SECTION, "AccessMode", AccessMode.Full.ToString()));
            var setAccess = new Button { Text = "Set access", Location = new Point(130, 47), Size = new Size(100, 26) };
            setAccess.Click += (sender, e) => _messenger.SetEnablements((AccessMode)_access.SelectedItem);

            _message = new TextBox { Location = new Point(12, 82), Size = new Size(260, 24) };
            var push = new Button { Text = "Push message", Location = new Point(280, 81), Size = new Size(128, 26) };
            push.Click += (sender, e) => PushMessage(_message.Text);

            _file = new TextBox { Location = new Point(12, 116), Size = new Size(260, 24) };
            var sendFile = new Button { Text = "Send file", Location = new Point(280, 115), Size = new Size(128, 26) };
            sendFile.Click += (sender, e) => _messenger.SendScreenshotFile(_file.Text, false);
            var screenshot = new Button { Text = "Send screenshot", Location = new Point(12, 148), Size = new Size(128, 26) };
            screenshot.Click += (sender, e) => _messenger.SendScreenshot();

            _loginLabel = new Label { Location = new Point(12, 184), Size = new Size(396, 20), Text = "Messenger: not started" };
            _processLabel = new Label { Location = new Point(12, 206), Size = new Size(396, 20), Text = "Process: -" };
            _lastLabel = new Label { Location = new Point(12, 228), Size = new Size(396, 20), Text = "Last callback: -" };
            Controls.AddRange(new Control[] { start, show, stop, _access, setAccess, _message, push, _file, sendFile, screenshot, _loginLabel, _processLabel, _lastLabel });

            _callback.LoggedIn += isLoggedIn => onUi(() =>
            {
                _loginLabel.Text = "Messenger: " + (isLoggedIn ? "logged in" : "logged out");
                _lastLabel.Text = "Last callback: OnLogin(" + isLoggedIn + ")";
                showProcess();
            });
            _callback.Exited += () => onUi(() => _lastLabel.Text = "Last callback: OnExit()");
            _callback.HelpAsked += helpId => onUi(() => _lastLabel.Text = "Last callback: OnHelp(" + helpId + ")");
        }

        /// <summary>The host's callback that the messenger reports to.</summary>
        public IMHostCallback Callback
        {
            get { return _callback; }
        }

        /// <summary>
        /// Starts the messenger as the host does: its folders, the start with the host's callback,
        /// the IM server, the login with the host's user, the user's access, and shows it.
        /// </summary>
        public void StartMessenger()
        {
            // Under Mono the controller's named events (remoting initialized, login completed) are shared
            // with the messenger as with the message center.
            MessageCenterHostWindow.ShareWithStartedPrograms(ControllerConstants.RemotingInitializedName, ControllerConstants.LoginCompletedName);
            _controller.SetPath(_paths);
            _controller.Start(_callback);
            string[] server = _iniFile.GetValue(IM_SECTION, "Server", "127.0.0.1:5222").Split(':');
            _controller.Redirect(server[0], ushort.Parse(server[1]));
            _controller.Login(new ConnectionSettings { ProxyType = ProxyTypes.None },
                new LoginInfo
                {
                    Login = _iniFile.GetValue(IM_SECTION, "Login", Environment.UserName),
                    Password = _iniFile.GetValue(IM_SECTION, "Password", string.Empty)
                });
            _messenger.SetEnablements((AccessMode)_access.SelectedItem);
            _controller.Show();
            _started = true;
            _loginLabel.Text = "Messenger: started";
        }

        /// <summary>
        /// Pushes a text into the messenger's conversation.
        /// </summary>
        public void PushMessage(string message)
        {
            Log.Info("[IMHostWindow.PushMessage] '{0}'.", message);
            _messenger.PushMessageToConversation(message);
        }

        /// <summary>
        /// Stops the messenger process.
        /// </summary>
        public void StopMessenger()
        {
            if (_started)
            {
                _started = false;
                _controller.Stop();
                _loginLabel.Text = "Messenger: stopped";
                showProcess();
            }
        }

        /// <summary>
        /// The messenger starts with the window, and stops when it closes.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartMessenger();
        }

        /// <inheritdoc />
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            StopMessenger();
            base.OnFormClosed(e);
        }

        private static AccessMode parseAccess(string value)
        {
            AccessMode mode;
            return Enum.TryParse(value, true, out mode) ? mode : AccessMode.Full;
        }

        private void showProcess()
        {
            uint processId = _controller.GetProcessId();
            _processLabel.Text = "Process: " + (processId == 0 ? "none" : processId.ToString());
        }

        private void onUi(MethodInvoker action)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(action);
            }
        }
    }
}
