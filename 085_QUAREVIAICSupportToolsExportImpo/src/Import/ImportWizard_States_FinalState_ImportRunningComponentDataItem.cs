namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using System;
    using System.Collections.Generic;
    using QUAREVIA.Framework.Core.DIOContract;
    using QUAREVIA.Framework.Core.Utility;
    using Properties;

    /// <summary>
    /// This class represents the running component.
    /// </summary>
    public class ImportRunningComponentDataItem
    {
        private readonly DIORunningComponentInfo _componentInfo;
        /// <summary>
        /// Built on the first read of UsedByComponents and then kept. Later changes to the info's
        /// consumer list are not reflected.
        /// </summary>
        private IList<DIOUsesComponentDataItem> _usedByComponents;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ImportRunningComponentDataItem">
        /// <c> ImportRunningComponentDataItem </c>
        /// .</see>
        /// </summary>
        /// <param name="componentInfo">The component information.</param>
        public ImportRunningComponentDataItem(DIORunningComponentInfo componentInfo)
        {
            _componentInfo = componentInfo;
        }

        /// <summary>
        /// Gets the component identifier.
        /// </summary>
        public Guid Id => _componentInfo.Id;

        /// <summary>
        /// Gets the component name.
        /// </summary>
        public string Name => _componentInfo.Name;

        /// <summary>
        /// Gets the list of components using this component.
        /// </summary>
        public IList<DIOUsesComponentDataItem> UsedByComponents
        {
            get
            {
                // The list is built once, and later reads return the same instance, so changes a
                // caller makes to it persist.
                if (_usedByComponents == null)
                {
                    _usedByComponents = getUsingComponentDataItemsList();
                }

                return _usedByComponents;
            }
        }

        /// <summary>
        /// Gets the component information.
        /// </summary>
        public DIORunningComponentInfo Info => _componentInfo;

        /// <summary>
        /// Gets the list using component data items.
        /// </summary>
        private IList<DIOUsesComponentDataItem> getUsingComponentDataItemsList()
        {
            var usedByComponents = new List<DIOUsesComponentDataItem>();
            // The foreach casts each element explicitly, so an element of another type throws
            // InvalidCastException. An empty source yields an empty list, never null.
            foreach (DIORunningComponentConsumerInfo component in _componentInfo.UsedByComponents)
            {
                usedByComponents.Add(new DIOUsesComponentDataItem(component));
            }

            return usedByComponents;
        }
    }

    /// <summary>
    /// This class represents the component using a running component.
    /// </summary>
    public class DIOUsesComponentDataItem
    {
        private readonly DIORunningComponentConsumerInfo _componentInfo;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DIOUsesComponentDataItem">
        /// <c> DIOUsesComponentDataItem </c>
        /// .</see>
        /// </summary>
        /// <param name="componentInfo">The component information.</param>
        public DIOUsesComponentDataItem(DIORunningComponentConsumerInfo componentInfo)
        {
            _componentInfo = componentInfo;
        }

        /// <summary>
        /// Gets the component name.
        /// </summary>
        public string Name =>
            string.Format("{0} '{1}'", _componentInfo.Subsystem.GetEnumDescription(), _componentInfo.Name);

        /// <summary>
        /// Gets the component running information.
        /// </summary>
        public string Running
        {
            get
            {
                // Yields localized yes/no text for display rather than a bool; the language
                // follows the culture set on Resources.
                if (!_componentInfo.IsRunning)
                {
                    return Resources.DisplayTextForFalseBooleanValue;
                }

                return Resources.DisplayTextForTrueBooleanValue;
            }
        }

        /// <summary>
        /// Gets the parent component information.
        /// </summary>
        public string ParentName => string.Format(
                                                   "{0} '{1}'",
                                                   _componentInfo.ParentType.GetEnumDescription(),
                                                   _componentInfo.ParentName);
    }
}
