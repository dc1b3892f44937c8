/*
 * Builds and maintains a DataTable grid of option values with one row per strike id. Columns hold
 * call values, the strike and put values, and each slot holds an IOptionWindowCell or stays
 * DBNull. _rows stays index-aligned with the table rows, and _columns stays aligned with the table
 * columns. Synchronize brings rows, columns, call/put bands and cells in line with the current
 * metadata and supervisor data. It runs with option value output subscription suspended, and
 * resumes it in a finally block. Refresh polls every cell and live band and combines their pending
 * states into IsDataRequestInProgress. Start subscribes the line time output, and Release
 * unsubscribes cells, bands and line time.
 */
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	internal class OptionWindowDataSource : IOptionWindowDataSource, IDataRequestTracker, IReleasable
	{
		public const string STRIKE_BAND_CAPTION = "Strike";
		public const string STRIKE_COLUMN_CAPTION = "Strike";

		private const string CALL_BAND_CAPTION = "Call";
		private const string PUT_BAND_CAPTION = "Put";

		private readonly IOptionMetadataManager _optionMetadataManager;
		private readonly IOptionSupervisor _optionSupervisor;
		private readonly DataTable _dataTable;
		private readonly List<OptionWindowColumn> _columns;
		private readonly List<OptionWindowRow> _rows;

		/// <summary>
		/// This is a running hash over the current strike id sequence. Rows and their cells are
		/// rebuilt only when it changes.
		/// </summary>
		private int _strikeIdsHash;

		/// <summary>
		/// The call and put bands hold either a constant placeholder band or a live
		/// OptionWindowBand. The update and unsubscribe helpers swap one for the other.
		/// </summary>
		private IOptionWindowBand _callOptionWindowBand;
		private readonly OptionWindowConstantBand _strikeOptionWindowBand;
		private IOptionWindowBand _putOptionWindowBand;

		private readonly OptionWindowAppeareanceManager _appeareanceManager;

		public OptionWindowDataSource(IOptionMetadataManager optionMetadataManager, IOptionSupervisor optionSupervisor, 
			OptionWindowAppeareanceManager appeareanceManager)
		{
			_optionMetadataManager = optionMetadataManager;
			_optionSupervisor = optionSupervisor;
			_appeareanceManager = appeareanceManager;

			_callOptionWindowBand = new OptionWindowConstantBand(CALL_BAND_CAPTION, BandType.Call);
			_strikeOptionWindowBand = new OptionWindowConstantBand(STRIKE_BAND_CAPTION, BandType.Strike);
			_putOptionWindowBand = new OptionWindowConstantBand(PUT_BAND_CAPTION, BandType.Put);

			_dataTable = new DataTable();
			_columns = new List<OptionWindowColumn>();
			_rows = new List<OptionWindowRow>();
			_strikeIdsHash = HashCodeUtility.SEED;
		}

		public DataTable DataTable
		{
			get { return _dataTable; }
		}

		public IEnumerable<IOptionWindowColumn> Columns
		{
			get { return _columns; }
		}

		public IEnumerable<IOptionWindowRow> Rows
		{
			get { return _rows; }
		}

		public IOptionWindowCell GetCell(int rowIndex, int columnIndex)
		{
			// The indices refer to DataTable positions, which follow the same order as _rows and
			// _columns.
			return (IOptionWindowCell)_dataTable.Rows[rowIndex][columnIndex];
		}

		public IOptionWindowBand GetBand(string bandKey)
		{
			switch (bandKey)
			{
				case PUT_BAND_CAPTION:
					return _putOptionWindowBand;
				case OptionWindowDataSource.STRIKE_BAND_CAPTION:
					return _strikeOptionWindowBand;
				case CALL_BAND_CAPTION:
					return _callOptionWindowBand;
			}

			// An unknown key is logged and gets a fresh constant band with an empty caption
			// instead of null.
			Log.Error("[OptionWindowDataSource.GetBand] Caption for unknown band {0} requested.", bandKey);
			return new OptionWindowConstantBand(string.Empty, BandType.Strike);
		}

		public DateTime? LineTime
		{
			get { return _optionSupervisor.LineTimeOutput.GetValue(); }
		}

		#region IReleasable Members

		public void Release()
		{
			//IsReleased: linetimeoutput.Unsubscribe() call leads to aois removing and empty value output raising that causes option window cells unsubscribing logic.
			//Release cells here because of releaseCells() method don't sets IsSubscribed properly. Otherwise just releaseCells() is enough.

			try
			{
				// Cells are unsubscribed while output subscription is suspended. The finally block
				// resumes it even if releasing throws.
				_optionSupervisor.SuspendOptionValueOutputSubscription();
				releaseCells();
			}
			finally
			{
				_optionSupervisor.ResumeOptionValueOutputSubscription();
			}
			// The bands are unsubscribed after the cells, and the line time output is unsubscribed
			// last.
			unsubscribeOptionWindowBand(_callOptionWindowBand, CALL_BAND_CAPTION);
			unsubscribeOptionWindowBand(_putOptionWindowBand, PUT_BAND_CAPTION);
			_optionSupervisor.LineTimeOutput.Unsubscribe();
		}

		#endregion

		#region IDataRequestTracker Members

		public bool IsDataRequestInProgress
		{
			get;
			private set;
		}
		#endregion
		
		public void OnAppearanceManagerUpdated()
		{
			for (int i = 0; i < _rows.Count; i++)
			{
				for (int j = 0; j < _columns.Count; j++)
				{
					OptionWindowCell cell = _dataTable.Rows[i][j] as OptionWindowCell;
					if (cell != null)
					{
						cell.OnAppearanceManagerUpdated();
					}
				}
			}
		}

		public void Refresh()
		{
			// The flag is reset here and then OR-combined over every cell and every live band. One
			// pending source is enough to make it true.
			IsDataRequestInProgress = false;
			for (int i = 0; i < _rows.Count; i++)
			{
				for (int j = 0; j < _columns.Count; j++)
				{
					OptionWindowCell cell = _dataTable.Rows[i][j] as OptionWindowCell;
					if (cell != null)
					{
						cell.Refresh();
						IsDataRequestInProgress |= cell.IsDataRequestInProgress;
					}
				}
			}
			// Constant bands have no request state, so only live bands are refreshed and counted.
			OptionWindowBand callWindowBand = _callOptionWindowBand as OptionWindowBand;
			if (callWindowBand != null)
			{
				callWindowBand.Refresh();
				IsDataRequestInProgress |= (callWindowBand.State == ValueRequestState.InProgress);
			}
			OptionWindowBand putWindowBand = _putOptionWindowBand as OptionWindowBand;
			if (putWindowBand != null)
			{
				putWindowBand.Refresh();
				IsDataRequestInProgress |= (putWindowBand.State == ValueRequestState.InProgress);
			}
		}

		public void Synchronize()
		{
			//thanks to sync cell value output states are updated immediately and KO values are notified
			try
			{
				_optionSupervisor.SuspendOptionValueOutputSubscription();
				// Rows are rebuilt only when the strike set has changed. The old cells are
				// unsubscribed first, because clearing the rows discards them.
				if (updateStrikeIdsHash())
				{
					releaseCells();
					synchronizeRows();
				}
				// Stale columns are removed before new ones are added, so the index-based column
				// removal works on the current layout.
				removeMissingColumns();
				updateExistingColumns();
				// On the first run, this order adds call columns, then the strike column, then put
				// columns. On later runs, any new call column is appended at the end, after the
				// existing put columns.
				_callOptionWindowBand = updateOptionWindowBand(_callOptionWindowBand, CALL_BAND_CAPTION, OptionType.Call);
				addMissingColumns(CALL_BAND_CAPTION, OptionType.Call);
				addStrikeColumnIfNecessary();
				_putOptionWindowBand = updateOptionWindowBand(_putOptionWindowBand, PUT_BAND_CAPTION, OptionType.Put);
				addMissingColumns(PUT_BAND_CAPTION, OptionType.Put);
				// Cells are filled last, once every row and column exists.
				addOrUpdateCells();
			}
			finally
			{
				_optionSupervisor.ResumeOptionValueOutputSubscription();
			}
		}

		public void Start()
		{
			_optionSupervisor.LineTimeOutput.Subscribe();
		}
	
		public bool IsStrikeColumn(OptionWindowColumn column)
		{
			return IsStrikeOptionEntity(column.OptionEntityId);
		}

		public int GetRowIndex(int? strike)
		{
			// Every failure path returns -1, matching what FindIndex returns when no row matches.
			const int KO_INDEX = -1;

			if (!strike.HasValue)
			{
				return KO_INDEX;
			}

			if (GetStrikeColumn() == null)
			{
				Log.Error("[OptionWindowDataSource.GetRowIndex] strike column is not found. Strike can't be got.");
				return KO_INDEX;
			}

			// The strike is mapped to the nearest known strike id, so for example a strike between
			// two rows resolves to the closer one. The result is that id's position in _rows.
			StrikeId strikeId = _optionMetadataManager.GetStrikeIdForNearestStrike(strike.Value);
			if (strikeId == null)
			{
				return KO_INDEX;
			}
			return _rows.FindIndex((row) => row.StrikeId == strikeId);
		}

		public int? GetStrikePrice(int rowIndex)
		{
			if(rowIndex < 0 || rowIndex >= _dataTable.Rows.Count)
			{
				return null;
			}

			int columnIndex = _columns.FindIndex(IsStrikeColumn);
			if (columnIndex < 0)
			{
				Log.Error("[OptionWindowDataSource.GetStrikePrice] strike column is not found. Strike can't be got.");
				return null;
			}

			int strike;
			// The strike comes from parsing the strike cell's text as an integer. Text such as
			// "12.5" fails to parse and gives null.
			if (!Int32.TryParse(((IOptionWindowCell)(_dataTable.Rows[rowIndex][columnIndex])).Text, out strike))
			{
				return null;
			}
			return strike;
		}

		public OptionEntityId GetOptionEntityId(int columnIndex)
		{
			if(columnIndex < 0 || columnIndex >= _columns.Count)
			{
				return null;
			}
			return _columns[columnIndex].OptionEntityId;
		}

		public bool IsStrikeOptionEntity(OptionEntityId optionEntityId)
		{
			// Only the fixed key below marks the strike column. Any null id gives false.
			return optionEntityId != null && optionEntityId == STRIKE_COLUMN_KEY;
		}

		private static readonly OptionEntityId STRIKE_COLUMN_KEY = new OptionEntityId(new System.Guid("D5F237C0-B583-4EA2-A6E5-8BF52902B230"));

		public OptionWindowColumn GetStrikeColumn()
		{
			return _columns.Find(IsStrikeColumn);
		}

		/// <summary>
		/// For simplicity data table rows just deleted and created.
		/// </summary>
		private void synchronizeRows()
		{
			// Both collections are cleared together so row indices stay aligned.
			_rows.Clear();
			_dataTable.Rows.Clear();
			foreach(StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
			{
				addRow(strikeId);
			}
		}

		private bool updateStrikeIdsHash()
		{
			int newStrikeIdsHash = HashCodeUtility.SEED;
			foreach (StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
			{
				// Each strike id is folded into the hash in the order GetStrikeIds returns them.
				newStrikeIdsHash = HashCodeUtility.hash(newStrikeIdsHash, strikeId);
			}
			if (_strikeIdsHash == newStrikeIdsHash)
			{
				//nothing to update
				return false;
			}
			_strikeIdsHash = newStrikeIdsHash;
			return true;
		}

		/// <summary>
		/// Unsubscribes from old not released band and subscribes to new band if band has changed.
		/// </summary>
		private IOptionWindowBand updateOptionWindowBand(IOptionWindowBand optionWindowBand, string caption, OptionType optionType)
		{
			IOptionValueOutput<OptionCalculationParameterData> bandParamsOutput = _optionSupervisor.GetOptionCalculationParameterOutput(optionType);
			// A constant band becomes live once a parameter output exists. A live band reverts to
			// constant when the output disappears. A live band with an output is pointed at the
			// current output.
			if (optionWindowBand is OptionWindowConstantBand && bandParamsOutput != null)
			{
				return subscribeOptionWindowBand(optionWindowBand, caption, optionType);
			}
			else if (optionWindowBand is OptionWindowBand && bandParamsOutput == null)
			{
				return unsubscribeOptionWindowBand(optionWindowBand, caption);
			}
			else if (optionWindowBand is OptionWindowBand && bandParamsOutput != null)
			{
				((OptionWindowBand)optionWindowBand).Replace(bandParamsOutput);
			}
			return optionWindowBand;
		}

		/// <summary>
		/// If option window band is not correct just returns it without update. Otherwise creates and subscribes new window band.
		/// </summary>
		private IOptionWindowBand subscribeOptionWindowBand(IOptionWindowBand optionWindowBand, string caption, OptionType optionType)
		{
			IOptionValueOutput<OptionCalculationParameterData> bandParamsOutput = _optionSupervisor.GetOptionCalculationParameterOutput(optionType);
			// Without a parameter output or any option entity of this type, the constant band is
			// returned unchanged.
			if (bandParamsOutput == null || !_optionSupervisor.GetOptionEntityIds(optionType).Any())
			{
				return optionWindowBand;
			}
			OptionWindowBand newWindowBand = new OptionWindowBand(caption, bandParamsOutput, optionWindowBand.BandType);
			newWindowBand.Subscribe();
			return newWindowBand;
		}

		/// <summary>
		/// For not OptionWindowBand band instance just returns it. Otherwise unsubscribes it from API values. Health check to call in any case.
		/// </summary>
		private static IOptionWindowBand unsubscribeOptionWindowBand(IOptionWindowBand optionWindowBand, string caption)
		{
			OptionWindowBand oldBand = optionWindowBand as OptionWindowBand;
			if (oldBand == null)
			{
				return optionWindowBand;
			}
			oldBand.Unsubscribe();
			// The live band is replaced by a constant band with the same caption and band type.
			return new OptionWindowConstantBand(caption, oldBand.BandType);
		}

		/// <summary>
		/// Unsubscribes cells to be removed. Doesn't leads to OptionWindowController.ScaleColumns because of Columns Visible not changed.
		/// </summary>
		private void removeMissingColumns()
		{
			IEnumerable<OptionEntityId> allOptionEntityIds = _optionSupervisor.GetOptionEntityIds();
			// The loop runs over a copy, because columns are removed from _columns during
			// iteration.
			foreach (OptionWindowColumn column in new List<OptionWindowColumn>(_columns))
			{
				if (!allOptionEntityIds.Contains(column.OptionEntityId) && !IsStrikeColumn(column))
				{
					//remove column
					int index = _columns.IndexOf(column);
					releaseCells(_columns[index], index);
					_columns.RemoveAt(index);
					_dataTable.Columns.RemoveAt(index);
				}
			}
			// A band with no option entities of its type reverts to a constant band.
			bool anyCallAOI = _optionSupervisor.GetOptionEntityIds(OptionType.Call).Any();
			bool anyPutAOI = _optionSupervisor.GetOptionEntityIds(OptionType.Put).Any();
			if(!anyCallAOI)
			{
				_callOptionWindowBand = unsubscribeOptionWindowBand(_callOptionWindowBand, CALL_BAND_CAPTION);
			}
			if (!anyPutAOI)
			{
				_putOptionWindowBand = unsubscribeOptionWindowBand(_putOptionWindowBand, PUT_BAND_CAPTION);
			}
		}

		/// <summary>
		/// Makes OptionWindowCells unsubscribed. Normally these cells are setting for removing
		/// </summary>
		private void releaseCells()
		{
			for (int columnIndex = 0; columnIndex < _columns.Count; columnIndex++)
			{
				releaseCells(_columns[columnIndex], columnIndex);
			}
		}

		private void releaseCells(OptionWindowColumn column, int columnIndex)
		{
			// The strike column holds no subscriptions, so it is skipped.
			if (IsStrikeColumn(column))
			{
				//just has been setting to non-release state in old implementation.
				return;
			}
			for (int rowIndex = 0; rowIndex < _dataTable.Rows.Count; rowIndex++)
			{
				OptionWindowCell cell = _dataTable.Rows[rowIndex][columnIndex] as OptionWindowCell;
				// Only subscribed cells are unsubscribed, which avoids the warning that
				// OptionWindowCell.Unsubscribe logs for an already unsubscribed cell.
				if (cell != null && cell.IsSubscribed)
				{
					cell.Unsubscribe();
				}
			}
		}

		/// <summary>
		/// Not existing columns creation is made in addMissingColumns()
		/// </summary>
		private void updateExistingColumns()
		{
			foreach (OptionWindowColumn column in _columns.Where((column) => !IsStrikeColumn(column)))
			{
				LabelSpecification specification = _optionSupervisor.GetOptionEntityTypeSpecification(column.OptionEntityId);
				column.SetCaptions(specification.FullName, specification.ShortName);
			}
		}

		private void addRow(StrikeId strikeId)
		{
			_rows.Add(new OptionWindowRow(strikeId));
			_dataTable.Rows.Add(DataTable.NewRow());
		}

		private void addStrikeColumnIfNecessary()
		{
			if (_columns.Exists(IsStrikeColumn))
			{
				return;
			}
			//just creates empty IOptionWindowCells
			OptionWindowColumn Column = new OptionWindowColumn(STRIKE_COLUMN_KEY, STRIKE_BAND_CAPTION, STRIKE_COLUMN_CAPTION, STRIKE_COLUMN_CAPTION, true);
			_columns.Add(Column);
			// The table column is named by the column key and typed as IOptionWindowCell, the same
			// as the option columns.
			_dataTable.Columns.Add(Column.Key, typeof(IOptionWindowCell));
		}

		private void addMissingColumns(string bandKey, OptionType optionType)
		{
			List<DataColumn> newDataColumns = new List<DataColumn>();
			foreach (OptionEntityId optionEntityId in _optionSupervisor.GetOptionEntityIds(optionType))
			{
				if (!_columns.Exists((col) => col.OptionEntityId == optionEntityId))
				{
					//creates column
					LabelSpecification optionSpecification = _optionSupervisor.GetOptionEntityTypeSpecification(optionEntityId);
					OptionWindowColumn newColumn = new OptionWindowColumn(optionEntityId, bandKey, optionSpecification.FullName, optionSpecification.ShortName, false);
					_columns.Add(newColumn);
					newDataColumns.Add(new DataColumn(newColumn.Key, typeof(IOptionWindowCell)));
				}
			}
			// New table columns are added in one batch, in the same order they were appended to
			// _columns.
			DataTable.Columns.AddRange(newDataColumns.ToArray());
		}

		/// <summary>
		/// OptionWindowCell for cell with no value required to be warned as not uncreated cell.
		/// It is made to known that there is no subscription made for this cell.
		/// </summary>
		private void addOrUpdateCells()
		{
			for (int columnIndex = 0; columnIndex < _columns.Count; columnIndex++)
			{
				if (IsStrikeColumn(_columns[columnIndex]))
				{ //set constant values for strike cells
					updateStrikeCells(columnIndex);
					continue;
				}
				int rowIndex = 0;
				OptionWindowColumn column = _columns[columnIndex];
				// The row index walks GetStrikeIds in step with the table rows. This relies on
				// that sequence matching the order used when the rows were built.
				OptionType optionType = _optionSupervisor.GetOptionType(column.OptionEntityId);
				foreach (StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
				{
					OptionWindowCell cell = _dataTable.Rows[rowIndex][columnIndex] as OptionWindowCell;
					IOptionValueOutput<string> output = _optionSupervisor.GetOptionValueOutput(column.OptionEntityId, strikeId);
					IOptionValueOutput<bool> isAtTheMoneyOutput = _optionSupervisor.GetIsAtTheMoneyStrikeOutput(strikeId);
					IOptionValueOutput<OptionPriceStatusData> optionPriceStatusOutput = _optionSupervisor.GetOptionPriceStatusOutput(optionType, strikeId);
					// A live cell is created only when the slot does not already hold an
					// OptionWindowCell and all three outputs exist. A placeholder constant cell is
					// therefore upgraded once its outputs appear, while an existing live cell is
					// kept.
					if (cell == null && output != null && isAtTheMoneyOutput != null && optionPriceStatusOutput != null)
					{
						_dataTable.Rows[rowIndex][columnIndex] = new OptionWindowCell(output, isAtTheMoneyOutput, optionPriceStatusOutput, _appeareanceManager);
					}
					else if (_dataTable.Rows[rowIndex][columnIndex] is System.DBNull)
					{
						// A slot with no outputs gets an empty constant cell instead of staying
						// DBNull, so every slot holds an IOptionWindowCell.
						_dataTable.Rows[rowIndex][columnIndex] = new OptionWindowConstantCell(string.Empty);
					}
					rowIndex++;
				}
			}
		}

		private void updateStrikeCells(int columnIndex)
		{
			int rowIndex = 0;
			foreach (StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
			{
				StrikeSpecification strikeSpecification = _optionMetadataManager.GetStrikeSpecification(strikeId);
				OptionWindowStrikeCell cell = _dataTable.Rows[rowIndex][columnIndex] as OptionWindowStrikeCell;
				// A strike cell is rewritten only when it is missing or its text differs from the
				// current formatted strike.
				if(cell == null || cell.Text != strikeSpecification.FormattedStrike)
				{ //overwrite new strike value
					_dataTable.Rows[rowIndex][columnIndex] = new OptionWindowStrikeCell(strikeSpecification);
				}
				rowIndex++;
			}
		}
	}
}
