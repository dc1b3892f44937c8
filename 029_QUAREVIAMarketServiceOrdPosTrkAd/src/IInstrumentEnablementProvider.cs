/*
 * Two subscriptions: enablement notifications as the [Flags] InstrumentEnablementNotifications,
 * and batches of ContractRootSettings.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IInstrumentEnablementProvider
    {
        IObserver<InstrumentEnablementNotifications> SubscribeOnInstrumentEnablementNotifications();
        IObserver<IEnumerable<ContractRootSettings>> SubscribeOnContractRootSettings();
    }
}
