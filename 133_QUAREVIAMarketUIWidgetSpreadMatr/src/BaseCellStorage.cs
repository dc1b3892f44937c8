/*
 * Keeps spread-matrix cells as a jagged array of nuggets indexed by column then row. It also keeps
 * a reverse map from each nugget to its grid position and a map from spread identity to position.
 * Subclasses fill the grid through InitNuggetCollection and StoreNugget. ApplyFilter swaps in a
 * new filter by carrying the chosen nuggets across a full clear and rebuild, disposing the rest,
 * and remaps the selection. Disposal clears the grid once, and after that the members that call
 * CheckDisposed throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.UI.Controls.Grid;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	internal abstract class BaseCellStorage : ICellStorage, IDisposable
	{
		protected BaseCellStorage(SpreadNuggetFactory nuggetFactory, ISpreadMatrixModel model)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(nuggetFactory, "nuggetFactory");

			_nuggetFactory = nuggetFactory;
			// Start with zero columns so every index is invalid until a subclass allocates the
			// grid.
			_cells = new INugget[0][];

			_columns = 0;
			_rows = 0;

			// A null model is accepted, but a given model must have a non-null, non-empty
			// CommoditySymbols array.
			if (model != null)
			{
				var tempStrings = model.CommoditySymbols;
				QUAREVIAUtils.VerifyArgumentNotNull(tempStrings, "model.CommoditySymbols");
				QUAREVIAUtils.VerifyArgument(tempStrings.Length != 0, "model.CommoditySymbols.Length");
			}

			_spreadModel = model;
		}

		public IDictionary<string, IList<int>> DisplayedMonthIndices
		{
			get { return _displayedContractIndices; }
		}

		public event EventHandler<EventArgs> DisplayedInstrumentsChanged;

		public virtual int Columns
		{
			get
			{
				CheckDisposed();
				return _columns;
			}
		}

		public virtual int Rows
		{
			get
			{
				CheckDisposed();
				return _rows;
			}
		}

		public ISpreadMatrixModel Model
		{
			get
			{
				return _spreadModel;
			}
		}

		public virtual IList<GridIndex> SelectedCellCoordinates
		{
			get
			{
				return _selectedCellCoordinates;
			}
			set
			{
				_selectedCellCoordinates = value;
			}
		}

		public bool IsDisposed
		{
			get
			{
				return _isDisposed;
			}
		}

		public virtual INugget this[int column, int row]
		{
			get
			{
				CheckDisposed();
				return GetNugget(column, row);
			}
		}

		/// <summary>
		/// Reverse lookup through _nuggetMap; a null or unknown nugget yields false with
		/// GridIndex.Empty or the default index.
		/// </summary>
		public virtual bool FindNugget(INugget nugget, out GridIndex location)
		{
			CheckDisposed();

			if (nugget == null)
			{
				location = GridIndex.Empty;
				return false;
			}

			return _nuggetMap.TryGetValue(nugget, out location);
		}

		/// <summary>
		/// Out-of-range indices give null and false instead of throwing.
		/// </summary>
		public virtual bool TryGetNugget(int column, int row, out INugget nugget)
		{
			CheckDisposed();

			nugget = getNugget(column, row);
			return nugget != null;
		}

		void ICellStorage.ForEach(Action<INugget> action)
		{
			// A null action returns before the disposed check, so it never throws on a disposed
			// storage.
			if (action == null)
			{
				return;
			}

			CheckDisposed();
			foreach (var buffer in _cells)
			{
				foreach (var cell in buffer)
				{
					if (cell != null)
					{
						EventsHelper.SafeInvoke(action, cell);
					}
				}
			}
		}

		protected virtual INugget GetNugget(int column, int row)
		{
			return getNugget(column, row);
		}

		private INugget getNugget(int column, int row)
		{
			if (!IsValidIndex(column, row))
			{
				return null;
			}

			return _cells[column][row];
		}

		//Applies Month looks to be applied to model, reallocates storage and refreshes UI
		//An implied behavior of SpreadMatrixWidget.
		//Should not be an interface member because Monodelphy SpreadStorage does not contain
		//the method.
		public virtual void ApplyDisplayedMonths(IDictionary<string, IList<int>> displayedMonthIndices)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(displayedMonthIndices, "displayedMonthIndices");
		}

		public void Dispose()
		{
			dispose(true);
			GC.SuppressFinalize(this);
		}

		public delegate IList<KeyValuePair<GridIndex, GridIndex>> GetNuggetsReallocations<TFilter>(TFilter filter);

		/// <summary>
		/// The delegate returns old-to-new positions for the nuggets that survive the filter
		/// change; a null result aborts the change and leaves the grid and currentFilter untouched.
		/// </summary>
		protected void ApplyFilter<FilterType>(FilterType newFilter, ref FilterType currentFilter,
								 GetNuggetsReallocations<FilterType> calculateNuggetReallocations) where FilterType : class
		{
			// With no cells there is nothing to carry over, so only the filter is replaced and the
			// collection re-initialised.
			bool isCollectionNotEmpty = this._columns != 0 && this._rows != 0;

			IList<KeyValuePair<GridIndex, GridIndex>> indicesMap = null;
			INugget[][] oldCells = null;
			var oldSpreadMap = new Dictionary<SpreadIdentity, GridIndex>();
			if (isCollectionNotEmpty)
			{
				indicesMap = calculateNuggetReallocations(newFilter);

				if (indicesMap == null)
				{
					return;
				}

				oldSpreadMap = new Dictionary<SpreadIdentity, GridIndex>();
				oldCells = new INugget[_cells.Length][];
				for (var i = 0; i < _cells.Length; i++)
				{
					oldCells[i] = new INugget[_cells[i].Length];
					_cells[i].CopyTo(oldCells[i], 0);
				}
				foreach (var nuggetMove in indicesMap)
				{
					// Nulling the source cell keeps clearNuggets from disposing a nugget that will
					// be reused; oldCells still holds it.
					_cells[nuggetMove.Key.Column][nuggetMove.Key.Row] = null;
					// Only spreads sitting on a moved cell survive, with their new position; all
					// others are dropped from the map.
					foreach (var spreadIndex in _spreadMap)
					{
						if (nuggetMove.Key == spreadIndex.Value)
						{
							oldSpreadMap.Add(spreadIndex.Key, nuggetMove.Value);
							break;
						}
					}
				}
			}

			//Clear all data.
			clearNuggets();

			// Set before InitNuggetCollection so an override builds the grid for the new filter.
			currentFilter = newFilter;
			InitNuggetCollection();

			if (isCollectionNotEmpty)
			{
				_spreadMap = oldSpreadMap;
				foreach (var nuggetMove in indicesMap)
				{
					//Move collection data from its old place to a new place.
					var toMove = oldCells[nuggetMove.Key.Column][nuggetMove.Key.Row];
					// Writing here relies on InitNuggetCollection having allocated _cells to the
					// new dimensions.
					_cells[nuggetMove.Value.Column][nuggetMove.Value.Row] = toMove;
					_nuggetMap[toMove] = nuggetMove.Value;
				}

				// Selected cells that moved are kept at their new index; for example, with the
				// move (1,2)->(0,0) a selection at (1,2) becomes (0,0), and a selected cell with
				// no move is dropped.
				IList<GridIndex> newSelectedCellCoordinates = new List<GridIndex>();
				foreach (var selectedCell in _selectedCellCoordinates)
				{
					foreach (var changedIndex in indicesMap)
					{
						if (selectedCell == changedIndex.Key)
						{
							newSelectedCellCoordinates.Add(changedIndex.Value);
							break;
						}
					}
				}

				_selectedCellCoordinates = newSelectedCellCoordinates;
			}
		}

		/// <summary>
		/// The base version only empties the grid and resets filters; subclasses allocate and fill
		/// cells here.
		/// </summary>
		protected virtual void InitNuggetCollection()
		{
			Clear();
		}

		protected void OnDisplayedInstrumentsChanged()
		{
			EventsHelper.SafeInvoke(DisplayedInstrumentsChanged, this, EventArgs.Empty);
		}

		protected virtual bool IsValidIndex(int column, int row)
		{
			// The row bound is the length of that column's own array, not _rows, so columns may
			// differ in length.
			return column >= 0 && row >= 0 && column < _columns && row < _cells[column].Length;
		}

		/// <summary>
		/// Runs at most once, through the private dispose guard.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Clear();
			}
		}

		protected void CheckDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		/// <summary>
		/// Empties the grid and then resets the filters, in that order.
		/// </summary>
		protected void Clear()
		{
			clearNuggets();

			ResetFilters();
		}

		private void clearNuggets()
		{
			//First we call dispose for all aDisposable nuggets.
			//Such nuggets provide subscription(on update) on underlying object 
			//that has normal C# semantic.
			for (var i = 0; i < _cells.Length; i++)
			{
				for (var j = 0; j < _cells[i].Length; j++)
				{
					var tempObject = _cells[i][j];
					// Disposing each nugget that implements IDisposable drops its subscription to
					// the underlying data before the arrays are discarded.
					if ((tempObject != null) && (tempObject is IDisposable))
					{
						((IDisposable)tempObject).Dispose();
					}
				}
			}

			_cells = new INugget[0][];
			_columns = 0;
			_rows = 0;

			_nuggetMap.Clear();

			_spreadMap.Clear();
		}

		protected virtual void ResetFilters()
		{
			// A fresh dictionary is swapped in rather than clearing, so a dictionary already
			// returned by DisplayedMonthIndices keeps its content.
			if (_displayedContractIndices != null && _displayedContractIndices.Count > 0)
			{
				_displayedContractIndices = new Dictionary<string, IList<int>>();
			}
		}

		/// <summary>
		/// There is no bounds check; the caller must pass an index inside the allocated grid, or
		/// the array access throws.
		/// </summary>
		protected void StoreNugget(INugget nugget, int column, int row)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(nugget, "nugget");

			_cells[column][row] = nugget;
			_nuggetMap[nugget] = new GridIndex(column, row);
		}

		private void dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				Dispose(disposing);

				_isDisposed = true;
			}
		}

		/// <summary>
		/// Jagged array indexed as _cells[column][row]; unfilled cells are null.
		/// </summary>
		protected INugget[][] _cells;
		protected int _columns;
		protected int _rows;

		/// <summary>
		/// Reverse of _cells, kept in step by StoreNugget, ApplyFilter and clearNuggets.
		/// </summary>
		protected readonly Dictionary<INugget, GridIndex> _nuggetMap = new Dictionary<INugget, GridIndex>();
		protected Dictionary<SpreadIdentity, GridIndex> _spreadMap = new Dictionary<SpreadIdentity, GridIndex>();
		protected IDictionary<string, IList<int>> _displayedContractIndices = new Dictionary<string, IList<int>>();
		protected IList<GridIndex> _selectedCellCoordinates = new List<GridIndex>();
		protected ISpreadMatrixModel _spreadModel;
		protected readonly SpreadNuggetFactory _nuggetFactory;

		private bool _isDisposed;
	}

}
