namespace QUAREVIA.Framework.Core.Components
{
    /// <summary>
    /// An object that wants the component of type <typeparamref name="T"/> as soon as a component
    /// manager has started one (see <see cref="DependencyInjector"/>).
    /// </summary>
    public interface IConsumer<T>
    {
        /// <summary>
        /// Hands the component to the consumer.
        /// </summary>
        void InjectComponent(T component);
    }
}
