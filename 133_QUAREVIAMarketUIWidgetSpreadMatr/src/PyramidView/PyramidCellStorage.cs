using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.PyramidView
{
    /// <summary>
    /// A <see cref="ICellStorageProvider"/> for nuggets in this PyramidView of SpreadMatrix.
    /// </summary>
    internal class PyramidCellStorage : BaseCellStorage, IPyramidStorage
    {
        #region Constants

        /// <summary>
        /// Default instrument symbol - empty.
        /// </summary>
        internal const string DEFAULT_SYMBOL = "";

        /// <summary>
        /// Maximum number of supported pyramid levels. 4 = single outrights, calendars, butterflies and condors.
        /// </summary>
        internal const int MAX_SUPPORTED_PYRAMID_LEVELS = 4;

        #endregion

        #region Data members

        /// <summary>
        /// Commodity symbol for this storage.
        /// </summary>
        private string _symbol;

        /// <summary>
        /// Currently displayed strategies.
        /// </summary>
        private IList<SpreadStrategy> _displayedStrategies = new List<SpreadStrategy>();

        #endregion

        #region Constructor
        /// <summary>
        /// Provide instance of CellStorage for PyramidView.
        /// </summary>
        /// <param name="nuggetFactory">Provides methods for creation of new nuggets.</param>
        /// <param name="model">Provides underlying contracts and spreads.</param>
        public PyramidCellStorage(SpreadNuggetFactory nuggetFactory,
                                ISpreadMatrixModel model)
          : base(nuggetFactory, model)
        {
            adjustStorageToModel();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or sets what contracts should be displayed by <see cref="IPyramidStorage"/>.
        /// Could be reset upon <see cref="Model"/> changed.
        /// Only outrights are displayed. Other strategies use <see cref="InstrumentsFilter"/>.
        /// </summary>
        public IList<int> DisplayedContractIndices   // Exchange Addin requirement - cannot return read-only collection
        {
            [DebuggerStepThrough]
            get
            {
                // The current symbol gets an empty list on first access, so this getter never
                // returns null. The returned list is the live list, not a copy.
                if (!_displayedContractIndices.ContainsKey(_symbol))
                {
                    _displayedContractIndices.Add(_symbol, new List<int>());
                }
                return _displayedContractIndices[_symbol];
            }
        }

        /// <summary>
        /// Configures what contracts and strategies should be displayed in spread matrix cells
        /// and the order of rows and columns.
        /// </summary>
        /// <param name="selectedContractIndices">List of indices representing contracts in the <see cref="Model"/>.
        /// Order of indices in this array represents the order in which contracts <b>appear</b>
        /// in PyramidView storage only when only Outrights, Calendars, Butterflies, and Condors
        /// scorecards are selected.</param>
        /// <param name="strategiesToShow">List of scorecard types. Some scorecards (e.g. Crack_1_1_1)
        /// does not make sense to be displayed in PyramidView.</param>
        public void ApplyContractsAndStrategiesFilter(IList<int> selectedContractIndices, IList<SpreadStrategy> strategiesToShow)
        {
            // The base filter works on a per-symbol dictionary. The single commodity's selection
            // is wrapped under the current symbol.
            IDictionary<string, IList<int>> contractsFilter = new Dictionary<string, IList<int>>();
            contractsFilter.Add(_symbol, selectedContractIndices);

            // The contract filter is applied before the strategy filter. The strategy relocation
            // then works on nuggets already moved to their new rows.
            ApplyFilter(contractsFilter, ref _displayedContractIndices, new GetNuggetsReallocations<IDictionary<string, IList<int>>>(GetNuggetsRelocationMap));
            ApplyFilter(strategiesToShow, ref _displayedStrategies, new GetNuggetsReallocations<IList<SpreadStrategy>>(GetNuggetsRelocationMap));

            // Listeners are notified only after both filters have relocated the nuggets.
            OnDisplayedInstrumentsChanged();
        }

        /// <summary>
        /// Configures what strategies should be displayed in spread matrix cells and the
        /// display order of rows and columns.
        /// </summary>
        /// <param name="strategiesToShow">List of scorecard types. Some scorecards (e.g. <see cref="SpreadStrategy.Cracks111"/>)
        /// does not make sense to be displayed in PyramidView.</param>
        public void ApplyStrategiesFilter(IList<SpreadStrategy> strategiesToShow)
        {
            ApplyFilter(strategiesToShow, ref _displayedStrategies, new GetNuggetsReallocations<IList<SpreadStrategy>>(GetNuggetsRelocationMap));

            OnDisplayedInstrumentsChanged();
        }

        /// <summary>
        /// Configures what contracts should be displayed in spread matrix cells and the
        /// display order of contract legs.
        /// </summary>
        /// <param name="selectedContractIndices">List of indices representing contracts in the <see cref="Model"/>.
        /// Order of indices in this array represents the order in which contracts <b>appear</b>
        /// in spread scorecard rows.</param>
        public void ApplyContractsFilter(IList<int> selectedContractIndices)
        {
            IDictionary<string, IList<int>> contractsFilter = new Dictionary<string, IList<int>>();
            contractsFilter.Add(_symbol, selectedContractIndices);

            ApplyFilter(contractsFilter, ref _displayedContractIndices, new GetNuggetsReallocations<IDictionary<string, IList<int>>>(GetNuggetsRelocationMap));
            OnDisplayedInstrumentsChanged();
        }

        /// <summary>
        /// Get list of displayed strategies.
        /// </summary>
        public IList<SpreadStrategy> DisplayedStrategies
        {
            [DebuggerStepThrough]
            get
            {
                return _displayedStrategies;
            }
        }

        /// <summary>
        /// Gets number of elements in specified column.
        /// </summary>
        /// <param name="column">Index of the column.</param>
        /// <returns>Number of elements in specified column.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when specified column index is out of range.</exception>
        public int GetColumnItemsCount(int column)
        {
            CheckDisposed(); 

            // A column index at or beyond Columns gives 0 instead of throwing. A negative index is
            // not checked here.
            return (column >= Columns) ? 0 : _cells[column].Length;
        }

        /// <summary>
        /// Get <b>true</b> if scorecard could be removed; <b>false</b> otherwise.
        /// </summary>
        public bool CanRemoveStrategy
        {
            get
            {
                // Pyramid view allows up to 4 strategies, therefore it can display at least
                // one strategy. Also pyramid view requires that model was set
                return (_spreadModel != null && Columns > 1);
            }
        }
        #endregion

        #region ICellStorage methods
        /// <summary>
        /// Gets cell content for specified indices.<br/>
        /// It is guaranteed that nuggets will be created on demand.
        /// </summary>
        /// <param name="column">Index of the cell column.</param>
        /// <param name="row">Index of the cell row.</param>
        /// <returns>
        /// Reference to instance of <see cref="INugget"/> type.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when specified column or row index is out of range.</exception>
        public override INugget this[int column, int row]
        {
            get
            {
                INugget nugget = base[column, row];
                // A missing nugget is created only on first access with a valid index and a model
                // present. Once stored, the same instance is returned on later calls.
                if ((nugget == null) && IsValidIndex(column, row) && (_spreadModel != null))
                {
                    // Currently displayed symbol spreads
                    IList<IContractInfo> displayedSymbolContracts = _spreadModel.Contracts[_symbol];

                    // IndexOf returns -1 when outrights are not displayed. In that case every
                    // column, including column 0, is treated as a spread column.
                    if (column == _displayedStrategies.IndexOf(SpreadStrategy.Outrights))
                    {
                        int contractIndex = _displayedContractIndices[_symbol][row];
                        IContractInfo contractInfo = displayedSymbolContracts[contractIndex];

                        #region Generate log message
                        Log.Info(
                          "[PyramidCellStorage] Create new nugget for column {0}, row {1}, contract '{2}({3})'",
                          column, row, contractInfo.RowContract, contractInfo.ContractNumber);
                        #endregion Generate log message

                        nugget = _nuggetFactory.CreateOutrightNugget(GetLayoutType(column, row), contractInfo);
                    }
                    else
                    {
                        int legsNumber = GetLegsNumber(_displayedStrategies[column]);

                        IList<int> indices = _displayedContractIndices[_symbol];
                        IContractInfo[] spreadContracts = new IContractInfo[legsNumber];
                        for (int i = 0; i < spreadContracts.Length; ++i)
                        {
                            // A spread cell at a given row is built from the displayed contracts
                            // at positions row to row+legs-1. So a butterfly at row 2 uses the
                            // contracts shown at rows 2, 3 and 4.
                            int currentContractIndex = indices[row + i];
                            spreadContracts[i] = displayedSymbolContracts[currentContractIndex];
                        }
                        // Spread leg order follows the displayed contract order, not the model's
                        // contract order.
                        SpreadIdentity spreadIdentity = new SpreadIdentity(spreadContracts);

                        #region Generate log message
                        Log.Info(
                          "[PyramidCellStorage] Create new nugget for column {0}, row {1}, '{2}'",
                          column, row, spreadIdentity);
                        #endregion Generate log message

                        // Record where this spread lives so its cell can be found again from the
                        // spread identity.
                        _spreadMap[spreadIdentity] = new GridIndex(column, row);
                        nugget = _nuggetFactory.CreateSpreadNugget(GetLayoutType(column, row), spreadIdentity);
                    }
                    // Store nugget in collection
                    StoreNugget(nugget, column, row);
                }
                #region Create empty nugget if there is no underlying data for it
                // Without a model, or when the strategy has no legs, a valid cell still gets an
                // empty nugget. A valid index therefore never yields null, and an invalid index
                // still returns null.
                if ((nugget == null) && IsValidIndex(column, row))
                {
                    nugget = _nuggetFactory.CreateEmptyNugget(GetLayoutType(column, row));
                }
                #endregion  // if ((nugget == null) && IsValidIndex(column, row))

                return nugget;
            }
        }
        #endregion

        #region ICellStorageProperties methods
        /// <summary>
        /// Get minimum number of contracts to be displayed. This value changes
        /// if selected strategies includes one with biggest number of supported contracts.
        /// </summary>
        /// <remarks>Used by supervisor to ensure that enough contracts are displayed.</remarks>
        public int MinimumContractsToBeDisplayed
        {
            get
            {
                // With no strategies displayed, no contracts are required.
                if (_displayedStrategies.Count == 0)
                {
                    return 0;
                }
                else
                {
                    // For a spread strategy this is its leg count. For outrights the value is one
                    // more than the leg count, which is 2.
                    int minimumContracts = GetLegsNumber(_displayedStrategies[0]);
                    if (_displayedStrategies[0] == SpreadStrategy.Outrights)
                    {
                        ++minimumContracts; // Outrights takes 2 contract
                    }

                    return minimumContracts;
                }
            }
        }
        #endregion

        #region Overridables
        /// <summary>
        /// Reset scorecard, contracts and strategies filter lists.
        /// </summary>
        protected override void ResetFilters()
        {
            base.ResetFilters();

            if ((_displayedStrategies != null) &&
                (_displayedStrategies.Count > 0))
            {
                // A new list replaces the old one instead of clearing it. A list handed out
                // earlier by DisplayedStrategies keeps its old contents.
                _displayedStrategies = new List<SpreadStrategy>();
            }
        }

        #endregion  // Overridables

        #region Private methods
        /// <summary>
        /// Initializes storage from model.
        /// </summary>
        private void adjustStorageToModel()
        {
            if (_spreadModel != null)
            {
                string[] commoditySymbols = _spreadModel.CommoditySymbols;
                // This storage is keyed by a single symbol. A model with zero or several
                // commodities fails this check.
                QUAREVIAUtils.Verify(commoditySymbols.Length == 1, "Pyramid view storage supports only intra-commodity spreads!");
                _symbol = commoditySymbols[0];
            }
            else
            {
                // Without a model, all per-symbol lookups use the default symbol key.
                _symbol = DEFAULT_SYMBOL;
            }
        }

        /// <summary>
        /// Initialize nugget collection.
        /// </summary>
        protected override void InitNuggetCollection()
        {
            // Default value if there are no displayed contracts
            int totalDisplayedContracts = 0;

            // A symbol with no selection yet counts as zero displayed contracts.
            if (_displayedContractIndices.TryGetValue(_symbol, out var symbolIndices))
            {
                totalDisplayedContracts = symbolIndices.Count;
            }

            // Start from the number of strategies, capped at the four pyramid levels. Then drop
            // one column for every strategy that needs more legs than there are displayed
            // contracts. With 2 contracts and all four strategies, the count goes 4 -> 2.
            _columns = Math.Min(_displayedStrategies.Count, MAX_SUPPORTED_PYRAMID_LEVELS);
            foreach (SpreadStrategy strategy in _displayedStrategies)
            {
                if (totalDisplayedContracts < GetLegsNumber(strategy))
                {
                    _columns--;
                }
            }
            // Each next strategy displays -N contracts rather than the one above (e.g. outrights - 6 contract, calendars - 5 contracts etc.)
            _rows = _displayedStrategies.Count == 0
                    ? 0
                    : totalDisplayedContracts - GetLegsNumber(_displayedStrategies[0]) + 1;

            _cells = new INugget[_columns][];
            for (int i = 0; i < _columns; i++)
            {
                // Each column is sized by its own leg count: a column has one cell per run of
                // consecutive displayed contracts. With 6 contracts, outrights get 6 cells,
                // calendars 5, butterflies 4 and condors 3.
                _cells[i] = new INugget[totalDisplayedContracts - GetLegsNumber(_displayedStrategies[i]) + 1];
            }
        }

        /// <summary>
        /// Creates map for nuggets relocation from one cell to another if displayed contracts were changed.
        /// </summary>
        /// <param name="selectedContractIndices">Selected contract(s).</param>
        /// <returns>Collection that represents all needed indices replacement.</returns>
        protected IList<KeyValuePair<GridIndex, GridIndex>> GetNuggetsRelocationMap(IDictionary<string, IList<int>> selectedContractIndices)
        {
            List<KeyValuePair<GridIndex, GridIndex>> map = new List<KeyValuePair<GridIndex, GridIndex>>();
            if (_spreadModel == null)
            {
                return map;
            }

            // Selected symbol contracts
            IList<int> selectedSymbolContracts = selectedContractIndices[_symbol];

            // Current symbols relocation map
            IList<int> curSymbolContractIndices = _displayedContractIndices[_symbol];

            for (int column = 0; column < _columns; column++)
            {
                for (int row = 0; row < _rows; row++)
                {
                    INugget nugget;
                    if (TryGetNugget(column, row, out nugget))
                    {
                        // The contract at this row is the first leg of the cell. Its position in
                        // the new selection becomes the cell's target row.
                        int contractIndex = curSymbolContractIndices[row];
                        int newRow = selectedSymbolContracts.IndexOf(contractIndex);
                        if (newRow != -1)
                        {
                            // prevRow holds the new row of the first leg. newRow is reused below
                            // for the later legs, so the target must be kept here.
                            int prevRow = newRow;
                            if (_displayedStrategies[column] == SpreadStrategy.Outrights)
                            {
                                map.Add(
                                    new KeyValuePair<GridIndex, GridIndex>(
                                        new GridIndex(column, row),
                                        new GridIndex(column, prevRow)));
                            }
                            else
                            {
                                // verify that every next contract exist
                                bool isNextContractExist = true;

                                int legsNumber = GetLegsNumber(_displayedStrategies[column]);

                                // A spread cell keeps its nugget only if every later leg is still
                                // selected and directly follows the first leg in the new order.
                                // For example, a calendar on contracts A,B moves when the new
                                // order is X,A,B. It is dropped if the new order is A,X,B or B,A.
                                for (int contractNumber = 1; contractNumber < legsNumber; contractNumber++)
                                {
                                    contractIndex = curSymbolContractIndices[row + contractNumber];
                                    newRow = selectedSymbolContracts.IndexOf(contractIndex);

                                    if ((newRow == -1) || (newRow != (prevRow + contractNumber)))
                                    {
                                        isNextContractExist = false;
                                        break;
                                    }
                                }

                                // Cells with no entry in the map are not relocated by this method.
                                if (isNextContractExist)
                                {
                                    map.Add(
                                        new KeyValuePair<GridIndex, GridIndex>(
                                            new GridIndex(column, row),
                                            new GridIndex(column, prevRow)));
                                }
                            }
                        }
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Creates map for nuggets relocation from one column to another if strategies to show were changed.
        /// </summary>
        /// <param name="strategiesToShow">List of strategies to show.</param>
        /// <returns>Collection that represents all needed indices replacement.</returns>
        protected IList<KeyValuePair<GridIndex, GridIndex>> GetNuggetsRelocationMap(IList<SpreadStrategy> strategiesToShow)
        {
            IList<KeyValuePair<GridIndex, GridIndex>> map = new List<KeyValuePair<GridIndex, GridIndex>>();
            if (_spreadModel == null)
            {
                return map;
            }

            for (int column = 0; column < _displayedStrategies.Count; column++)
            {
                // When strategies change, surviving nuggets move to the new column index of their
                // strategy and keep their row. Columns whose strategy is gone get no entry.
                int newColumn = strategiesToShow.IndexOf(_displayedStrategies[column]);
                if (newColumn != -1)
                {
                    // we will copy all displayed elements in column that wasn't removed
                    for (int row = 0; row < GetColumnItemsCount(column); row++)
                    {
                        INugget nugget;
                        if (TryGetNugget(column, row, out nugget))
                        {
                            GridIndex prevIndex = new GridIndex(column, row);
                            GridIndex newIndex = new GridIndex(newColumn, row);
                            map.Add(new KeyValuePair<GridIndex, GridIndex>(prevIndex, newIndex));
                        }
                    }
                }
                // all other columns will be released in ApplyFilters() method of base class
            }

            return map;
        }

        /// <summary>
        /// Get strategy from displayed strategies by spread column.
        /// </summary>
        /// <param name="column">Column index of spread at PyramidView (column from 0 to 3).</param>
        /// <param name="row">Row index of spread at PyramidView.</param>
        /// <returns>Spread strategy by column index <paramref name="column"/>.</returns>
        public SpreadStrategy GetStategy(int column, int row)
        {
            if (!IsValidIndex(column, row))
            {
                // Invalid positions report Calendars instead of throwing.
                return SpreadStrategy.Calendars;
            }

            return _displayedStrategies[column];
        }
        #endregion

        #region Base class overrides
        /// <summary>
        /// Apply displayed months changes on storage
        /// </summary>
        /// <param name="displayedMonthIndices">New displayed months indices.</param>
        public override void ApplyDisplayedMonths(IDictionary<string, IList<int>> displayedMonthIndices)
        {
            base.ApplyDisplayedMonths(displayedMonthIndices);

            IList<int> symbolColumns;
            // Months for other symbols are ignored. The contract filter runs only when this
            // storage's symbol is present.
            if (displayedMonthIndices.TryGetValue(_symbol, out symbolColumns))
            {
                ApplyContractsFilter(symbolColumns);
            }
        }
        #endregion
        /// <summary>
        /// Gets how many legs specified strategy consists of.
        /// </summary>
        /// <param name="strategy">Strategy to process.</param>
        /// <returns>Number of legs in specified strategy.</returns>
        internal static int GetLegsNumber(SpreadStrategy strategy)
        {
            switch (strategy)
            {
                case SpreadStrategy.Outrights:
                    return 1;

                case SpreadStrategy.Calendars:
                    return 2;

                case SpreadStrategy.Butterflies:
                    return 3;

                case SpreadStrategy.Condors:
                    return 4;

                default:
                    // Strategies outside the four pyramid levels have zero legs. In the cell
                    // sizing they count as fitting any number of contracts.
                    return 0;
            }
        }

        /// <summary>
        /// Verify that provided filter setting are consistent (e.g. outrights filter contains instrument,
        /// strategies filter should contains spread-scorecard that this outright is used in).
        /// </summary>
        /// <param name="strategiesFilter">Strategies filter collection.</param>
        /// <param name="outrightsFilter">Instruments filter collection.</param>
        /// <returns><b>true</b> if filter settings are consistent, <b>false</b> - otherwise.</returns>
        internal static bool VerifyFilterConsistency(IList<SpreadStrategy> strategiesFilter,
          IList<int> outrightsFilter)
        {
            if ((outrightsFilter == null) || (strategiesFilter == null))
            {
                return false;
            }

            bool consistent = false;
            // Fewer than two selected contracts is never consistent, even when outrights alone are
            // chosen.
            if (outrightsFilter.Count >= 2)
            {
                // Outrights and/or Calendars
                consistent |= (strategiesFilter.Contains(SpreadStrategy.Outrights) ||
                               strategiesFilter.Contains(SpreadStrategy.Calendars));
            }
            if (outrightsFilter.Count >= 3)
            {
                // Butterflies
                consistent |= strategiesFilter.Contains(SpreadStrategy.Butterflies);
            }
            // Condors need at least four contracts, matching their leg count.
            if (outrightsFilter.Count > 3)
            {
                // Condors
                consistent |= strategiesFilter.Contains(SpreadStrategy.Condors);
            }

            return consistent;
        }

        /// <summary>
        /// Gets layout type that should be used for nugget creation at position specified by
        /// <paramref name="column"/> and <paramref name="row"/>.
        /// 
        /// Nuggets in first column uses outright layout types and should handle big changes quotes properly.
        /// All other nuggets use spread layout types.
        /// </summary>
        /// <param name="column">Nugget column index.</param>
        /// <param name="row">Nugget row index.</param>
        /// <returns>Layout types to be used for nugget creation.</returns>
        internal SpreadNuggetLayoutType GetLayoutType(int column, int row)
        {
            // Only the outrights column uses the outright layout. When outrights are hidden, every
            // cell uses the spread layout.
            return (column == _displayedStrategies.IndexOf(SpreadStrategy.Outrights)) ?
              SpreadNuggetLayoutType.Outright : SpreadNuggetLayoutType.Spread;
        }
    }
}
