/*
 * Creates, for a form, an object that implements a requested interface. It looks the form up in a
 * registration table keyed by target interface and then by source type. The single shared instance
 * registers its adapters in the private constructor. Lookup returns the form itself if it already
 * implements the interface. Otherwise it tries the form's interfaces, then its class chain from
 * the most derived type upward, and builds the adapter found by passing the form to the adapter's
 * constructor.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public class WindowAdapterFactory
    {
        #region Fields
        public static readonly WindowAdapterFactory Instance = new WindowAdapterFactory();
        /// <summary>
        /// Maps target interface to a table from source type (an interface or class) to the adapter
        /// type to instantiate.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<Type, Type>> _adaptersDictionary = new Dictionary<Type, Dictionary<Type, Type>>();
        #endregion

        #region Constructor
        private WindowAdapterFactory()
        {
            // A form implementing ISnappingWindow matches that interface before the Form class is
            // checked, so it gets SnappingWindowRectanglesProvider rather than
            // FormRectanglesProvider.
            addAdapter<IResizableWindow, Form, NativeWindowAdapter>();
            addAdapter<ISnappingRectanglesProvider, ISnappingWindow, SnappingWindowRectanglesProvider>();
            addAdapter<ISnappingRectanglesProvider, Form, FormRectanglesProvider>();
        }
        #endregion

        #region Methods
        private void addAdapter<D, S, A>()
        {
            Type baseType = typeof(D);
            if (!_adaptersDictionary.ContainsKey(baseType))
            {
                _adaptersDictionary.Add(baseType, new Dictionary<Type, Type>());
            }
            Dictionary<Type, Type> adapters = _adaptersDictionary[baseType];
            Type sourceType = typeof(S);
            // Each source type may be registered once per target interface. A second registration
            // throws.
            if (adapters.ContainsKey(sourceType))
            {
                throw new ArgumentException(string.Format("Adapter for type {0} already registered", sourceType));
            }
            adapters.Add(sourceType, typeof(A));
        }

        public D CreateAdapter<D>(Form window) where D: class
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            // Return the target window back if it implements the required interface
            D targetInterface = window as D;
            // Forms that already implement D are returned as they are, with no adapter built.
            if (targetInterface != null)
            {
                return targetInterface;
            }

            Type targetType = typeof(D);
            if (!_adaptersDictionary.ContainsKey(targetType))
            {
                // Example: asking for ISnappingWindow on a form that does not implement it throws
                // here, because no adapter is registered for that interface.
                throw new ArgumentException(string.Format("Unknown type to convert to {0}", targetType));
            }

            // Create the adapter based on real source window type ...
            Dictionary<Type, Type> adapters = _adaptersDictionary[targetType];
            Type sourceType = window.GetType();
            // Interfaces are checked before classes. If several registered interfaces match, the
            // first one GetInterfaces returns wins.
            foreach(Type interfaceType in sourceType.GetInterfaces())
            {
                if (adapters.ContainsKey(interfaceType))
                {
                    // The adapter type must have a public constructor taking the form.
                    return (D)Activator.CreateInstance(adapters[interfaceType], new object[] { window });
                }
            }
            // ... and go up by inheritance chain                
            for (Type baseType = sourceType; baseType != null; baseType = baseType.BaseType)
            {
                if (adapters.ContainsKey(baseType))
                {
                    return (D)Activator.CreateInstance(adapters[baseType], new object[] { window });
                }
            }
            // Cannot find the adapter
            throw new ArgumentException(string.Format("Cannot find adapter to convert {0} to {1}", sourceType, targetType));
        }
        #endregion
    }
}
