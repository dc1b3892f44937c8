/*
 * Contract for the splash screen's link to its supervisor: the client reports readiness outward,
 * and each event brings one instruction or display value in, with the payload type chosen per
 * event.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{

/// <summary>
/// Metod to handle start/stop the supervisor
/// </summary>
public interface ISplashSupervisor
{
    /// <summary>
    /// The only outgoing call, matching SplashMessageType.SystemReady, the single
    /// splash-to-supervisor code.
    /// </summary>
    void SendSystemReady();

    /// <summary>
    /// These ten events match the ten SupervisorMessageType codes by name.
    /// </summary>
    event EventHandler ShowViewFromTray;
    event EventHandler StopSplash;
    event EventHandler<DataEventArgs<string>> ShowCurrentStatus;
    event EventHandler<NewsConnectionEventArgs> ShowNews;
    event EventHandler<DataEventArgs<string>> ShowCurrentHost;
    event EventHandler<DataEventArgs<int>> ShowCopyrightYear;
    event EventHandler<SoftwareVersionEventArgs> ShowCurrentZALLABEXVersion;
    event EventHandler<DataEventArgs<int>> UpdateTimeZone;
    event EventHandler<DataEventArgs<bool>> ShowMessageToHoldShift;
    event EventHandler<DataEventArgs<string>> ShowAdvertisement;
}


}
