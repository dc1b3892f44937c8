using System;

namespace QUAREVIA.News.DJWidget.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Provides data for the <see cref="HeatMapWebBrowser.NavigateError"/> event.
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        #region Private members

        private bool _cancelValue;
        private string _frameValue;
        private int _statusCodeValue;
        private string _urlValue;

        #endregion

        public override string ToString()
        {
            // The status code is shown in hexadecimal, so a code of 404 appears as 194.
            return string.Format(
                "Cancel={0},Frame={1},Code={2:x},Url={3}",
                _cancelValue,
                _frameValue,
                _statusCodeValue,
                _urlValue);
        }

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="WebBrowserNavigateErrorEventArgs"/> class.
        /// </summary>
        /// <param name="url">The URL to which the frame is being directed.</param>
        /// <param name="frame">The name of the target frame.</param>
        /// <param name="statusCode">The status code of the WinINet error message.</param>
        /// <param name="cancel">Whether the navigation should be canceled.</param>
        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
        {
            // Values are stored as given; a null url or frame is kept as null.
            _urlValue = url;
            _frameValue = frame;
            _statusCodeValue = statusCode;
            _cancelValue = cancel;
        }

        #endregion

        #region Accessors

        #region url

        /// <summary>
        /// Gets or sets the URL to which the frame is being directed.
        /// </summary>
        public string Url
        {
            get { return _urlValue; }
            set { _urlValue = value; }
        }

        #endregion

        #region frame

        /// <summary>
        /// Gets or sets the name of the target frame.
        /// </summary>
        public string Frame
        {
            get { return _frameValue; }
            set { _frameValue = value; }
        }

        #endregion

        #region statusCode

        /// <summary>
        /// Gets or sets the status code of the WinINet error message.
        /// </summary>
        public int StatusCode
        {
            get { return _statusCodeValue; }
            set { _statusCodeValue = value; }
        }

        #endregion

        #region cancel

        /// <summary>
        /// Gets or sets whether the URL navigation should be canceled.
        /// </summary>
        public bool Cancel
        {
            // Setting this affects only these event arguments; it is not passed back to the
            // browser.
            get { return _cancelValue; }
            set { _cancelValue = value; }
        }

        #endregion

        #endregion
    }
}
