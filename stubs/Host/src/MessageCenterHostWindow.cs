// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// side of the message center, which it drives through the message center controller (044): it
// starts the message center process, logs it in, shows it, sends it the host's system notices and
// shows the unread messages the message center reports.

using System;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ControllerContract;

using ControllerConstants = QUAREVIA.Messaging.Service.ControllerContract.Constants;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window for the message center: Start (SetPath, Start, Login, Show), Show, Stop,
    /// a system notice to send (priority, subject, text), the login state and the unread and
    /// urgent counts the message center reports.
    /// </summary>
    public sealed class MessageCenterHostWindow : Form
    {
        private const string LOGIN_SECTION = "MessageCenter";
        private const string WIN32_LIBRARY = "libquarevia_win32.so";
        private const string IPC_CLIENT_CHANNEL_NAME = "QUAREVIA.HostStandIn.IpcClient";

        private readonly string _componentName;
        private readonly IExtAppController _controller;
        private readonly HostIniFile _iniFile;
        private readonly PathInfo _paths;
        private readonly MessageCenterHostCallback _callback = new MessageCenterHostCallback();
        private readonly ComboBox _priority;
        private readonly TextBox _subject;
        private readonly TextBox _body;
        private readonly Label _loginLabel;
        private readonly Label _unreadLabel;
        private readonly Label _urgentLabel;
        private readonly Label _lastLabel;
        private bool _started;

        /// <summary>
        /// Creates the window over a created message center controller; the message center's
        /// configuration (its preferences) goes to <paramref name="configDirectory"/>, its log to
        /// <paramref name="logDirectory"/>; the login is the host's user (<c>[MessageCenter] Login</c>,
        /// <c>Password</c> of quarevia.ini; by default the system user without password).
        /// </summary>
        public MessageCenterHostWindow(string componentName, IExtAppController controller, HostIniFile iniFile, string configDirectory, string logDirectory)
        {
            _componentName = componentName;
            _controller = controller;
            _iniFile = iniFile;
            _paths = new PathInfo { ConfigPath = configDirectory, LogPath = logDirectory };

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(420, 250);
            var start = new Button { Text = "Start", Location = new Point(12, 12), Size = new Size(80, 26) };
            var show = new Button { Text = "Show", Location = new Point(100, 12), Size = new Size(80, 26) };
            var stop = new Button { Text = "Stop", Location = new Point(188, 12), Size = new Size(80, 26) };
            start.Click += (sender, e) => StartMessageCenter();
            show.Click += (sender, e) => _controller.Show();
            stop.Click += (sender, e) => StopMessageCenter();

            _priority = new ComboBox { Location = new Point(12, 52), Size = new Size(90, 24), DropDownStyle = ComboBoxStyle.DropDownList };
            _priority.Items.AddRange(new object[] { MessagePriority.Low, MessagePriority.Normal, MessagePriority.Urgent });
            _priority.SelectedItem = MessagePriority.Normal;
            _subject = new TextBox { Location = new Point(110, 52), Size = new Size(298, 24) };
            _body = new TextBox { Location = new Point(12, 82), Size = new Size(396, 24) };
            var send = new Button { Text = "Send notice", Location = new Point(12, 112), Size = new Size(100, 26) };
            send.Click += (sender, e) => SendNotice((MessagePriority)_priority.SelectedItem, _subject.Text, _body.Text);

            _loginLabel = new Label { Location = new Point(12, 150), Size = new Size(396, 20), Text = "Message center: not started" };
            _unreadLabel = new Label { Location = new Point(12, 172), Size = new Size(396, 20), Text = "Unread: -" };
            _urgentLabel = new Label { Location = new Point(12, 194), Size = new Size(396, 20), Text = "Urgent unread: -" };
            _lastLabel = new Label { Location = new Point(12, 216), Size = new Size(396, 20), Text = "Last: -" };
            Controls.AddRange(new Control[] { start, show, stop, _priority, _subject, _body, send, _loginLabel, _unreadLabel, _urgentLabel, _lastLabel });

            _callback.LoggedIn += isLoggedIn => onUi(() => _loginLabel.Text = "Message center: " + (isLoggedIn ? "logged in" : "logged out"));
            _callback.Exited += () => onUi(() => _loginLabel.Text = "Message center: exited");
            _callback.StatisticUpdated += statistic => onUi(() => showStatistic(statistic));
        }

        /// <summary>The host's callback that the message center reports to.</summary>
        public MessageCenterHostCallback Callback
        {
            get { return _callback; }
        }

        /// <summary>
        /// Starts the message center as the host does: its folders, the start with the host's
        /// callback, the login with the host's user, and shows it.
        /// </summary>
        public void StartMessageCenter()
        {
            ShareWithStartedPrograms(ControllerConstants.RemotingInitializedName);
            _controller.SetPath(_paths);
            _controller.Start(_callback);
            _controller.Login(new ConnectionSettings { ProxyType = ProxyTypes.None },
                new LoginInfo
                {
                    Login = _iniFile.GetValue(LOGIN_SECTION, "Login", Environment.UserName),
                    Password = _iniFile.GetValue(LOGIN_SECTION, "Password", string.Empty)
                });
            _controller.Show();
            // The message center reports its unread messages as they change; the host asks for them once at the start.
            ((IMessageCenterController)_controller).UpdateStatistics();
            _started = true;
            _loginLabel.Text = "Message center: started";
        }

        /// <summary>
        /// Sends a system notice of the host to the message center.
        /// </summary>
        public void SendNotice(MessagePriority priority, string subject, string body)
        {
            Log.Info("[MessageCenterHostWindow.SendNotice] {0} notice '{1}'.", priority, subject);
            ((IMessageCenterController)_controller).NewMessage(priority, subject, body);
        }

        /// <summary>
        /// Stops the message center process.
        /// </summary>
        public void StopMessageCenter()
        {
            if (_started)
            {
                _started = false;
                _controller.Stop();
                _loginLabel.Text = "Message center: stopped";
            }
        }

        /// <summary>
        /// The message center starts with the window, and stops when it closes.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartMessageCenter();
        }

        /// <inheritdoc />
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            StopMessageCenter();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Under Mono, the operating system's side of what the controller and the program it
        /// starts share (stubs/Win32): the controller's named event is shared across processes, and
        /// the programs this process starts run through Win32Start, which gives them the shared events.
        /// Mono does not load the IPC client channel that .NET loads when a call first needs it, so
        /// the host registers it.
        /// </summary>
        internal static void ShareWithStartedPrograms(params string[] eventNames)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return;
            }

            if (Array.Find(ChannelServices.RegisteredChannels, channel => channel.ChannelName == IPC_CLIENT_CHANNEL_NAME) == null)
            {
                ChannelServices.RegisterChannel(new IpcClientChannel(IPC_CLIENT_CHANNEL_NAME, new BinaryClientFormatterSinkProvider()), false);
            }

            foreach (string eventName in eventNames)
            {
                Win32Start.NamedEvents.Share(eventName);
            }

            Environment.SetEnvironmentVariable("LD_PRELOAD", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WIN32_LIBRARY));
        }

        private void showStatistic(MessageStatistic statistic)
        {
            _unreadLabel.Text = "Unread: " + statistic.UnreadCount;
            _urgentLabel.Text = "Urgent unread: " + statistic.UrgentUnreadCount;
            _lastLabel.Text = "Last: " + (statistic.LastMessage == null ? "-" : statistic.LastMessage.Subject);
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
