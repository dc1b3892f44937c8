using System;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{


/// <summary>
/// Contract for watching the supervisor between Start and Stop and raising SupervisorDied.
/// </summary>
public interface ISupervisorWatcher
{
    event EventHandler SupervisorDied;

    void Start();
    void Stop();
}


}
