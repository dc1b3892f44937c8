/*
 * Holds the captions and metadata of one preview column and exposes them read-only through
 * IVirtualTableColumnUI. The column's position is not stored but asked of the owning VirtualTable
 * on each Index read, so it follows reordering in that table. Context is always null.
 */
using System;
using System.Collections.Generic;

using Drawing = System.Drawing;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview
{
    internal sealed class VirtualTableColumn : IVirtualTableColumnUI, IVisualParametersContextProvider
    {
        /// <summary>
        /// Owning table, required at construction and used to resolve Index.
        /// </summary>
        public readonly VirtualTable Table;
        public string ShortCaption = null;
        public string LongCaption = null;
        public readonly Dictionary<MetadataProperties, string> Metadata = new Dictionary<MetadataProperties, string>();

        /// <summary>
        /// No visual-parameters context is provided for preview columns.
        /// </summary>
        public IMonitorVisualParametersContext Context
        {
            get { return null; }
        }

        public VirtualTableColumn(VirtualTable table)
        {
            Table = table.EnsureArgumentNotNull("table");
        }

        #region IVirtualTableColumnUI Members

        string IVirtualTableColumnUI.ShortCaption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ShortCaption; }
        }

        string IVirtualTableColumnUI.LongCaption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return LongCaption; }
        }

        /// <summary>
        /// Computed by the table on every access, not cached.
        /// </summary>
        int IVirtualTableColumnUI.Index
        {
            get { return Table.GetIndex(this); }
        }

        IDictionary<MetadataProperties, string> IVirtualTableColumnUI.Metadata
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Metadata; }
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            return ShortCaption ?? String.Empty;
        }

        #endregion
    }
}
