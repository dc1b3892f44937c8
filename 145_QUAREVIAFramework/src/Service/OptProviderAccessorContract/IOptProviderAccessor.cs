namespace QUAREVIA.Framework.Service.OptProviderAccessorContract
{
    /// <summary>
    /// Access to the application's order, position and account providers (the ORILib provider
    /// interfaces) and the subscriptions of .NET consumers to them.
    /// </summary>
    public interface IOptProviderAccessor
    {
        /// <summary>
        /// Gets the provider of type <typeparamref name="TProvider"/>.
        /// </summary>
        TProvider GetProvider<TProvider>();

        /// <summary>
        /// Requests the provider of type <typeparamref name="TProvider"/>; it is handed to the
        /// consumer's SetProviderAsync when available.
        /// </summary>
        void GetProviderAsync<TProvider, TConsumer>(TConsumer consumer);

        /// <summary>
        /// Subscribes a consumer to a provider and returns the consumer the provider's requests must
        /// be placed with.
        /// </summary>
        TConsumer Subscribe<TProvider, TConsumer>(TProvider provider, TConsumer consumer);

        /// <summary>
        /// Removes the subscriptions of a consumer.
        /// </summary>
        void Unsubscribe<TConsumer>(TConsumer consumer);
    }
}
