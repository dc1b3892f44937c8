/*
 * Holds the spread matrix table's cells as a jagged array indexed [column][row]. Column 0 and row
 * 0 are outright headers, and each interior cell pairs an X-axis contract with a Y-axis contract.
 * Each axis has a commodity and a list of displayed contract indices. With one commodity both axes
 * share it, and the Y list is the X list minus its first entry. Missing cells are created in
 * GetNugget and passed to StoreNugget. Callers use view coordinates: when swapped, the indexer,
 * lookups, counts and headers transpose before reaching storage. Filtering rebuilds the axes and
 * moves existing cells through a relocation map.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    /// <summary>
    /// Specialized implementation of <see cref="BaseCellStorage"/> for table view.
    /// </summary>
    internal class TableCellStorage : BaseCellStorage, ITableStorage
    {
        const int AXIS_COUNT = 2;
        const int X_AXIS_INDEX = 0;
        const int Y_AXIS_INDEX = 1;

        /// <summary>
        /// Commodity per axis, indexed by X_AXIS_INDEX and Y_AXIS_INDEX; for a one-symbol model
        /// both entries hold the same symbol.
        /// </summary>
        readonly string[] _axisCommodities = new string[] { string.Empty, string.Empty };
        /// <summary>
        /// Displayed contract indices per axis. Entry k-1 is the index into the model's contract
        /// list for column or row k, because position 0 is the header.
        /// </summary>
        readonly IList<int>[] _axisMonthIndeces = new IList<int>[] { new List<int>(), new List<int>() };
        /// <summary>
        /// Minimum number of displayed contracts per commodity, built in
        /// createContractFilterLimits; it gates column and row removal.
        /// </summary>
        IDictionary<string, int> _contractFilterLimits = new Dictionary<string, int>();

        bool _isIntraCommodityStorage;
        bool _isSwapped;
        /// <summary>
        /// Axis read for view columns (starts at 0) and for view rows (starts at 1); the IsSwapped
        /// setter exchanges them so headers follow the transposed view.
        /// </summary>
        int _xAxisSwapIndex;
        int _yAxisSwapIndex = 1;

        bool _areOutrightsDiagonal = true;

        /// <summary>
        /// -1 means no limit, so every outright stays on the diagonal; a value N moves the
        /// outrights of columns 1..N into row 0.
        /// </summary>
        int _numberOfVisibleOutrights = -1;

        #region Construct

        /// <summary>
        /// Constructs new <see cref="TableCellStorage"/>.
        /// </summary>
        /// <param name="nuggetFactory">Nugget cretion factory.</param>
        /// <param name="model">Data model, that provide spread properties.</param>
        public TableCellStorage(SpreadNuggetFactory nuggetFactory, ISpreadMatrixModel model)
            : base(nuggetFactory, model)
        {
            adjustStorageToModel();
        }

        #endregion

        #region ITableStorage Members

        bool ITableStorage.IsSwapped
        {
            get
            {
                return _isSwapped;
            }

            // Exchanges the axis mapping, transposes the stored selection coordinates and
            // refreshes header layouts. The _cells array stays in X/Y orientation and is
            // transposed on access instead.
            set
            {
                if (_isSwapped != value)
                {
                    _isSwapped = value;
                    swap(ref _xAxisSwapIndex, ref _yAxisSwapIndex);
                    swapList(ref _selectedCellCoordinates);
                    updateLayoutTypeOnSwapping();
                }
            }
        }

        bool ITableStorage.AreOutrightsDiagonal
        {
            get { return _areOutrightsDiagonal; }
            set
            {
                // Verify requires an intra-commodity storage before the diagonal mode can change.
                QUAREVIAUtils.Verify(
                    _isIntraCommodityStorage,
                    "Cannot change diagonal outrights mode for inter commodity model.");

                if (_areOutrightsDiagonal != value)
                    _areOutrightsDiagonal = value;
            }
        }

        bool ITableStorage.IsIntraCommodityStorage { get { return _isIntraCommodityStorage; } }

        public int NumberOfVisibleOutrights
        {
            get { return _numberOfVisibleOutrights; }
            // Moves each column's outright between its diagonal slot (i, i-1) and row 0 by
            // swapping the two slots, then resets both layouts. The loop starts at column 2
            // because for column 1 both slots are the same cell (1, 0). Example: N = 2 with four
            // columns moves column 2's outright from (2,1) to (2,0), while column 3 keeps or
            // regains its slot at (3,2).
            set
            {
                if (_numberOfVisibleOutrights == value)
                    return;

                _numberOfVisibleOutrights = value;

                int size = _cells.Length;
                if (size <= 0)
                    return;

                for (int i = AXIS_COUNT; i < size; i++)
                {
                    INugget firstCell = _cells[i][0];
                    INugget lastCell = _cells[i][i - 1];

                    if (i <= _numberOfVisibleOutrights)
                    {
                        // Only a real nugget in the diagonal slot is moved up; otherwise the
                        // column is left as it is.
                        if (lastCell != null && !(lastCell is EmptySpreadNugget))
                        {
                            _cells[i][0] = lastCell;
                            _cells[i][i - 1] = firstCell;
                            SpreadNuggetViewBase.SetLayoutType(lastCell, getLayoutType(i, 0));
                            SpreadNuggetViewBase.SetLayoutType(firstCell, getLayoutType(i, i - 1));
                        }
                    }
                    else
                    {
                        // Reverse move: a real nugget in row 0 goes back to the diagonal slot.
                        if (firstCell != null && !(firstCell is EmptySpreadNugget))
                        {
                            _cells[i][0] = lastCell;
                            _cells[i][i - 1] = firstCell;
                            SpreadNuggetViewBase.SetLayoutType(firstCell, getLayoutType(i, i - 1));
                            SpreadNuggetViewBase.SetLayoutType(lastCell, getLayoutType(i, 0));
                        }
                    }
                }
            }
        }

        public void ApplyContractsFilter(IDictionary<string, IList<int>> selectedContractIndices)
        {
            // Selection is turned into storage orientation before ApplyFilter and back afterwards,
            // because getNuggetsRelocationMap works in unswapped coordinates.
            trySwap(ref _selectedCellCoordinates);
            ApplyFilter(
                selectedContractIndices,
                ref _displayedContractIndices, getNuggetsRelocationMap);
            trySwap(ref _selectedCellCoordinates);

            OnDisplayedInstrumentsChanged();
        }

        public IDictionary<string, int> GetContractFilterLimits()
        {
            return _contractFilterLimits;
        }

        HeaderText ITableStorage.GetColumnHeader(int column)
        {
            return getHeaderText(_xAxisSwapIndex, column);
        }

        HeaderText ITableStorage.GetRowHeader(int row)
        {
            return getHeaderText(_yAxisSwapIndex, row);
        }

        void ITableStorage.RemoveColumn(int column)
        {
            removeMonth(_xAxisSwapIndex, column);
        }

        bool ITableStorage.CanRemoveColumn { get { return canRemoveColumnOrRow(_xAxisSwapIndex); } }

        void ITableStorage.RemoveRow(int row)
        {
            removeMonth(_yAxisSwapIndex, row);
        }

        bool ITableStorage.CanRemoveRow { get { return canRemoveColumnOrRow(_yAxisSwapIndex); } }

        /// <summary>
        /// columnRowIndex is 1-based over the axis's displayed months because index 0 is the
        /// header. An index of 0 or past the list gives false and monthIndex -1, while commodity is
        /// still set. Example: months [3, 5, 7] and index 2 give 5.
        /// </summary>
        bool ITableStorage.GetAxisMonth(bool isHorizontalAxis, int columnRowIndex, out string commodity, out int monthIndex)
        {
            int axisIndex = isHorizontalAxis ? _xAxisSwapIndex : _yAxisSwapIndex;
            commodity = _axisCommodities[axisIndex];
            IList<int> months = _axisMonthIndeces[axisIndex];
            if (columnRowIndex > 0 && columnRowIndex <= months.Count)
            {
                monthIndex = months[columnRowIndex - 1];
                return true;
            }
            else
            {
                monthIndex = -1;
                return false;
            }
        }

        #endregion

        #region ICellStorage overrides

        /// <summary>
        /// When swapped, view columns are storage rows and view rows are storage columns.
        /// </summary>
        public override int Columns
        {
            get
            {
                if (!_isSwapped)
                    return base.Columns;
                else
                    return base.Rows;
            }
        }

        public override int Rows
        {
            get
            {
                if (!_isSwapped)
                    return base.Rows;
                else
                    return base.Columns;
            }
        }

        public override INugget this[int column, int row]
        {
            get
            {
                // Converts view coordinates to storage coordinates before the base lookup.
                trySwap(ref column, ref row);
                return base[column, row];
            }
        }

        public override bool FindNugget(INugget nugget, out GridIndex location)
        {
            // The base result is in storage coordinates and is transposed back to view
            // coordinates, even when the search failed.
            bool result = base.FindNugget(nugget, out location);
            int column = location.Column;
            int row = location.Row;
            trySwap(ref column, ref row);
            location = new GridIndex(column, row);
            return result;
        }

        public override bool TryGetNugget(int column, int row, out INugget nugget)
        {
            trySwap(ref column, ref row);
            return base.TryGetNugget(column, row, out nugget);
        }

        public override void ApplyDisplayedMonths(IDictionary<string, IList<int>> displayedMonthIndices)
        {
            // Runs the base handling first, then reapplies the same indices as the contracts
            // filter.
            base.ApplyDisplayedMonths(displayedMonthIndices);
            ApplyContractsFilter(displayedMonthIndices);
        }

        /// <summary>
        /// Builds a missing cell when the index is valid, a model exists and the position is within
        /// the model's contract counts. Outright positions get an outright nugget and interior
        /// positions a spread nugget, both passed to StoreNugget. Everything else gets an empty
        /// nugget from the factory.
        /// </summary>
        protected override INugget GetNugget(int column, int row)
        {
            INugget nugget = base.GetNugget(column, row);
            if (nugget == null && IsValidIndex(column, row) && _spreadModel != null)
            {
                IDictionary<string, IList<IContractInfo>> contracts = _spreadModel.Contracts;
                string commodity0 = _axisCommodities[X_AXIS_INDEX];
                string commodity1 = _axisCommodities[Y_AXIS_INDEX];

                IList<IContractInfo> contracts0 = contracts[commodity0];
                IList<IContractInfo> contracts1 = contracts[commodity1];

                SpreadNuggetLayoutType layoutType = getLayoutType(column, row);

                // Bounds are checked against each commodity's full contract list, not the
                // displayed subset.
                if (column <= contracts0.Count && row <= contracts1.Count)
                {
                    bool intraCommodityOutright = isHorizontalOutright(column, row);
                    if (column == 0 || intraCommodityOutright)
                    {
                        int monthsIndex;
                        int axis;
                        // The intra-commodity corner shows X entry 0, the first displayed
                        // contract.
                        if (column == 0 && row == 0 && _isIntraCommodityStorage)
                        {
                            monthsIndex = 1;
                            axis = 0;
                        }
                        else if ((column == _columns - 1) && (row == column - 1) && _isIntraCommodityStorage)
                        {
                            monthsIndex = column;
                            axis = 0;
                        }
                        else if (column == 0)
                        {
                            monthsIndex = row;
                            axis = 1;
                        }
                        else
                        {
                            monthsIndex = column;
                            axis = 0;
                        }

                        int contractIndex = _axisMonthIndeces[axis][monthsIndex - 1];
                        string commodity = _axisCommodities[axis];
                        IContractInfo contract = contracts[commodity][contractIndex];

                        Log.Info("[TableCellStorage] Create new nugget for column {0}, row {1}, contract '{2}({3})'",
                            column, row, contract.RowContract, contract.ContractNumber);

                        nugget = _nuggetFactory.CreateOutrightNugget(layoutType, contract);
                    }
                    else
                    {
                        // An interior cell pairs X entry column-1 with Y entry row-1. With one
                        // commodity and displayed [3, 5, 7], cell (1, 1) pairs contract 3 with
                        // contract 5, because the Y list is [5, 7].
                        int monthIndex0 = _axisMonthIndeces[0][column - 1];
                        int monthIndex1 = _axisMonthIndeces[1][row - 1];
                        SpreadIdentity identity = new SpreadIdentity(contracts0[monthIndex0], contracts1[monthIndex1]);

                        Log.Info("[TableCellStorage] Create new nugget for column {0}, row {1}, '{2}'",
                            column, row, identity);

                        // _spreadMap maps the spread identity to its storage position.
                        _spreadMap[identity] = new GridIndex(column, row);
                        nugget = _nuggetFactory.CreateSpreadNugget(layoutType, identity);
                    }

                    StoreNugget(nugget, column, row);
                }
            }

            if (nugget == null)
            {
                // Header positions keep their header layout even when empty; interior gaps use the
                // Empty layout.
                SpreadNuggetLayoutType layoutType = (column == 0 || row == 0) ?
                    getLayoutType(column, row) : SpreadNuggetLayoutType.Empty;
                nugget = _nuggetFactory.CreateEmptyNugget(layoutType);
            }

            return nugget;
        }

        #endregion

        #region BaseCellStorage overrides

        /// <summary>
        /// Sizes the grid as the displayed months plus one header line per axis. If one axis is
        /// empty and the other is not, the empty axis still gets its header line. For example, X
        /// with 3 months and Y with none gives 4 columns and 1 row. One commodity showing [3, 5, 7]
        /// gives 4 columns and 3 rows, and both axes empty give a 0 by 0 grid.
        /// </summary>
        protected override void InitNuggetCollection()
        {
            updateAxisMonthIndeces();
            _columns = (_axisMonthIndeces[X_AXIS_INDEX].Count == 0) ?
                0 : _axisMonthIndeces[X_AXIS_INDEX].Count + 1;
            _rows = (_axisMonthIndeces[Y_AXIS_INDEX].Count == 0) ?
                0 : _axisMonthIndeces[Y_AXIS_INDEX].Count + 1;

            if (_columns == 0 && _rows > 0)
                _columns = 1;
            else if (_rows == 0 && _columns > 0)
                _rows = 1;
            _cells = new INugget[_columns][];
            for (int i = 0; i < _columns; i++)
                _cells[i] = new INugget[_rows];
        }

        /// <summary>
        /// For one commodity, spreads exist only where column &lt;= row, plus at the outright
        /// positions. The last column is valid only at its diagonal cell, and that check bypasses
        /// the base range test. With 4 columns and 3 rows: (1,2) is a spread, (2,1) an outright,
        /// (3,2) the last outright and (3,0) invalid.
        /// </summary>
        protected override bool IsValidIndex(int column, int row)
        {
            bool result = base.IsValidIndex(column, row);
            if (_isIntraCommodityStorage)
            {
                if (column == _columns - 1)         //Right border (vertical outright)
                    return row == column - 1;
                result &= isHorizontalOutright(column, row) || !(column > row);
            }
            else
            {
                result &= (column != 0 || row != 0); // corner should be painted separately
            }
            return result;
        }

        #endregion

        #region Members

        /// <summary>
        /// The diagonal test runs on storage coordinates before the swap, and the header tests run
        /// after it. When swapped, a storage cell (c, 0) becomes (0, c) and is classed
        /// VerticalOutright.
        /// </summary>
        SpreadNuggetLayoutType getLayoutType(int column, int row)
        {
            if (column == 0 && row == 0)
                return SpreadNuggetLayoutType.CornerOutright;

            bool isOutright = isDiagonalOutright(column, row);

            trySwap(ref column, ref row);

            // Horizontal outright is part of each column. When "swapped", it turns into
            // the first row.
            if (row == 0)
                return SpreadNuggetLayoutType.HorizontalOutright;

            // Vertical outright "swapped" becomes the first column.
            if (column == 0)
                return SpreadNuggetLayoutType.VerticalOutright;

            if (isOutright)
                return SpreadNuggetLayoutType.Outright;

            return SpreadNuggetLayoutType.Spread;
        }

        /// <summary>
        /// With no limit (-1), or off row 0, an outright sits at (column, column-1) for columns
        /// beyond the limit. In row 0 with a limit N, columns 1..N are outrights. Example with N =
        /// 2: (3,2) and (2,0) are outrights, (2,1) is not.
        /// </summary>
        private bool isDiagonalOutright(int column, int row)
        {
            if (_numberOfVisibleOutrights == -1 || row != 0)
                return _areOutrightsDiagonal && column == row + 1 && column > _numberOfVisibleOutrights;
            else
                return _areOutrightsDiagonal && !(column > _numberOfVisibleOutrights);
        }

        /// <summary>
        /// Without diagonal mode every row-0 cell counts as an outright.
        /// </summary>
        private bool isHorizontalOutright(int column, int row)
        {
            if (_areOutrightsDiagonal)
                return isDiagonalOutright(column, row);
            else
                return row == 0;
        }

        /// <summary>
        /// Refreshes the header cells, whose layout flips between horizontal and vertical when the
        /// view transposes. It walks row 0 left to right, then column 0 top to bottom, and each
        /// walk stops at the first empty nugget or failed update.
        /// </summary>
        void updateLayoutTypeOnSwapping()
        {
            int size = _cells.Length;
            if (size > 0)
            {
                for (int i = 1; i < size; i++)
                {
                    if (!udpateLayoutTypeOfInstrumentCellOnSwapping(i, 0))
                        break;
                }

                INugget[] column = _cells[0];
                for (int i = 1; i < column.Length; i++)
                {
                    if (!udpateLayoutTypeOfInstrumentCellOnSwapping(0, i))
                        break;
                }
            }

            // Works out the layouts the first view row and column now resolve to. It assigns them
            // to the empty nuggets the factory returns for the vertical and horizontal outright
            // layouts.
            int firstRowColumn = 0;
            int firstRowRow = 1;
            trySwap(ref firstRowColumn, ref firstRowRow);
            GridIndex gridIndex = new GridIndex(firstRowColumn, firstRowRow);

            SpreadNuggetLayoutType firstRowLayout = getLayoutType(gridIndex.Column, gridIndex.Row);
            SpreadNuggetLayoutType firstColumnLayout = getLayoutType(gridIndex.Row, gridIndex.Column);
            SpreadNuggetViewBase.SetLayoutType(
                _nuggetFactory.CreateEmptyNugget(SpreadNuggetLayoutType.VerticalOutright),
                firstRowLayout);
            SpreadNuggetViewBase.SetLayoutType(
                _nuggetFactory.CreateEmptyNugget(SpreadNuggetLayoutType.HorizontalOutright),
                firstColumnLayout);
        }

        /// <summary>
        /// Returns false for an empty placeholder so the caller stops walking that header line.
        /// </summary>
        private bool udpateLayoutTypeOfInstrumentCellOnSwapping(int column, int row)
        {
            INugget nugget = _cells[column][row];
            if (nugget is EmptySpreadNugget)
                return false;

            return SpreadNuggetViewBase.SetLayoutType(nugget, getLayoutType(column, row));
        }

        /// <summary>
        /// Selection lists are replaced by transposed lists, not edited in place.
        /// </summary>
        void trySwap(ref IList<GridIndex> indexes)
        {
            if (_isSwapped)
                swapList(ref indexes);
        }

        static void swapList(ref IList<GridIndex> indexes)
        {
            IList<GridIndex> swappedIndexes = new List<GridIndex>(indexes.Count);
            foreach (GridIndex index in indexes)
            {
                swappedIndexes.Add(new GridIndex(index.Row, index.Column));
            }
            indexes = swappedIndexes;
        }

        void trySwap(ref int column, ref int row)
        {
            if (_isSwapped)
                swap(ref column, ref row);
        }

        static void swap<T>(ref T firstNumber, ref T secondNumber)
        {
            T buff = firstNumber;
            firstNumber = secondNumber;
            secondNumber = buff;
        }

        /// <summary>
        /// Retrieves axis months form contracts filter.
        /// </summary>
        /// <param name="displayedContractIndices">Displayed instruments.</param>
        /// <param name="xAxisIndeces">Output X axis indeces list.</param>
        /// <param name="yAxisIndeces">Output Y axis indeces list.</param>
        void getAxisMonthIndeces(
            IDictionary<string, IList<int>> displayedContractIndices,
            out IList<int> xAxisIndeces, out IList<int> yAxisIndeces)
        {
            // For one commodity the Y list drops the first contract, so X entry k equals Y entry
            // k-1: displayed [3, 5, 7] gives X [3, 5, 7] and Y [5, 7]. With two commodities the
            // lists come straight from the dictionary. A commodity missing from it yields an empty
            // list rather than null.
            xAxisIndeces = null;
            yAxisIndeces = null;
            if (_isIntraCommodityStorage)
            {
                IList<int> indeces;
                if (displayedContractIndices.TryGetValue(_axisCommodities[X_AXIS_INDEX], out indeces))
                {
                    List<int> values = new List<int>();
                    values.AddRange(indeces);

                    List<int> rowValues = new List<int>();
                    rowValues.AddRange(indeces);
                    if (indeces.Count > 0)
                        rowValues.RemoveAt(0);

                    xAxisIndeces = values;
                    yAxisIndeces = rowValues;
                }
            }
            else
            {
                displayedContractIndices.TryGetValue(_axisCommodities[X_AXIS_INDEX], out xAxisIndeces);
                displayedContractIndices.TryGetValue(_axisCommodities[Y_AXIS_INDEX], out yAxisIndeces);
            }

            if (xAxisIndeces == null)
                xAxisIndeces = new List<int>();
            if (yAxisIndeces == null)
                yAxisIndeces = new List<int>();
        }

        void updateAxisMonthIndeces()
        {
            IList<int> xAxis, yAxis;
            // Replaces both axis lists from the currently displayed indices; InitNuggetCollection
            // sizes the grid from them.
            getAxisMonthIndeces(_displayedContractIndices, out xAxis, out yAxis);
            _axisMonthIndeces[0] = xAxis;
            _axisMonthIndeces[1] = yAxis;
        }

        void adjustStorageToModel()
        {
            // One symbol makes an intra-commodity storage with diagonal outrights and the same
            // commodity on both axes. Two symbols put one commodity on each axis and keep
            // outrights in the header row and column.
            if (_spreadModel != null)
            {
                string[] symbols = _spreadModel.CommoditySymbols;
                QUAREVIAUtils.Verify(symbols.Length == 1 || symbols.Length == 2,
                    "Table view storage supports only spreads with 1 or 2 legs!");
                _isIntraCommodityStorage = symbols.Length == 1;
                _areOutrightsDiagonal = _isIntraCommodityStorage;
                _axisCommodities[X_AXIS_INDEX] = symbols.Length != 0 ? symbols[0] : string.Empty;
                _axisCommodities[Y_AXIS_INDEX] =
                    symbols.Length > 1 ? symbols[1] : _axisCommodities[X_AXIS_INDEX];
                _contractFilterLimits = createContractFilterLimits();
                updateAxisMonthIndeces();
            }
        }

        HeaderText getHeaderText(int axisIndex, int monthIndex)
        {
            // monthIndex is 1-based as in GetAxisMonth. One commodity uses only the contract
            // suffix as the full name; two commodities prefix it with the commodity.
            CheckDisposed();

            if (_spreadModel == null)
                return HeaderText.Empty;

            string commodity = _axisCommodities[axisIndex];
            IList<IContractInfo> axisContracts = _spreadModel.Contracts[commodity];
            IList<int> displayedContracts = _axisMonthIndeces[axisIndex];

            if (monthIndex < 1 || monthIndex > displayedContracts.Count)
                return HeaderText.Empty; // Out of range
            int contractIndex = displayedContracts[monthIndex - 1];
            IContractInfo contractInfo = axisContracts[contractIndex];

            if (contractInfo == null)
                return HeaderText.Empty;

            string fullName = _isIntraCommodityStorage
                ? contractInfo.ContractSuffix
                : contractInfo.Commodity + contractInfo.ContractSuffix;
            return new HeaderText(fullName, contractInfo.ContractSuffix);
        }

        IDictionary<string, int> createContractFilterLimits()
        {
            IDictionary<string, int> limits = new Dictionary<string, int>();
            // One commodity needs at least two displayed contracts, because the Y axis is the X
            // list minus one entry and would otherwise be empty; each of two commodities needs
            // one.
            if (_isIntraCommodityStorage)
            {
                limits.Add(_axisCommodities[X_AXIS_INDEX], 2);

            }
            else
            {
                foreach (string symbol in _axisCommodities)
                    limits.Add(symbol, 1);
            }
            return limits;
        }

        /// <summary>
        /// Returns true only if every entry's commodity has a limit and meets it, and an empty
        /// filter passes. Example: with limit 2, a list of one index fails.
        /// </summary>
        bool verifyContractsFilter(IDictionary<string, IList<int>> selectedContractIndices)
        {
            bool result = false;

            foreach (KeyValuePair<string, IList<int>> filterItem in selectedContractIndices)
            {
                result = !_contractFilterLimits.ContainsKey(filterItem.Key) ||
                         filterItem.Value.Count < _contractFilterLimits[filterItem.Key];
                if (result)
                    break;
            }

            return !result;
        }

        /// <summary>
        /// The count must be strictly above the limit so that a removal still leaves the minimum.
        /// With limit 2, three displayed contracts allow a removal and two do not.
        /// </summary>
        bool canRemoveColumnOrRow(int axisIndex)
        {
            string symbol = _axisCommodities[axisIndex];
            return _spreadModel != null && _contractFilterLimits.ContainsKey(symbol) &&
                _displayedContractIndices.ContainsKey(symbol) &&
                (_displayedContractIndices[symbol].Count > _contractFilterLimits[symbol]);
        }

        /// <summary>
        /// Turns the 1-based column or row into its contract index and removes that value from the
        /// collection CopyCollection returns. It then reapplies that collection as the filter.
        /// Example: displayed [3, 5, 7] and X column 2 remove contract 5.
        /// </summary>
        void removeMonth(int axisIndex, int colRowIndex)
        {
            string symbol = _axisCommodities[axisIndex];
            // Returns without change when the commodity has no limit or no display list, or fewer
            // contracts than its limit.
            if (!_contractFilterLimits.ContainsKey(symbol) ||
                !_displayedContractIndices.ContainsKey(symbol) ||
                _displayedContractIndices[symbol].Count < _contractFilterLimits[symbol])
                return;

            IDictionary<string, IList<int>> axisFilter =
                PaintingUtils.CopyCollection(_displayedContractIndices);
            int indexInContracts = _axisMonthIndeces[axisIndex][colRowIndex - 1];
            axisFilter[symbol].Remove(indexInContracts);
            ApplyContractsFilter(axisFilter);
        }

        /// <summary>
        /// Maps each stored cell, in storage coordinates, from its old position to where its
        /// contract or contract pair sits on the new axes. Cells whose contract is no longer
        /// displayed get no entry. Example: X going from [3, 5, 7] to [3, 7] moves a header cell at
        /// column 3 to column 2.
        /// </summary>
        IList<KeyValuePair<GridIndex, GridIndex>> getNuggetsRelocationMap(
            IDictionary<string, IList<int>> selectedContractIndices)
        {
            List<KeyValuePair<GridIndex, GridIndex>> result =
                new List<KeyValuePair<GridIndex, GridIndex>>();

            IList<int> newXContracts;
            IList<int> newYContracts;
            getAxisMonthIndeces(selectedContractIndices, out newXContracts, out newYContracts);
            IList<int> oldXContracts = _axisMonthIndeces[0];
            IList<int> oldYContracts = _axisMonthIndeces[1];

            for (int i = 0; i < _columns; i++)
            {
                for (int j = 0; j < _rows; j++)
                {
                    INugget nugget;
                    if (!base.TryGetNugget(i, j, out nugget))
                        continue;

                    if (_isIntraCommodityStorage)
                    {
                        // The intra corner shows X entry 0. If that contract lands at new X
                        // position k, it belongs at column 0, row k, because Y entry k-1 equals X
                        // entry k; for k = 0 that is the corner itself.
                        if (i == 0 && j == 0)
                        {
                            int oldMonthIndex = oldXContracts[0];
                            int newMonthIndex = newXContracts.IndexOf(oldMonthIndex);

                            if (newMonthIndex == -1)
                                continue;

                            int destColumn = 0;
                            int destRow = newMonthIndex;

                            result.Add(new KeyValuePair<GridIndex, GridIndex>(
                                new GridIndex(i, j),
                                new GridIndex(destColumn, destRow)));
                            continue;
                        }
                        // The last-column outright shows Y entry i-2, the same contract as X entry
                        // i-1. At new Y position m it belongs at the diagonal cell (m+2, m+1).
                        if (i == _columns - 1 && j == i - 1)
                        {
                            int oldMonthIndex = (oldYContracts.Count == 0) ? -1 : oldYContracts[i-2];
                            int newMonthIndex = newYContracts.IndexOf(oldMonthIndex);

                            if (newMonthIndex == -1)
                                continue;

                            int destColumn = newMonthIndex + 2;
                            int destRow = newMonthIndex + 1;

                            result.Add(new KeyValuePair<GridIndex, GridIndex>(
                                new GridIndex(i, j),
                                new GridIndex(destColumn, destRow)));

                            continue;
                        }
                    }

                    // Vertical header cells follow their Y contract, horizontal header cells their
                    // X contract, and interior cells both.
                    if (i == 0) 
                    {
                        int oldMonthIndex = oldYContracts[j - 1];
                        int newMonthIndex = newYContracts.IndexOf(oldMonthIndex);

                        if (newMonthIndex == -1)
                            continue;

                        int destRow = newMonthIndex + 1;

                        result.Add(new KeyValuePair<GridIndex, GridIndex>(
                            new GridIndex(0, j),
                            new GridIndex(0, destRow)));
                    }
                    else if (j == 0)
                    {
                        int oldMonthIndex = oldXContracts[i - 1];
                        int newMonthIndex = newXContracts.IndexOf(oldMonthIndex);

                        if (newMonthIndex == -1)
                            continue;

                        int destCol = newMonthIndex + 1;

                        result.Add(new KeyValuePair<GridIndex, GridIndex>(
                            new GridIndex(i, 0),
                            new GridIndex(destCol, 0)));
                    }
                    else
                    {
                        int oldXMonthIndex = oldXContracts[i - 1];
                        int oldYMonthIndex = oldYContracts[j - 1];
                        
                        int newXMonthIndex = newXContracts.IndexOf(oldXMonthIndex);
                        int newYMonthIndex = newYContracts.IndexOf(oldYMonthIndex);

                        if (newXMonthIndex == -1 || newYMonthIndex == -1)
                            continue;

                        int destCol = newXMonthIndex + 1;
                        int destRow = newYMonthIndex + 1;

                        result.Add(new KeyValuePair<GridIndex, GridIndex>(
                            new GridIndex(i, j),
                            new GridIndex(destCol, destRow)));
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
