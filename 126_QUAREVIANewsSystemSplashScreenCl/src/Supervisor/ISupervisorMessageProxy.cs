using System.Runtime.InteropServices;
using QUAREVIA.Framework.Domain.DataContract.Observers;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{
/// <summary>
/// Supervisor message codes
/// </summary>
[ComVisible(true)]
public enum SupervisorMessageType
{
    /// <summary>
    /// Raised when welcome window needs to be shown if it was sent to tray
    /// </summary>
    ShowViewFromTray = 1,

    /// <summary>
    /// Raised when no more need to see that splash - app was ready or
    /// it was a mistake starting a splash
    /// </summary>
    StopSplash = 2,
    /// <summary>
    /// The numeric values are part of the COM-visible contract, so changing or reusing one changes
    /// which message a code means.
    /// </summary>
    ShowCurrentStatus = 3,
    ShowNews = 4,
    ShowCurrentHost = 5,
    ShowCopyrightYear = 6,
    ShowCurrentZALLABEXVersion = 7,
    UpdateTimeZone = 8,
    ShowMessageToHoldShift = 9,
    ShowAdvertisement = 10
}

/// <summary>
/// Values travel from client to supervisor, opposite to SupervisorMessageType, and are also fixed
/// by COM visibility.
/// </summary>
[ComVisible(true)]
public enum SplashMessageType
{
    /// <summary>
    /// Sent to supervisor by client when wellcome screen showed
    /// </summary>
    SystemReady = 1
}


/// <summary>
/// Processor of data received from neutral thread and sent to main UI thread
/// and returned back when UI thread done with it.
/// Serialize data from neutral thread, which triggered data vent to process it
/// in main UI thread.
///
/// During event handling  threads block exchanged handle before process message and sent it back
/// when processed, so neutral thread needs to wait untill work is done. This allows
/// to pass references, not copies, of message data.
/// </summary>
public interface ISupervisorMessageProxy
{
    /// <summary>
    /// Message data is passed by reference, so handlers must finish with it before returning, while
    /// the sending thread is still waiting.
    /// </summary>
    event DataEventHandler<SupervisorMessage> MessageReceived;

    void SendMessage(SplashMessageType messageType);
}


}
