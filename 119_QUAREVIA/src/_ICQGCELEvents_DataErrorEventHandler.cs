using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the DataError event: the error object, passed as IDispatch, and its description.
    /// The arguments are those of the same event of _ICQGCELGeneralEvents.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELEvents_DataErrorEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object cqg_error, [In, MarshalAs(UnmanagedType.BStr)] string error_description);
}
