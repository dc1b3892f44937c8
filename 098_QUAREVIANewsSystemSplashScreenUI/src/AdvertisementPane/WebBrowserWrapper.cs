using System;
using QUAREVIA.Framework.Core.Utility;
using SHDocVw;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.AdvertisementPane
{
	/// <summary>
	/// BeforeNavigateEventArgs contains event arguments used in <see cref="WebBrowserWrapper.BeforeNavigate" /> event.
	/// </summary>
	public sealed class BeforeNavigateEventArgs : global::System.ComponentModel.CancelEventArgs
	{
        /// <summary>
        /// Initializes a BeforeNavigateEventArgs.
        /// </summary>
        /// <param name="url">The destination URL.</param>
		/// <param name="flags">This parameter can be one or more of the following values defined in the BrowserNavConstants enumeration: 
        /// navOpenInNewWindow - 1; 
        /// navNoHistory - 2; 
        /// navNoReadFromCache - 4; 
        /// navNoWriteToCache - 8;</param>
        /// <param name="targetFrameName">The name of the target frame used to display the new window.</param>
        /// <param name="postData">Data to send to the server if the HTTP POST transaction is used. This data specifies form -posting variables.</param>
        /// <param name="headers">HTTP headers used to specify headers when performing an HTTP PUT or HTTP POST transaction.</param>
        /// <param name="cancel">If true, the object indicates that it is going to manage the navigation.</param>
        public BeforeNavigateEventArgs(string url, 
                                        int flags, 
                                        string targetFrameName, 
                                        object postData, 
                                        string headers,
                                        bool cancel)
            : base(cancel)
        {
            Url = url;
            Flags = flags;
            TargetFrameName = targetFrameName;
            PostData = postData;
            Headers = headers;
        }
        /// <summary>
        /// Gets the destination URL
        /// </summary>
        public string Url { get; private set; }
        /// <summary>
		/// Gets event flags. This parameter can be one or more of the following values defined in the BrowserNavConstants enumeration:
        /// navOpenInNewWindow - 1; 
        /// navNoHistory - 2; 
        /// navNoReadFromCache - 4; 
        /// navNoWriteToCache - 8
		/// </summary>
        public int Flags { get; private set; }
        /// <summary>
        /// Gets the name of the target frame used to display the new window.
        /// </summary>
        public string TargetFrameName { get; private set; }
        /// <summary>
        /// Gets or sets data to send to the server if the HTTP POST transaction is used. This data specifies form -posting variables.
        /// </summary>
        public object PostData { get; set; }
        /// <summary>
		/// Gets HTTP headers used to specify headers when performing an HTTP PUT or HTTP POST transaction.
		/// </summary>
        public string Headers { get; private set; }
	}

    /// <summary>
    /// NavigateErrorEventArgs contains event arguments used in <see cref="WebBrowserWrapper.NavigateError" /> event.
    /// </summary>
    public sealed class NavigateErrorEventArgs : global::System.ComponentModel.CancelEventArgs
	{
        /// <summary>
        /// Initializes a NavigateErrorEventArgs
        /// </summary>
        /// <param name="url">The destination URL to be navigated to.</param>
        /// <param name="targetFrameName">The name of the target frame used to display the new window.</param>
        /// <param name="statusCode">The status code of the binding (HTTP/FTP/binding specific, NOT an HRESULT). </param>
        /// <param name="cancel">If the variant of bool data type is True, the object is managing the error handling.</param>
        public NavigateErrorEventArgs(string url, 
                                    string targetFrameName, 
                                    int statusCode,
                                    bool cancel):base(cancel)
        {
            Url = url;
            TargetFrameName = targetFrameName;
            StatusCode = statusCode;
        }
        /// <summary>
        /// Gets the destination URL to be navigated to.
        /// </summary>
        public string Url { get; private set; }
        /// <summary>
		/// Gets the name of the target frame used to display the new window.
		/// </summary>
        public string TargetFrameName { get; private set; }
        /// <summary>
		/// Gets The status code of the binding (HTTP/FTP/binding specific, NOT an HRESULT).
		/// </summary>
        public int StatusCode { get; private set; }	
	}

    /// <summary>
    /// NewWindowEventArgs contains event arguments used in <see cref="WebBrowserWrapper.NewWindowWrapped" /> event.
    /// </summary>
    public sealed class NewWindowEventArgs : global::System.ComponentModel.CancelEventArgs
	{
        /// <summary>
        /// Initializes a NewWindowEventArgs
        /// </summary>
        /// <param name="url">The destination URL.</param>
		/// <param name="flags">This parameter can be one or more of the following values defined in the BrowserNavConstants enumeration: 
        /// navOpenInNewWindow - 1; 
        /// navNoHistory - 2; 
        /// navNoReadFromCache - 4; 
        /// navNoWriteToCache - 8;</param>
		/// <param name="targetFrameName">The name of the target frame used to display the new window.</param>
		/// <param name="postData">Data to send to the server if the HTTP POST transaction is used. This data specifies form -posting variables.</param>
		/// <param name="headers">HTTP headers used to specify headers when performing an HTTP PUT or HTTP POST transaction.</param>
		/// <param name="cancel">If true, the object indicates that it is going to manage the navigation.</param>
        public NewWindowEventArgs(string url, 
            int flags, 
            string targetFrameName, 
            object postData, 
            string headers,
            bool cancel)
            : base(cancel)
        {
            Url = url;
            Flags = flags;
            TargetFrameName = targetFrameName;
            PostData = postData;
            Headers = headers;
        }
        /// <summary>
        /// Gets the destination URL.
        /// </summary>
        public string Url { get; private set; }
        /// <summary>
		/// Gets event flags. This parameter can be one or more of the following values defined in the BrowserNavConstants enumeration:
        /// navOpenInNewWindow - 1; 
        /// navNoHistory - 2; 
        /// navNoReadFromCache - 4; 
        /// navNoWriteToCache - 8
		/// </summary>
        public int Flags { get; private set; }
        /// <summary>
		/// Gets the name of the target frame used to display the new window.
		/// </summary>
        public string TargetFrameName { get; private set; }
        /// <summary>
		/// Gets or sets data to send to the server if the HTTP POST transaction is used. This data specifies form -posting variables.
		/// </summary>
        public object PostData { get; set; }
        /// <summary>
		/// Gets HTTP headers used to specify headers when performing an HTTP PUT or HTTP POST transaction.
		/// </summary>
        public string Headers { get; private set; }
	}

    /// <summary>
    ///     Wrapper for the <see cref="global::System.Windows.Forms.WebBrowser" /> class implementing its own <see cref="WebBrowserWrapper.WebBrowserEvents" /> event handler.
    ///     Used for catching the BeforeNavigate, NewWindow, and NavigateError events, which are not accessible in general <see cref="global::System.Windows.Forms.WebBrowser" />
    ///     class.
    /// </summary>
    public sealed class WebBrowserWrapper : global::System.Windows.Forms.WebBrowser
	{
        /// <summary>
        ///     Raised when a  wrapper is about to browse to a new page.
        /// </summary>
        public event EventHandler<BeforeNavigateEventArgs> BeforeNavigate;
        /// <summary>
        ///		Raised when a new window is about to be created. 
        ///     The WebBrowser control displays the URL in the existing frame if you cancel this event. 
        ///     In Microsoft Internet Explorer, there is typically a pop-up blocker that suppresses this event for unsolicited pop-up windows.
        /// </summary>
        public event EventHandler<NewWindowEventArgs> NewWindowWrapped;
        /// <summary>
        ///     Raised when a navigation error occurs.
        /// </summary>
        public event EventHandler<NavigateErrorEventArgs> NavigateError;

        /// <summary>
        ///      Raises the BeforeNavigate event.
        /// </summary>
        private void onBeforeNavigate(string url, 
                                         int flags, 
                                         string targetFrameName,
                                         ref object postData, 
                                         string headers, 
                                         ref bool cancel)
        {
            // Cancel and PostData are copied into the args and read back after the handlers run,
            // so subscribers can cancel the navigation or replace the post data through the ref
            // parameters.
            var args = new BeforeNavigateEventArgs(url, flags, targetFrameName, postData, headers, cancel);
			
            EventsHelper.InvokeEventHandler(BeforeNavigate, this, args);

            postData = args.PostData;
            cancel = args.Cancel;
        }
		
        /// <summary>
        ///     Raises the NewWindowWrapped event.
        /// </summary>
        private void onNewWindow(string url, 
                                    int flags, 
                                    string targetFrameName, 
                                    ref object postData, 
                                    string headers, 
                                    ref bool processed)
        {
            var args = new NewWindowEventArgs(url, flags, targetFrameName, postData, headers, processed);
			
            EventsHelper.InvokeEventHandler(NewWindowWrapped, this, args);

            postData = args.PostData;
            // The Cancel value of the args is written to the processed flag; setting Cancel tells
            // the browser the new window has been handled.
            processed = args.Cancel;
        }
		
		/// <summary>
        ///     Raises the NavigateError event.
		/// </summary>
        private void onNavigateError(object pDisp, 
                                        ref object url, 
                                        ref object targetFrameName, 
                                        ref object statusCode,
                                        ref bool cancel)
        {
            // The COM event delivers untyped variants, so the URL and frame name are cast to
            // string and the status code to int. A variant of any other type makes this cast
            // throw.
            var args = new NavigateErrorEventArgs((string)url, (string)targetFrameName, (int)statusCode, cancel);

            EventsHelper.InvokeEventHandler(NavigateError, this, args);

            // Only the cancel flag is returned; the url, frame and status references are left
            // unchanged.
            cancel = args.Cancel;
        }

        
        /// <summary>
        /// The cookie and the sink instance are kept as fields so that the connection point and the
        /// event sink stay reachable for as long as the connection is in use.
        /// </summary>
        private global::System.Windows.Forms.AxHost.ConnectionPointCookie _cookie;
        private WebBrowserEvents _events;

        /// <summary>
        /// Connects the <see cref="WebBrowserEvents" /> sink to the browser's DWebBrowserEvents connection point.
        /// </summary>
        protected override void CreateSink()
        {
            base.CreateSink();
            _events = new WebBrowserEvents(this);
            _cookie = new global::System.Windows.Forms.AxHost.ConnectionPointCookie(ActiveXInstance, _events, typeof(DWebBrowserEvents));
        }

        /// <summary>
        /// Disconnects the sink connected by <see cref="CreateSink" />.
        /// </summary>
        protected override void DetachSink()
        {
            if (_cookie != null)
            {
                _cookie.Disconnect();
                _cookie = null;
            }
            base.DetachSink();
        }
		
        /// <summary>
        /// The WebBrowserEvents proxy class, specifies and catches methods, indicating events of interest to the object.
        /// </summary>
        private sealed class WebBrowserEvents : global::System.Runtime.InteropServices.StandardOleMarshalObject,
                                                DWebBrowserEvents
        {
            private readonly WebBrowserWrapper _webBrowser;

            public WebBrowserEvents(WebBrowserWrapper webBrowser)
            {
                _webBrowser = webBrowser;
            }

            #region DWebBrowserEvents Members

            public void BeforeNavigate(string url, 
                                        int flags, 
                                        string targetFrameName,
                                        ref object postData, 
                                        string headers, 
                                        ref bool cancel)
            {
                _webBrowser.onBeforeNavigate(url, flags, targetFrameName, ref postData, headers, ref cancel);
            }

            public void NavigateComplete(string url)
            {}

            public void StatusTextChange(string text)
            {}

            public void ProgressChange(int progress, int progressMax)
            {}

            public void DownloadComplete()
            { }

            public void CommandStateChange(int command, bool enable)
            { }

            public void DownloadBegin()
            { }

            public void NewWindow(string url, 
                                int flags, 
                                string targetFrameName, 
                                ref object postData, 
                                string headers, 
                                ref bool processed)
            {
                _webBrowser.onNewWindow(url, flags, targetFrameName, ref postData, headers, ref processed);
            }

            public void TitleChange(string text)
            { }

            /// <summary>
            /// Frame-level navigation and frame-level new windows are not forwarded, so subscribers
            /// see only top-level events.
            /// </summary>
            public void FrameBeforeNavigate(string url, 
                                            int flags, 
                                            string targetFrameName, 
                                            ref object postData,
                                            string headers, 
                                            ref bool cancel)
            { }

            public void FrameNavigateComplete(string url)
            { }

            public void FrameNewWindow(string url, 
                                        int flags, 
                                        string targetFrameName, 
                                        ref object postData, 
                                        string headers, 
                                        ref bool processed)
            { }

            public void Quit(ref bool cancel)
            { }

            public void WindowMove()
            { }

            public void WindowResize()
            { }

            public void WindowActivate()
            { }

            public void PropertyChange(string property)
            { }
            #endregion
        }
	}
}
