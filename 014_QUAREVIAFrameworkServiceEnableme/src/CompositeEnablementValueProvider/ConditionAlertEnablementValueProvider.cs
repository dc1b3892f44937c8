/*
 * Computes the condition alert enablement as true only when every child observer's last value is
 * true; All stops at the first false, so later observers are not read.
 */
using System;
using System.Linq;

namespace QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    sealed class ConditionAlertEnablementValueProvider : CompositeEnablementValueProviderBase
    {
        public ConditionAlertEnablementValueProvider(IObserver<bool> alertsMoreQuotesEnablementObserver, IObserver<bool> conditionAlertsEnablementObserver)
            : base(alertsMoreQuotesEnablementObserver, conditionAlertsEnablementObserver)
        { }

        public override bool CalculateCompositeEnablement() => Observers.All(observer => observer.GetLast());
    }
}
