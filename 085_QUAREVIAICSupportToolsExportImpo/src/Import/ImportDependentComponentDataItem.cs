namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using QUAREVIA.Framework.Core.DIOContract;
    using QUAREVIA.Framework.Core.Utility;
    using Properties;

    /// <summary>
    /// This class represents the dependent component.
    /// </summary>
    public class ImportDependentComponentDataItem
    {
        private readonly DIOPacMissingComponentInfo _componentInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDependentComponentDataItem" /> class.
        /// </summary>
        /// <param name="componentInfo">The component information.</param>
        public ImportDependentComponentDataItem(DIOPacMissingComponentInfo componentInfo)
        {
            // Stored as given, and Name reads through it on every access. Unlike the imported and
            // running items, no Id is exposed.
            _componentInfo = componentInfo;
        }

        /// <summary>
        /// Gets the component name.
        /// </summary>
        public string Name => _componentInfo.Name;

        /// <summary>
        /// Gets the component information.
        /// </summary>
        public DIOPacMissingComponentInfo Info => _componentInfo;
    }
}
