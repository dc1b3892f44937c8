using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Factory is the manager of the IWidgetFactory members. It provides an access to each IWidgetFactory
    /// with its key.
    /// </summary>
    public class Factory : IFactory
    {
        /// <summary>
        /// Duplicate factories and duplicate keys are not rejected. The order of addition decides
        /// which factory GetFactory finds.
        /// </summary>
        private List<IWidgetFactory> _widgetFactories = new List<IWidgetFactory>();

        /// <summary>
        /// An array of added IWidgetFactory instances.
        /// </summary>
        public IWidgetFactory[] WidgetFactories
        {
            // A copy is returned, so changing the array does not change the registered factories.
            get { return _widgetFactories.ToArray(); }
        }

        /// <summary>
        /// The function adds a new IWidgetFactory member to internal collection.
        /// </summary>
        /// <param name="widgetFactory">An instance of IWidgetFactory implementor.</param>
        public void AddFactory(IWidgetFactory widgetFactory)
        {
            if (widgetFactory == null)
            {
                throw new ArgumentNullException("widgetFactory");
            }
            _widgetFactories.Add(widgetFactory);
        }

        /// <summary>
        /// The function returns a factory for a given key.
        /// </summary>
        /// <param name="key">Is used to search the factory</param>
        /// <returns>An instance of IWidgetFactory or null if there is no any ones with a given key.</returns>
        public IWidgetFactory GetFactory(string key)
        {
            // This is a linear search with ordinal, case-sensitive comparison. It returns the
            // first factory whose Key equals key, and a null key matches a factory whose Key is
            // null.
            foreach (IWidgetFactory factory in _widgetFactories)
            {
                if ((factory != null) && (factory.Key == key))
                {
                    return factory;
                }
            }
            return null;
        }
    }
}
