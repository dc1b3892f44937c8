using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    /// <summary>
    /// The first event source the control names to COM; the control's own events are those of
    /// <see cref="ICurveControlAxEventSource"/>, and no event of this code belongs here.
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICurveControlAxEventSourceBase
    {
    }
}
