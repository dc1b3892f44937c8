using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// Handler of the DataError event of the general events: the error object, passed as IDispatch,
    /// and its description. The arguments are those of _ICQGCELGeneralEvents.DataError.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICQGCELGeneralEvents_DataErrorEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object cqg_error, [In, MarshalAs(UnmanagedType.BStr)] string error_description);
}
