using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    /// <summary>
    /// Best-fit width operation that leaves out nodes whose source item has no editor flags (the
    /// non-editable root items), so those rows do not affect the fitted column width.
    /// </summary>
    internal sealed
    class
    SourceManagerPanelOperationColumnBestWidth
    :
    TreeListOperationColumnBestWidth
    {
        #region Public constructors

        public
        SourceManagerPanelOperationColumnBestWidth(
            TreeList                    treeList,
            TreeListColumn              column,
            IColumnSourceManager        sourceManager )
        :
        base( treeList, column )
        {
            _treeList      = treeList     .EnsureArgumentNotNull( @"treeList"     );
            _column        = column       .EnsureArgumentNotNull( @"column"       );
            _sourceManager = sourceManager.EnsureArgumentNotNull( @"sourceManager" );
        }

        #endregion

        #region Public methods

        public
        override
        void
        Execute( TreeListNode node )
        {
            // Every node's data record must be a TreeListItem. Another type throws
            // InvalidCastException, and a null record fails on SourceItem.
            var
            dataRecord = (TreeListItem) _treeList.GetDataRecordByNode( node );
            var
            itemEditorFlags = _sourceManager.GetItemEditorFlags( dataRecord.SourceItem );

            // Only nodes that carry some editor flag are passed to the base measurement.
            if ( itemEditorFlags != DialogItemEditorFlags.None )
                base.Execute( node );
        }

        #endregion

        #region Non-public fields

        private
        readonly
        TreeList
        _treeList;

        private
        readonly
        IColumnSourceManager
        _sourceManager;

        private
        readonly
        TreeListColumn
        _column;

        #endregion
    }
}
