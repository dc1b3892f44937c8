#region Using Directives

using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport
{
    /// <summary>
    /// The FolderDataItem represents a component folder.
    /// </summary>
    public sealed class FolderDataItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:FolderDataItem"/> class.
        /// </summary>
        /// <param name="name">The folder name.</param>
        public FolderDataItem(string name)
        {
            // A null name throws at construction, so Name is never null.
            _name = QUAREVIAUtils.EnsureArgumentNotNull(name, "name");
        }

        /// <summary>
        /// Gets the folder name.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return _name; }
        }

        #region Private Data

        private readonly string _name;

        #endregion
    }
}
