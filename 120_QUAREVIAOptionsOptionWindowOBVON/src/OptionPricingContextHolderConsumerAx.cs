/*
 * Copies the pricing model name and days-to-expiration increment from a context holder into local
 * properties, refreshing them at construction, on Subscribe and whenever ContextChanged is called.
 */
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
    internal sealed class OptionPricingContextHolderConsumerAx : IOptionPricingContextHolderConsumerAx, IOptionPricingContextHolder
    {
        readonly IOptionPricingContextHolderAx _contextHolder;

        public OptionPricingContextHolderConsumerAx(IOptionPricingContextHolderAx contextHolder)
        {
            _contextHolder = contextHolder;
            applyContextChanges();
        }

        public void ContextChanged()
        {
            applyContextChanges();
        }

        public string ModelName { get; private set; }
        public int DaysToExpirationIncrement { get; private set; }

        public void Subscribe()
        {
            // Refreshing after registering picks up any holder changes made before this consumer
            // was set.
            _contextHolder.SetConsumer(this);
            applyContextChanges();
        }

        private void applyContextChanges()
        {
            // Between refreshes these copies can lag the holder's current values.
            ModelName = _contextHolder.ModelName;
            DaysToExpirationIncrement = _contextHolder.DaysToExpirationIncrement;
        }
    }
}
