namespace QUAREVIA.Market.Domain.Data.Output
{
    /// <summary>
    /// A value that is read after subscribing: its state tells whether the value is there.
    /// </summary>
    public interface ISubscribableValueOutput
    {
        /// <summary>Gets the value, or null while there is none.</summary>
        object Value { get; }

        /// <summary>Gets the state of the value request.</summary>
        ValueRequestState State { get; }

        /// <summary>Starts requesting the value.</summary>
        void Subscribe();

        /// <summary>Stops requesting the value.</summary>
        void Unsubscribe();
    }
}
