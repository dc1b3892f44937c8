/*
 * Computes the study alert enablement as the AND of its two child observers. Both last values are
 * read before they are combined, so each GetLast is called even when the first is false; with
 * inputs true and false the result is false.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider
{
    sealed class StudyAlertEnablementValueProvider : CompositeEnablementValueProviderBase
    {
        private readonly IObserver<bool> _alertsMoreQuotesEnablementObserver;
        private readonly IObserver<bool> _studiesEnablementObserver;

        public StudyAlertEnablementValueProvider(IObserver<bool> alertsMoreQuotesEnablementObserver, IObserver<bool> studiesEnablementObserver)
            : base(alertsMoreQuotesEnablementObserver, studiesEnablementObserver)
        {
            _alertsMoreQuotesEnablementObserver = alertsMoreQuotesEnablementObserver;
            _studiesEnablementObserver = studiesEnablementObserver;
        }

        public override bool CalculateCompositeEnablement()
        {
            bool alertsMoreQuotesEnablement = _alertsMoreQuotesEnablementObserver.GetLast();
            bool studiesEnablement = _studiesEnablementObserver.GetLast();
            return alertsMoreQuotesEnablement && studiesEnablement;
        }
    }
}
