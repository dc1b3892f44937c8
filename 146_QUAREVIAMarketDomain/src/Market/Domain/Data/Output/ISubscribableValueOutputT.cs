namespace QUAREVIA.Market.Domain.Data.Output
{
    /// <summary>
    /// A subscribable value of type <typeparamref name="T"/>, with its formatted text.
    /// </summary>
    public interface ISubscribableValueOutput<T> : ISubscribableValueOutput
    {
        /// <summary>Gets the value and its text, or null while there is none.</summary>
        new OutputData<T> Value { get; }
    }
}
