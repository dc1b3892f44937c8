/*
 * Subscribes to ConnectionState with no arguments, and requests a logon through a separate call.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IGatewayConnectionProvider
    {
        IObserver<ConnectionState> Subscribe();
        void Logon();
    }
}
