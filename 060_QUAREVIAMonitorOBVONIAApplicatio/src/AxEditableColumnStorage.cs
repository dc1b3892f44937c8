using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// ActiveX wrapper for an editable column storage.
    /// </summary>
    internal sealed class AxEditableColumnStorage : AxContextHolderBase<IPortfolioMonitorController>, IEditableColumnStorage
    {
        /// <summary>
        /// The latest serialization format version for the editable column storage.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Object for managing the columns.
        /// </summary>
        private readonly IPortfolioMonitorColumnManager _columnManager;

        /// <summary>
        /// List of new added columns.
        /// </summary>
        private readonly List<ColumnData> _newColumnsList = new List<ColumnData>();

        /// <summary>
        /// Title manager used to get a title of the data control.
        /// </summary>
        private TitleManager _titleManager;

        /// <summary>
        /// List with column types.
        /// </summary>
        private List<ColumnData> _visibleColumnsList = new List<ColumnData>();

        /// <summary>
        /// Initializes a new instance of the class AxEditableColumnStorage.
        /// </summary>
        /// <param name="columnManager"> Object for managing the columns. </param>
        public AxEditableColumnStorage(IPortfolioMonitorColumnManager columnManager)
        {
            // A null column manager fails here, so ShowDialog and the template dialog never meet a
            // null manager.
            _columnManager = columnManager.EnsureArgumentNotNull();
        }

        #region Public methods

        /// <inheritdoc />
        public override void Dispose()
        {
            // Only the event handler is detached; the controller itself is not owned here and is
            // not disposed.
            if (Controller != null)
            {
                Controller.DataLayoutChanged -= onDataLayoutChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Throws if Initialize has not been called yet, because _titleManager is still null.
        /// </summary>
        public string Name => _titleManager.TitleData.TabTitle;

        public IEnumerable<ColumnData> Columns => getVisibleColumns();

        public event EventHandler<EventArgs> ColumnsChanged;

        /// <summary>
        /// Null input is ignored. Without a controller, columns are kept both as pending additions
        /// and as visible columns, so Columns reflects them at once.
        /// </summary>
        public void AddColumns(IEnumerable<ColumnData> columns)
        {
            if (columns == null)
            {
                return;
            }
            if (Controller == null)
            {
                // The pending list is later handed to the next controller attached, and is written
                // to the archive until then.
                _newColumnsList.AddRange(columns);
                _visibleColumnsList.AddRange(columns);
                raiseColumnsChanged();
                RaiseParametersModified();
            }
            else
            {
                // With a controller attached, no local lists change; the controller's
                // DataLayoutChanged event drives ColumnsChanged instead.
                Controller.AddColumns(columns);
            }
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"> Thrown when columnTypeId is a <see langref="null"/>. </exception>
        public bool CanAddColumn(ColumnTypeId columnTypeId)
        {
            columnTypeId.VerifyArgumentNotNull(nameof(columnTypeId));
            // Label (analyzer) and user value (custom) columns may always be added, trading
            // columns only when no duplicate is visible, and any other type never.
            switch (columnTypeId.ColumnType)
            {
                case ColumnType.DataLabelColumn:
                case ColumnType.UserValueColumn:
                    return true;

                case ColumnType.TradingColumn:
                    return canAddTradingColumn(columnTypeId);

                default:
                    return false;
            }
        }

        /// <inheritdoc />
        public override void Serialize(IBitWriter archive)
        {
            Log.Debug($"[{nameof(AxEditableColumnStorage)}.{nameof(Serialize)}] Started. Version: {SERIALIZATION_VERSION}.");
            archive.VerifyArgumentNotNull(nameof(archive));
            // The version byte must come first, since Deserialize reads it before anything else to
            // choose the layout.
            archive.WriteByte(SERIALIZATION_VERSION);

            serializeRecentVersion(archive);

            Log.Debug($"[{nameof(AxEditableColumnStorage)}.{nameof(Serialize)}] Finished.");
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"> Thrown when archive is a <see langref="null"/>. </exception>
        public override void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            byte version = archive.ReadByte();
            Log.Debug($"[{nameof(AxEditableColumnStorage)}.{nameof(Deserialize)}] Started. Version: {version}.");

            // Only format 0 is readable; any other version fails the check instead of reading on
            // with the wrong layout.
            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            Log.Debug($"[{nameof(AxEditableColumnStorage)}.{nameof(Deserialize)}] Finished.");
        }

        /// <summary>
        /// Initializes a title manager.
        /// Should be called before serialization or right after controller was set.
        /// </summary>
        /// <param name="titleManager"> Title manager used to get a title of the data control. </param>
        public void Initialize(TitleManager titleManager)
        {
            // Allowed once only; a second call fails the check, even with the same title manager.
            QUAREVIAUtils.Verify(_titleManager == null, $"{nameof(AxEditableColumnStorage)} is already initialized.");
            _titleManager = titleManager.EnsureArgumentNotNull(nameof(titleManager));
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets a new controller to the context holder.
        /// </summary>
        protected override void SetController(IPortfolioMonitorController newController,
            IPortfolioMonitorController oldController)
        {
            // The base call comes first so that Controller already holds the new one when
            // applyNewColumns and the handlers run.
            base.SetController(newController, oldController);
            if (oldController != null)
            {
                oldController.DataLayoutChanged -= onDataLayoutChanged;
            }
            if (newController != null)
            {
                newController.DataLayoutChanged += onDataLayoutChanged;
            }

            // Pending columns move to the new controller here; on detach the old controller's
            // visible columns are copied back.
            applyNewColumns(newController, oldController);
        }

        /// <inheritdoc />
        public override void ShowDialog()
        {

            _columnManager.ShowDialog();
        }


        /// <inheritdoc />
        public void ShowSaveToTemplateDialog(IWin32Window owner)
        {
            _columnManager.ShowSaveToTemplateDialog(owner, this);
        }
        #endregion

        #region Private methods

        private void onDataLayoutChanged(object sender, EventArgs e)
        {
            raiseColumnsChanged();
        }

        private void raiseColumnsChanged()
        {
            ColumnsChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks if a strategy or study column could be added to the columns list.
        /// Column will be added to the list only if the column with with the same GUID and number
        /// parameter already was not added earlier. Versions are not checked.
        /// </summary>
        private bool canAddTradingColumn(ColumnTypeId columnTypeId)
        {
            // Only the listed strategy and study kinds are checked for duplicates; any other
            // trading kind may be added freely.
            var columnKey = columnTypeId.GetColumnKey<TradingEntityType>();
            switch (columnKey)
            {
                case TradingEntityType.Strategy:
                case TradingEntityType.StrategyStudy:
                case TradingEntityType.GroupLastOrd:
                case TradingEntityType.GroupLastRol:
                case TradingEntityType.Study:
                case TradingEntityType.StudyValue:
                    break;

                default:
                    return true;
            }

            foreach (var col in getVisibleColumns())
            {
                // Compared with == on the whole type id, so two ids differing only in a field that
                // equality ignores count as duplicates.
                if (columnTypeId == col.TypeId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets a list of visible columns.
        /// </summary>
        /// <returns> List of the visible columns. </returns>
        private IEnumerable<ColumnData> getVisibleColumns()
        {
            // The controller, when present, is the only source of truth; the local list is used
            // only while none is attached.
            if (Controller != null)
            {
                return Controller.GetVisibleColumns();
            }
            return _visibleColumnsList;
        }

        /// <summary>
        /// Applies the new added columns to the controller.
        /// </summary>
        private void applyNewColumns(IPortfolioMonitorController newController, IPortfolioMonitorController oldController)
        {
            // On detach, a snapshot of the old controller's columns keeps Columns and Serialize
            // working with no controller.
            if (newController == null && oldController != null)
            {
                _visibleColumnsList = new List<ColumnData>(oldController.GetVisibleColumns());
            }
            // Once a controller takes over, the local visible list is emptied so it never shadows
            // or duplicates the controller's columns.
            if (newController != null)
            {
                if (_newColumnsList.Count != 0)
                {
                    newController.AddColumns(_newColumnsList);
                    // Cleared after handing over so a later attach or a later save does not add
                    // the same columns twice.
                    _newColumnsList.Clear();
                }
                _visibleColumnsList.Clear();
            }
        }

        /// <summary>
        /// Serialize version 0.
        /// List of columns, version 0
        /// List of new columns, version 0
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            var columns = getVisibleColumns();
            // Count first, then each column, so the reader knows how many ColumnData records
            // follow; the pending list follows in the same form.
            archive.WriteInt32(columns.GetCount());
            foreach (var column in columns)
            {
                column.Serialize(archive);
            }

            archive.WriteInt32(_newColumnsList.Count);
            foreach (var newColumn in _newColumnsList)
            {
                newColumn.Serialize(archive);
            }
        }

        /// <summary>
        /// The order of reads must match serializeRecentVersion: visible columns first, then
        /// pending columns.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            var columnsCount = archive.ReadInt32();
            for (int i = 0; i < columnsCount; i++)
            {
                var column = new ColumnData(archive);
                // Appended to any columns already in the lists rather than replacing them.
                _visibleColumnsList.Add(column);
            }

            columnsCount = archive.ReadInt32();
            for (int i = 0; i < columnsCount; i++)
            {
                var newColumn = new ColumnData(archive);
                _newColumnsList.Add(newColumn);
            }

            // If a controller is already attached, the pending columns just read are applied to it
            // at once and the local visible list is cleared.
            applyNewColumns(Controller, null);
        }

        #endregion
    }
}
