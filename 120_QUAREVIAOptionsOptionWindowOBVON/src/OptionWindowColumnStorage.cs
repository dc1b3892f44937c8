/*
 * Keeps the column list of one option view for the column manager, in two modes. With a controller
 * attached, column reads and additions go straight to it. Without one, added columns are buffered
 * and the last known call and put columns are kept in local lists. SetController moves between the
 * modes: it snapshots the old controller's columns on detach and pushes buffered additions on
 * attach. The controller's layout and title events drive ColumnsChanged and Name, and the archive
 * format is a version byte followed by the call, put and buffered lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller;
using EventsHelper = QUAREVIA.Framework.Core.Utility.EventsHelper;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// Represents an editable column storage of the Option View.
  /// </summary>
  internal sealed class OptionWindowColumnStorage : IEditableColumnStorage, IArchiveSerializable
  {
    /// <summary>
    /// Written as the first byte of every archive; Deserialize handles only the value 0.
    /// </summary>
    private const byte SERIALIZATION_VERSION = 0;

    private OptionWindowController _controller;

    /// <summary>
    /// Contains columns that were added before Option View was assigned to dialog.
    /// </summary>
    private readonly List<ColumnData> _addedColumns = new List<ColumnData>();

    /// <summary>
    /// Call and put columns that getColumns returns while no controller is attached. They are
    /// filled from the old controller on detach or from an archive, and emptied once a controller
    /// takes over.
    /// </summary>
    private List<ColumnData> _currentCallColumns = new List<ColumnData>();
    private List<ColumnData> _currentPutColumns = new List<ColumnData>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="controller">Option View controller.</param>
    public OptionWindowColumnStorage(OptionWindowController controller)
    {
      _controller = controller;
      subscribe();
    }

    #region IColumnStorage interface.

    /// <inheritdoc/>
    public string Name { get; private set; }

    /// <inheritdoc/>
    public IEnumerable<ColumnData> Columns
    {
      get
      {
        // Call columns come first, then put columns, so a type present on both sides appears
        // twice.
        var callColumns = getColumns(OptionType.Call);
        var putColumns = getColumns(OptionType.Put);
        return callColumns.Concat(putColumns);
      }
    }

    /// <inheritdoc/>
    public event EventHandler<EventArgs> ColumnsChanged;

    #endregion

    #region IEditableColumnStorage interface.

    /// <inheritdoc/>
    public void AddColumns(IEnumerable<ColumnData> columns)
    {
      if(columns == null)
      {
        return;
      }

      // Without a controller the columns wait in the buffer until SetController, and subscribers
      // are notified right away because no controller event is subscribed that could do it.
      if(_controller == null)
      {
        _addedColumns.AddRange(columns);
        raiseColumnsChanged();
        return;
      }

      // No event is raised on this path; ColumnsChanged follows only if the controller raises
      // DataLayoutChanged.
      _controller.AddColumns(columns);
    }

    /// <inheritdoc/>
    public bool CanAddColumn(ColumnTypeId columnTypeId)
    {
      var currentCallColumns = getColumns(OptionType.Call);
      var currentPutColumns = getColumns(OptionType.Put);
      // A type can be added while it is missing from at least one of the call or put sides and is
      // not already buffered. For example, a type present only among the calls gives true, while
      // one present on both sides or one already buffered gives false.
      return (currentCallColumns.All(columnData => columnData.TypeId != columnTypeId)
              || currentPutColumns.All(columnData => columnData.TypeId != columnTypeId))
             && _addedColumns.All(columnData => columnData.TypeId != columnTypeId);
    }

    #endregion

    #region IDisposable interface.

    /// <inheritdoc/>
    public void Dispose()
    {
      unsubscribe();
    }

    #endregion

    #region IArchiveSerializable interface.

    /// <inheritdoc/>
    public void Serialize(IBitWriter archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));
      archive.WriteByte(SERIALIZATION_VERSION);
      serializeRecentVersion(archive);
    }

    /// <inheritdoc/>
    /// <exception cref="AssertionFailedException">Thrown when provided serialization version is unknown.</exception>
    public void Deserialize(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

      var version = archive.ReadByte();
      switch (version)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        // Any version other than 0 fails the verification, and nothing is read from the archive.
        default:
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
          break;
      }
    }

    #endregion

    /// <summary>
    /// Sets the controller.
    /// </summary>
    /// <param name="controller">Option View controller.</param>
    public void SetController(OptionWindowController controller)
    {
      // Order matters: handlers come off the old controller first, then its columns are
      // snapshotted while it is still reachable, and only then are handlers attached to the new
      // one.
      unsubscribe();
      applyNewColumns(controller, _controller);
      _controller = controller;
      subscribe();
    }

    private void subscribe()
    {
      if(_controller != null)
      {
        _controller.DataLayoutChanged += onDataLayoutChanged;
        _controller.TitleChanged += onTitleChanged;
      }
    }

    private void unsubscribe()
    {
      if(_controller != null)
      {
        _controller.DataLayoutChanged -= onDataLayoutChanged;
        _controller.TitleChanged -= onTitleChanged;
      }
    }

    private IEnumerable<ColumnData> getColumns(OptionType optionType)
    {
      if(_controller == null)
      {
        return optionType == OptionType.Call ? _currentCallColumns : _currentPutColumns;
      }

      return _controller.GetColumns(optionType);
    }

    private void applyNewColumns(OptionWindowController newController, OptionWindowController oldController)
    {
      if(newController == null && oldController != null)
      {
        // On detach, the old controller's columns are copied so that Columns and serialization
        // keep reporting them.
        _currentCallColumns = new List<ColumnData>(oldController.GetColumns(OptionType.Call));
        _currentPutColumns = new List<ColumnData>(oldController.GetColumns(OptionType.Put));
      }

      if(newController == null)
      {
        return;
      }

      if(_addedColumns.Count > 0)
      {
        // Buffered additions are handed to the new controller once and then dropped, so they are
        // not applied again.
        newController.AddColumns(_addedColumns);
        _addedColumns.Clear();
      }

      // The local snapshots are not read while a controller is attached, so they are emptied.
      _currentCallColumns.Clear();
      _currentPutColumns.Clear();
    }

    private void onDataLayoutChanged(object sender, EventArgs e)
    {
      raiseColumnsChanged();
    }

    private void onTitleChanged(object sender, DataEventArgs<TitleData> e)
    {
      // Name changes only through this handler and raises no event of its own.
      Name = e.Data.LongViewTitle;
    }

    private void raiseColumnsChanged()
    {
      EventHandler<EventArgs> handler = ColumnsChanged;
      handler.InvokeEventHandler(this, EventArgs.Empty);
    }

    private void serializeRecentVersion(IBitWriter archive)
    {
      var columns = getColumns(OptionType.Call);
      // Each list is written as an Int32 count followed by its items; Count() enumerates the
      // sequence once, and the loop enumerates it again.
      archive.WriteInt32(columns.Count());
      foreach(var callColumn in columns)
      {
        callColumn.Serialize(archive);
      }

      columns = getColumns(OptionType.Put);
      archive.WriteInt32(columns.Count());
      foreach(var putColumn in columns)
      {
        putColumn.Serialize(archive);
      }

      // Buffered columns go last. With a controller attached this list is empty, because additions
      // then go straight to the controller and applyNewColumns clears the buffer.
      archive.WriteInt32(_addedColumns.Count);
      foreach(var column in _addedColumns)
      {
        column.Serialize(archive);
      }
    }

    private void deserializeVersion0(IBitReader archive)
    {
      // All three lists are emptied first, so the archive replaces their contents rather than
      // adding to them. The items are read back in the same call, put, buffered order they were
      // written.
      _currentCallColumns.Clear();
      _currentPutColumns.Clear();
      _addedColumns.Clear();

      var count = archive.ReadInt32();
      for(var i = 0; i < count; ++i)
      {
        var data = new ColumnData(archive);
        _currentCallColumns.Add(data);
      }

      count = archive.ReadInt32();
      for(var i = 0; i < count; ++i)
      {
        var data = new ColumnData(archive);
        _currentPutColumns.Add(data);
      }

      count = archive.ReadInt32();
      for(var i = 0; i < count; ++i)
      {
        var data = new ColumnData(archive);
        _addedColumns.Add(data);
      }

      // Passing null as the old controller skips the snapshot step. Without a controller the
      // loaded lists stay in use; with one, the buffered columns are pushed to it and the loaded
      // call and put lists are cleared.
      applyNewColumns(_controller, null);
    }
  }
}
