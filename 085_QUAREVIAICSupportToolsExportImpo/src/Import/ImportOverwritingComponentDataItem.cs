namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using QUAREVIA.Framework.Core.DIOContract;
    using QUAREVIA.Framework.Core.Utility;
    using Properties;

    /// <summary>
    /// This class represents a component that overwrites existing similar one during the import PAC process.
    /// </summary>
    public class ImportOverwritingComponentDataItem
    {
        private readonly DIOPacDuplicateComponentInfo _componentInfo;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ImportOverwritingComponentDataItem">
        /// <c> ImportOverwritingComponentDataItem </c>
        /// .</see>
        /// </summary>
        public ImportOverwritingComponentDataItem(DIOPacDuplicateComponentInfo componentInfo)
        {
            // Stored as given, and Name reads through it on every access. This item exposes only
            // the name and the duplicate info.
            _componentInfo = componentInfo;
        }

        /// <summary>
        /// Gets the component name.
        /// </summary>
        public string Name => _componentInfo.Name;

        /// <summary>
        /// Gets the component information.
        /// </summary>
        public DIOPacDuplicateComponentInfo Info => _componentInfo;
    }
}
