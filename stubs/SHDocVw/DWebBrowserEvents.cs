// Stand-in for SHDocVw's DWebBrowserEvents (SHDocVw): the browser control's original event
// dispinterface, which a sink implements to hear of navigations and new windows. Its interface id and
// dispatch ids are those of the Windows SDK (exdisp.h, exdispid.h), so a sink can be connected to the
// control where the control exists; under Mono there is no such ActiveX control and nothing connects.

using System.Runtime.InteropServices;

namespace SHDocVw
{
    /// <summary>
    /// Events of the web browser control.
    /// </summary>
    [ComImport]
    [Guid("EAB22AC2-30C1-11CF-A7EB-0000C05BAE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWebBrowserEvents
    {
        /// <summary>Before a navigation; setting <paramref name="cancel"/> stops it.</summary>
        [DispId(100)]
        void BeforeNavigate(string url, int flags, string targetFrameName, ref object postData, string headers, ref bool cancel);

        /// <summary>A navigation has completed.</summary>
        [DispId(101)]
        void NavigateComplete(string url);

        /// <summary>The status bar text has changed.</summary>
        [DispId(102)]
        void StatusTextChange(string text);

        /// <summary>The download progress has changed.</summary>
        [DispId(108)]
        void ProgressChange(int progress, int progressMax);

        /// <summary>A download has completed.</summary>
        [DispId(104)]
        void DownloadComplete();

        /// <summary>A command (back, forward) has become enabled or disabled.</summary>
        [DispId(105)]
        void CommandStateChange(int command, bool enable);

        /// <summary>A download has begun.</summary>
        [DispId(106)]
        void DownloadBegin();

        /// <summary>A new window is to be opened; setting <paramref name="processed"/> means the
        /// sink has handled it.</summary>
        [DispId(107)]
        void NewWindow(string url, int flags, string targetFrameName, ref object postData, string headers, ref bool processed);

        /// <summary>The document title has changed.</summary>
        [DispId(113)]
        void TitleChange(string text);

        /// <summary>Before a navigation in a frame.</summary>
        [DispId(200)]
        void FrameBeforeNavigate(string url, int flags, string targetFrameName, ref object postData, string headers, ref bool cancel);

        /// <summary>A navigation in a frame has completed.</summary>
        [DispId(201)]
        void FrameNavigateComplete(string url);

        /// <summary>A frame is to open a new window.</summary>
        [DispId(204)]
        void FrameNewWindow(string url, int flags, string targetFrameName, ref object postData, string headers, ref bool processed);

        /// <summary>The application is closing.</summary>
        [DispId(103)]
        void Quit(ref bool cancel);

        /// <summary>The window has moved.</summary>
        [DispId(109)]
        void WindowMove();

        /// <summary>The window has been resized.</summary>
        [DispId(110)]
        void WindowResize();

        /// <summary>The window has been activated.</summary>
        [DispId(111)]
        void WindowActivate();

        /// <summary>A property of the control has changed.</summary>
        [DispId(112)]
        void PropertyChange(string property);
    }
}
