using System;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.AdvertisementPane
{
    /// <summary>
    ///     Resizable web browser control
    /// </summary>
    public sealed class AdvertisementPane : UserControl
    {
        #region Events

        /// <summary>
        ///     Occurs after advertisement loaded. It is safe to call <see cref="PerformLayout" />
        ///     method in this callback method
        /// </summary>
        public event EventHandler AdvertisementLoaded;

        /// <summary>
        ///     Occurs when advertisement failed to load
        /// </summary>
        public event EventHandler AdvertisementError;

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="AdvertisementPane" /> class
        /// </summary>
        public AdvertisementPane()
        {
            InitializeComponent();

            _errorOccurred = false;
        }

        /// <summary>
        ///     Shows an advertisement from the specified URL
        /// </summary>
        /// <param name="url">
        ///     The URL to load an advertisement from
        /// </param>
        public void ShowAdvertisement(string url)
        {
            // Set before Navigate so that they already apply to the first page loaded.
            _webBrowser.ScrollBarsEnabled = false;
            _webBrowser.WebBrowserShortcutsEnabled = false;
            _webBrowser.IsWebBrowserContextMenuEnabled = false;
            _webBrowser.ScriptErrorsSuppressed = true; // suppress the JavaScript errors in the advertisement

            _webBrowser.BeforeNavigate += onBeforeNavigate;
            _webBrowser.Navigated += onNavigated;
            _webBrowser.NavigateError += onNavigateError;
            _webBrowser.DocumentCompleted += onDocumentCompleted;
            _webBrowser.NewWindowWrapped += onNewWindowWrapped;

            // Handlers are attached before Navigate so that no event from this load is missed.
            _webBrowser.Navigate(url);
        }

        private void onBeforeNavigate(object sender, BeforeNavigateEventArgs e)
        {
            Log.Info("[{0}]: onBeforeNavigate to url {1} with flags {2}.", GetType().Name, e.Url, e.Flags);
            // Only navigations that would open a new window are redirected to the user's browser.
            // Other navigations stay in the pane.
            if (e.Flags == NavigateFlags.NewWindow)
            {
                e.Cancel = true;
                openInDefaultBrowser(e.Url);
            }
        }

        private void onNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Log.Info("[{0}]: onNavigated to url {1}.", GetType().Name, e.Url);

            /* When advertisement contains JavaScript errors, we need to have event subscription here,
             * not in NavigateError handler, see CE-9792 for more details.
             * Also, we need to suppress these errors in the advertisement, see _webBrowser.ScriptErrorsSuppressed in ShowAdvertisement method.
             */
            if (_webBrowser.Document != null && _webBrowser.Document.Window != null)
            {
                // The document's window exists only after navigation, so script errors can be
                // hooked here and not earlier.
                _webBrowser.Document.Window.Error += onWebBrowserWindowError;
            }
        }

        private void onNavigateError(object sender, NavigateErrorEventArgs e)
        {
            Log.Error("[{0}]: onNavigateError for url {1} with status code {2}.", GetType().Name, e.Url, e.StatusCode);
            // Cancelling stops the browser from showing its own error page. The failure is
            // reported through AdvertisementError instead.
            e.Cancel = true;
            onErrorOccurred();
        }

        private void onDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Log.Info("[{0}]: onDocumentCompleted for url {1} with browser state {2}.", GetType().Name, e.Url, _webBrowser.ReadyState);

            // DocumentCompleted can fire once per frame. Waiting for Complete means only the whole
            // page counts as loaded.
            if (_webBrowser.ReadyState != WebBrowserReadyState.Complete)
            {
                return;
            }

            // Detached before the error check, so AdvertisementLoaded is raised at most once, even
            // if the load failed.
            _webBrowser.DocumentCompleted -= onDocumentCompleted;

            // Once AdvertisementError has been raised, AdvertisementLoaded is never raised.
            if (_errorOccurred)
            {
                return;
            }

            EventsHelper.InvokeEventHandler(AdvertisementLoaded, this, EventArgs.Empty);
        }

        private void onNewWindowWrapped(object sender, NewWindowEventArgs e)
        {
            Log.Info("[{0}]: onNewWindowWrapped for url {1}.", GetType().Name, e.Url);
            e.Cancel = true;
            openInDefaultBrowser(e.Url);
        }

        private static void openInDefaultBrowser(string url)
        {
            Uri uri;
            // Only absolute http or https URLs reach Process.Start, which opens them with the
            // default handler. Null, relative or other-scheme URLs are silently dropped.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        private void onWebBrowserWindowError(object sender, HtmlElementErrorEventArgs e)
        {
            Log.Error("[{0}]: onWebBrowserWindowError for url {1} with description {2}.", GetType().Name, e.Url, e.Description);
            // Marking the error as handled keeps the script error dialog from appearing.
            e.Handled = true;
            onErrorOccurred();
        }

        private void onErrorOccurred()
        {
            // AdvertisementError is raised at most once, however many navigation or script errors
            // arrive.
            if (_errorOccurred)
            {
                return;
            }

            _errorOccurred = true;
            EventsHelper.SafeInvoke(AdvertisementError, this, EventArgs.Empty);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Disposes resources used by the control
        /// </summary>
        /// <param name="disposing">
        ///     true to release both managed and unmanaged resources; false to release only unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                _webBrowser.BeforeNavigate -= onBeforeNavigate;
                _webBrowser.Navigated -= onNavigated;
                _webBrowser.NavigateError -= onNavigateError;
                _webBrowser.DocumentCompleted -= onDocumentCompleted;
                _webBrowser.NewWindowWrapped -= onNewWindowWrapped;

                if (_webBrowser.Document != null && _webBrowser.Document.Window != null)
                {
                    _webBrowser.Document.Window.Error -= onWebBrowserWindowError;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _webBrowser = new WebBrowserWrapper();
            SuspendLayout();
            // 
            // _webBrowser
            // 
            _webBrowser.Dock = DockStyle.Fill;
            _webBrowser.Location = new global::System.Drawing.Point(0, 0);
            _webBrowser.Name = "_webBrowser";
            _webBrowser.Size = new global::System.Drawing.Size(150, 150);
            _webBrowser.TabStop = false;
            // 
            // AdvertisementPane
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_webBrowser);
            this.Name = "AdvertisementPane";
            ResumeLayout(false);
        }

        private global::System.ComponentModel.IContainer components;

        private WebBrowserWrapper _webBrowser;

        #endregion

        /// <summary>
        /// Set by the first error and never cleared.
        /// </summary>
        private bool _errorOccurred;
    }
}
