using System.Runtime.InteropServices;

namespace QUAREVIA.IM.Service.ControllerContract
{
    /// <summary>
    /// The host's callback for the instant messenger, beside its <c>IExtAppControllerCallback</c>.
    /// The interface GUID is its COM identity. The controller only tells by it whether the host
    /// takes the messenger's callbacks; the calls themselves go through <c>IExtAppControllerCallback</c>.
    /// </summary>
    [Guid(Constants.ImControllerCallbackInterfaceGuid)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IIMControllerCallback
    {
    }
}
