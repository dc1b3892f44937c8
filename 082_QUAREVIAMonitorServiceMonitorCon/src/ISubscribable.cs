/*
 * Subscription contract: Subscribe, Unsubscribe and an IsSubscribed flag for the current state.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface ISubscribable
    {
        bool IsSubscribed { get; }

        void Subscribe();

        void Unsubscribe();
    }
}
