namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using System;
    using QUAREVIA.Framework.Core.DIOContract;
    using QUAREVIA.Framework.Core.Utility;
    using Properties;

    /// <summary>
    /// This class represents a components that has been imported.
    /// </summary>
    public class ImportComponentDataItem
    {
        private readonly DIOPacComponentInfo _componentInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportComponentDataItem"/> class.
        /// </summary>
        /// <param name="componentInfo">The component information.</param>
        public ImportComponentDataItem(DIOPacComponentInfo componentInfo)
        {
            // Stored as given. Id, Name and Info read through this object on every access rather
            // than copying its values.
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
        /// Gets the component information.
        /// </summary>
        public DIOPacComponentInfo Info => _componentInfo;
    }
}
