namespace QUAREVIA.Framework.Service.ComponentsFactoryContract
{
    /// <summary>
    /// Creates the application's own (native) components by their interface.
    /// </summary>
    public interface IComponentsFactory
    {
        /// <summary>
        /// Creates the component implementing <typeparamref name="T"/>; null when there is none.
        /// </summary>
        T CreateComponent<T>() where T : class;
    }
}
