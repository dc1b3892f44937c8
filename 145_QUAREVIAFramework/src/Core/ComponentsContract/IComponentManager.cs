namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// Creates objects whose constructor parameters are filled from the components the manager
    /// holds.
    /// </summary>
    public interface IComponentManager
    {
        /// <summary>
        /// Creates an object of type <typeparamref name="T"/>. Each constructor parameter is taken
        /// from <paramref name="arguments"/> when one of them fits its type, otherwise from the
        /// manager's components.
        /// </summary>
        T CreateObject<T>(params object[] arguments);
    }
}
