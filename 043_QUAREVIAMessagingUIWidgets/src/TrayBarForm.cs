using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// This form represents UI widget which displays alert icons and other UI tips for Message Center purposes
    /// </summary>
    public sealed class TrayBarForm : Form, IConsumer<IMessageGridModel>
    {
        private IMessageGridModel _model;

        #region Stuff for animated icons

        private static readonly Icon[] _iconsBlue;
        private static readonly Icon[] _iconsRed;
        #endregion

        private MessageStatistic _lastStatistic;
        #region Component Designer generated code

        private IContainer components;
        private NotifyIcon _notifyIcon;
        private Timer _clickSplitter;
        #endregion
        #region Event handlers

        private void notifyIcon_Clicked(object sender, EventArgs e)
        {
            // The icon only becomes visible after _lastStatistic has been assigned, so a click
            // always sees a statistic.
            if (_lastStatistic.LastMessage != null)
            {
                MessageCenterWindowManager.Instance.MessageCenterWindow.RestoreWindow(_lastStatistic.LastMessage);
            }
        }
        #endregion

        #region Construction

        private static Icon loadIcon(byte messageCount, bool isUrgent)
        {
            // A count from 1 to 9 maps to "Red_3" or "Blue_3" and so on. Any count of 10 or more
            // maps to "Red_9_" or "Blue_9_".
            string resourceName = string.Format("{0}_{1}", (isUrgent ? "Red" : "Blue"), messageCount <= 9 ? messageCount.ToString() : "9_");
            return Icon.FromHandle((Properties.Resources.ResourceManager.GetObject(resourceName) as Bitmap).GetHicon());
        }

        static TrayBarForm()
        {
            _iconsBlue = new Icon[10];
            _iconsRed = new Icon[10];
            // i runs from 1 to 10, so slots 0 to 8 hold the icons for 1 to 9 and slot 9 holds the
            // "9_" icon.
            for (byte i = 1; i <= 10; i++)
            {
                _iconsBlue[i - 1] = loadIcon(i, false);
                _iconsRed[i - 1] = loadIcon(i, true);
            }
        }

        public TrayBarForm()
        {
            DependencyInjector.AddConsumer(this);

            this.Icon = 
                QUAREVIA.Framework.UI.BrandingContract.BrandingHelper.Instance.Icon;

            InitializeComponent();

            _notifyIcon.Click += notifyIcon_Clicked;
            _notifyIcon.Visible = false;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns tooltip icon for specified mesage count
        /// </summary>
        /// <param name="messageCount">Must be greater than or equals to zero</param>
        /// <param name="isUrgent">Indicates that the urgent message resides in the container</param>
        /// <returns>A preloaded icon, or null when there are no messages</returns>
        private static Icon getTrayIcon(int messageCount, bool isUrgent)
        {
            if (messageCount <= 0) return null;

            // A count of 1 gives index 0 and 9 gives index 8. Any count of 10 or more gives index
            // 9, the "9_" icon.
            int index = messageCount > 9 ? 9 : messageCount - 1;

            return (isUrgent ? _iconsRed : _iconsBlue)[index];
        }

        private static string getTooltipText(MessageStatistic statistic)
        {
            // With no unread messages the tooltip is empty, matching the hidden icon.
            if (statistic.UnreadCount <= 0) return string.Empty;

            string tooltip = string.Format(
                "You have {0} message{1}.",
                statistic.UnreadCount, statistic.UnreadCount == 1 ? "" : "s");
            if (statistic.IsUrgent)
            {
                tooltip += string.Format(
                    " {0} {1} urgent.",
                    statistic.UrgentUnreadCount, statistic.UrgentUnreadCount == 1 ? "is" : "are");
            }
            return tooltip;
        }

        #endregion

        #region Event handlers

        private void modelUnreadMessageCountChanged(object sender, UnreadMessageCountChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread, so the model's event call returns only after the
                // icon is updated.
                this.Invoke(new EventHandler<UnreadMessageCountChangedEventArgs>(modelUnreadMessageCountChanged), new object[] {sender, e});
                return;
            }

            _lastStatistic = e.Statistic;

            _notifyIcon.Icon = getTrayIcon(_lastStatistic.UnreadCount, _lastStatistic.IsUrgent);

            // The icon is hidden at zero, where getTrayIcon returns null.
            _notifyIcon.Visible = _lastStatistic.UnreadCount > 0;
            _notifyIcon.Text = getTooltipText(_lastStatistic);
        }

        #endregion

        #region Framework.Applicatiion.WindowTableEntry

        /// <summary>
        /// false is always passed, so Show never displays this form, while the form still exists
        /// for the tray icon.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            // Since in framework we have a service that reads this property 
            // lets make tray form invisible
            base.SetVisibleCore(false);
        }

        #endregion

        #region IConsumer implementation

        public void InjectComponent(IMessageGridModel component)
        {
            _model = component;
            _model.UnreadMessageCountChanged += modelUnreadMessageCountChanged;
        }

        #endregion

        #region Implementation of Dispose and InitializeComponents methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

                // The model handler is detached only on an explicit dispose with a designer
                // container, so the model stops calling into a disposed form.
                if (_model != null)
                {
                    _model.UnreadMessageCountChanged -= modelUnreadMessageCountChanged;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TrayBarForm));
            this._notifyIcon = new NotifyIcon(this.components);
            this._clickSplitter = new Timer(this.components);
            this.SuspendLayout();
            // 
            // formTrayBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(396, 234);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "TrayBarForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Form1";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion
        
    }
}
