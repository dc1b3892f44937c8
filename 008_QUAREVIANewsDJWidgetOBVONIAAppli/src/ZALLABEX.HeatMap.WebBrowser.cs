/*
 * Extends the WinForms web browser with two events that the base control does not provide in this
 * form. TitleChanged fires from the Title setter whenever the document title takes a new value.
 * NavigateError comes from a private COM sink that CreateSink attaches to the ActiveX control's
 * DWebBrowserEvents2 connection point. DetachSink releases that connection before the base detach.
 * Both events are raised through EventsHelper.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.News.DJWidget.OBVONIA.ApplicationWrapper
{
    public class HeatMapWebBrowser : WebBrowser
    {
        #region Title

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                // Raising the event only on a real change keeps repeated title notifications with
                // the same text, such as "Quotes" then "Quotes", from firing TitleChanged twice.
                if (_title != value)
                {
                    _title = value;
                    onTitleChanged(new TitleChangedEventArgs(_title));
                }
            }
        }

        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        #endregion

        /// <summary>
        /// Raises the DocumentTitleChanged event.
        /// </summary>
        protected override void OnDocumentTitleChanged(EventArgs e)
        {
            // Because the base method is not called, the standard DocumentTitleChanged event is
            // not raised, so listeners get title updates only through TitleChanged.
            Title = DocumentTitle;
        }

        private void onTitleChanged(TitleChangedEventArgs args)
        {
            EventsHelper.InvokeEventHandler(TitleChanged, this, args);
        }

        #region Cookie, sink and event

        private AxHost.ConnectionPointCookie _cookie;
        private HeatMapWebBrowserEventSink _sink;

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void CreateSink()
        {
            base.CreateSink();
            _sink = new HeatMapWebBrowserEventSink(this);
            // The cookie holds the connection between the sink and the ActiveX instance, so
            // DetachSink can disconnect it later.
            _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, _sink, typeof(DWebBrowserEvents2));
        }

        /// <summary>
        /// Overridden.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void DetachSink()
        {
            // The cookie is cleared after disconnecting, so a repeated DetachSink call, or one
            // made when no sink was attached, skips the disconnect.
            if (_cookie != null)
            {
                _cookie.Disconnect();
                _cookie = null;
            }

            base.DetachSink();
        }

        private class HeatMapWebBrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly HeatMapWebBrowser _parent;

            public HeatMapWebBrowserEventSink(HeatMapWebBrowser parent)
            {
                QUAREVIAUtils.VerifyArgumentNotNull(parent, "parent");
                _parent = parent;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                // COM passes url, frame and statusCode as boxed values, and the casts expect a
                // string, a string and an int.
                _parent.OnNavigateError(new WebBrowserNavigateErrorEventArgs((string)url, (string)frame, (int)statusCode, cancel));
            }
        }

        /// <summary>
        /// Raised when a navigation fails.
        /// </summary>
        public event EventHandler<WebBrowserNavigateErrorEventArgs> NavigateError;

        /// <summary>
        /// Raises the NavigateError event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            EventsHelper.InvokeEventHandler(NavigateError, this, e);
        }

        #endregion
    }


    #region DWebBrowserEvents2

    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// Dispatch id 271 is the one this sink subscribes to, and NavigateError is the only event
        /// declared here.
        /// </summary>
        [DispId(271)]
        void NavigateError(
            [In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,
            [In] ref object URL,
            [In] ref object frame,
            [In] ref object statusCode,
            [In, Out] ref bool cancel);
    }
    #endregion
}
