/*
 * Wraps a column source item as a tree list data record, exposing its name and id. ParentId always
 * returns Guid.Empty, so no item points to another as its parent.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    internal
    sealed
    class
    TreeListItem
    {
        #region Public constructors

        public
        TreeListItem( IColumnSourceItem sourceItem )
        {
            // A null item is rejected here, so the getters can use SourceItem without checks.
            SourceItem = sourceItem.EnsureArgumentNotNull( @"sourceItem" );
        }

        #endregion

        #region Public properties

        public
        IColumnSourceItem
        SourceItem
        { get; private set; }

        public
        string
        Name
        {
            [DebuggerStepThrough]
            get
            {
                return
                SourceItem.Name;
            }
        }

        public
        Guid
        Id
        {
            [DebuggerStepThrough]
            get
            {
                return
                SourceItem.ItemId;
            }
        }

        public
        Guid
        ParentId
        {
            [DebuggerStepThrough]
            get
            {
                // The same value for every item.
                return
                Guid.Empty;
            }
        }

        #endregion
    }
}
