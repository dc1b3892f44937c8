/*
 * Builds tab-separated text of Excel RTD links for option window grid cells and puts it on the
 * Windows clipboard. Copy and CopyAll take rows and columns in the window control's current
 * display order, then resolve option symbols through the operation invokers, whose callbacks run
 * copyRtdData. A single-row copy resolves the call and put symbols one after the other, with the
 * second request started inside the first callback. Multi-row copies and CopyAll use the
 * option-group invoker, which hands over all specifications at once. copyRtdData writes a caption
 * line and then one line per row, inserting a Symbol column before the first call and first put
 * columns; CancelCopy and Dispose forward to all three invokers.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using System;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Controller.OperationInvokers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract;
using QUAREVIA.Options.OptionWindow.UI.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Controller
{
    /// <summary>
    /// Provides standard rtd copy data service for Option Window.
    /// Uses MS Excel "copy to clipboard" implementation.
    /// </summary>
    internal sealed class RtdCopyToClipboardManager : IDisposable
    {
        /// <summary>
        /// Written as the caption of each inserted symbol column; the data rows put the call or put
        /// symbol under it.
        /// </summary>
        private const string SYMBOL_COLUMN_CAPTION = "Symbol";

        private readonly QUAREVIA.Framework.Service.RtdLinkBuilderContract.IRtdLinkBuilder _rtdLinkBuilder;
        /// <summary>
        /// One invoker per option type, used one after the other by Copy for a single row;
        /// CancelCopy and Dispose cover both.
        /// </summary>
        private readonly DialectSymbolOperationInvoker _callCopyRtdOperationInvoker;
        private readonly DialectSymbolOperationInvoker _putCopyRtdOperationInvoker;
        private readonly OptionWindowDataSource _dataSource;
        private readonly IOptionSupervisor _optionSupervisor;
        /// <summary>
        /// Used by CopyAll and by Copy when more than one row is selected; its callback gets the
        /// specifications used to fill every row.
        /// </summary>
        private readonly DialectOptionGroupOperationInvoker _copyMultipleRowsRtdOperationInvoker;
        private readonly IOptionMetadataManager _optionMetadataManager;
        private readonly IOptionWindowControl _optionWindowControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtdCopyToClipboardManager"/> class
        /// with specified RTD link builder, expression resolution manager, cdp adapter, data source, option supervisor,
        /// option metadata manager and option window control.
        /// </summary>
        /// <param name="rtdLinkBuilder">The RTD link builder.</param>
        /// <param name="expressionResolutionManager">The expression resolution manager.</param>
        /// <param name="cdpAdapter">The Cdp adapter.</param>
        /// <param name="dataSource">The data source.</param>
        /// <param name="optionSupervisor">The option supervisor.</param>
        /// <param name="optionMetadataManager">The options metadata manager.</param>
        /// <param name="optionWindowControl">The option window control.</param>
        public RtdCopyToClipboardManager(IRtdLinkBuilder rtdLinkBuilder,
                                         IExpressionResolutionManager expressionResolutionManager,
                                         ICdpAdapter cdpAdapter, OptionWindowDataSource dataSource,
                                         IOptionSupervisor optionSupervisor, IOptionMetadataManager optionMetadataManager,
                                         IOptionWindowControl optionWindowControl)
        {
            _rtdLinkBuilder = rtdLinkBuilder;
            _callCopyRtdOperationInvoker = new DialectSymbolOperationInvoker(expressionResolutionManager);
            _putCopyRtdOperationInvoker = new DialectSymbolOperationInvoker(expressionResolutionManager);
            _copyMultipleRowsRtdOperationInvoker = new DialectOptionGroupOperationInvoker(cdpAdapter, optionMetadataManager);
            _dataSource = dataSource;
            _optionSupervisor = optionSupervisor;
            _optionMetadataManager = optionMetadataManager;
            _optionWindowControl = optionWindowControl;
        }

        /// <summary>
        /// Performs data copying of the all main-grid cells.
        /// </summary>
        public void CopyAll()
        {
            // Follows the window control's current column order, so the clipboard layout matches
            // the screen.
            var columns = getOrderedColumns();
            if (!columns.Any())
            {
                Log.Warn("[RtdCopyToClipboardManager.CopyAll] There are no columns to copy data from.");

                return;
            }

            // Rows are not checked here as they are in Copy; with no rows, the callback copies
            // only the caption line.
            var rows = getRows();
            _copyMultipleRowsRtdOperationInvoker.Invoke((specifications) =>
            {
                copyRtdData(rows, columns, specifications);
            });
        }

        /// <summary>
        /// Performs data copying of the main-grid cells depending on the option window action context.
        /// </summary>
        /// <param name="context">The action context.</param>
        public void Copy(OptionWindowActionContext context)
        {
            IEnumerable<OptionWindowRow> rows;
            IEnumerable<OptionWindowColumn> columns;

            // Compared by reference against the shared Empty instance as well as against null.
            if (context == null || context == OptionWindowActionContext.Empty)
            {
                Log.Warn("[RtdCopyToClipboardManager.Copy] Context is null or empty. Nothing is copied.");

                return;
            }
            else if (context.AreaType == OptionWindowAreaType.Band)
            {
                // Band copy: every displayed row, with the columns filtered by band type.
                columns = getColumns(context.Band);
                rows = getRows();
            }
            else if (context.AreaType == OptionWindowAreaType.Column)
            {
                columns = getColumns(context.Column);
                rows = getRows();
            }
            else if (context.AreaType == OptionWindowAreaType.Cell)
            {
                // Cell copy: columns are chosen as for a Column context, so a strike cell expands
                // to all columns, but only the clicked row is taken.
                columns = getColumns(context.Column);
                // The cast assumes a concrete OptionWindowRow; a null row gives an empty list,
                // which then stops at the no-rows check.
                var cellRow = (OptionWindowRow)context.Row;
                rows = cellRow != null
                     ? new List<OptionWindowRow>(1) { cellRow }
                     : new List<OptionWindowRow>(0);
            }
            else
            {
                Log.Error("[RtdCopyToClipboardManager.Copy] Context area type is incorrect: {0}.", context.AreaType);

                return;
            }

            if (!rows.Any())
            {
                Log.Warn("[RtdCopyToClipboardManager.Copy] There are no rows to copy data from.");

                return;
            }

            if (!columns.Any())
            {
                Log.Warn("[RtdCopyToClipboardManager.Copy] There are no columns to copy data from.");

                return;
            }

            // Example: one row with strike id S asks the metadata for both the call and the put
            // specification at S; missing ones are dropped, so the list holds 0, 1 or 2 entries.
            if (rows.Count() == 1)
            {
                var row = rows.ElementAt(0);
                var specifications = new List<SymbolSpecification>(2)
                {
                    _optionMetadataManager.GetSymbolSpecification(OptionType.Call, row.StrikeId),
                    _optionMetadataManager.GetSymbolSpecification(OptionType.Put, row.StrikeId)
                };
                // After the removal, index 0 is the put when no call was found, and index 1 exists
                // only when both were found.
                specifications.RemoveAll(specification => specification == null);

                if (specifications.Count == 0)
                {
                    // There is nothing to resolve, so the row is copied with empty symbol cells
                    // and empty RTD links.
                    copyRtdData(rows, columns, new SymbolSpecification[0]);

                    return;
                }

                // Holds the resolved dialect symbols; a lookup that returns null or empty adds
                // nothing, so its cells stay blank.
                var dialectSpecifications = new List<SymbolSpecification>(2);

                // The first specification is resolved first, and its callback decides whether a
                // second lookup is needed.
                _callCopyRtdOperationInvoker.Invoke(specifications[0].FullSymbol, (firstDialectSymbol) =>
                {
                    if (!String.IsNullOrEmpty(firstDialectSymbol))
                    {
                        dialectSpecifications.Add(new SymbolSpecification(firstDialectSymbol,
                                                                          specifications[0].OptionType, specifications[0].Strike));
                    }

                    if (specifications.Count > 1)
                    {
                        // Started only after the first result has arrived, so copyRtdData runs
                        // once with both results.
                        _putCopyRtdOperationInvoker.Invoke(specifications[1].FullSymbol, (secondDialectSymbol) =>
                        {
                            if (!String.IsNullOrEmpty(secondDialectSymbol))
                            {
                                dialectSpecifications.Add(new SymbolSpecification(secondDialectSymbol,
                                                                                  specifications[1].OptionType, specifications[1].Strike));
                            }

                            copyRtdData(rows, columns, dialectSpecifications);
                        });
                    }
                    else
                    {
                        // Only one specification existed, so the copy runs right after the first
                        // lookup.
                        copyRtdData(rows, columns, dialectSpecifications);
                    }
                });
            }
            else
            {
                // With several rows, symbols come from the group invoker rather than from per-row
                // lookups.
                _copyMultipleRowsRtdOperationInvoker.Invoke((specifications) =>
                {
                    copyRtdData(rows, columns, specifications);
                });
            }
        }

        /// <summary>
        /// Performs "copy operation" cancellation.
        /// </summary>
        public void CancelCopy()
        {
            // Cancels all three invokers, whichever one has a request pending.
            _callCopyRtdOperationInvoker.CancelInvoke();
            _putCopyRtdOperationInvoker.CancelInvoke();
            _copyMultipleRowsRtdOperationInvoker.CancelInvoke();
        }

        /// <inheritdoc cref="IDisposable"/>
        public void Dispose()
        {
            _callCopyRtdOperationInvoker.Dispose();
            _putCopyRtdOperationInvoker.Dispose();
            _copyMultipleRowsRtdOperationInvoker.Dispose();
        }


        /// <summary>
        /// A null band and an unknown band type both give an empty list, which Copy reports as
        /// having no columns.
        /// </summary>
        private IEnumerable<OptionWindowColumn> getColumns(IOptionWindowBand band)
        {
            if (band == null)
            {
                Log.Warn("[RtdCopyToClipboardManager.copyBand] There is no band to copy data from.");

                return new List<OptionWindowColumn>(0);
            }

            var columns = getOrderedColumns();

            switch (band.BandType)
            {
                // The call and put bands keep only columns of their option type, in display order;
                // the strike band returns every column.
                case BandType.Call:
                    return columns.Where(column => _optionSupervisor.GetOptionType(column.OptionEntityId) == OptionType.Call);
                case BandType.Strike:
                    return columns;
                case BandType.Put:
                    return columns.Where(column => _optionSupervisor.GetOptionType(column.OptionEntityId) == OptionType.Put);
                default:
                    Log.Error("[RtdCopyToClipboardManager.copyBand] Unknown band type {0}.", band.BandType);

                    return new List<OptionWindowColumn>(0);
            }
        }

        /// <summary>
        /// A non-strike column is copied alone; the strike column expands to every ordered column.
        /// </summary>
        private IEnumerable<OptionWindowColumn> getColumns(IOptionWindowColumn anchorColumn)
        {
            var column = (OptionWindowColumn)anchorColumn;
            if (!_dataSource.IsStrikeOptionEntity(column.OptionEntityId))
            {
                IEnumerable<OptionWindowColumn> result = new List<OptionWindowColumn>(1)
                {
                    column
                };

                return result;
            }

            return getOrderedColumns();
        }

        private IEnumerable<OptionWindowRow> getRows()
        {
            // Maps display-order indices to data-source rows; OfType drops anything that is not an
            // OptionWindowRow. The query is lazy, so each enumeration (Any, Count, the copy loop)
            // reads the control's order again.
            return _optionWindowControl.GetOrderedRowIndices()
                                       .Select((index) => _dataSource.Rows.ElementAt(index))
                                       .OfType<OptionWindowRow>();
        }

        private void copyRtdData(IEnumerable<OptionWindowRow> rows, IEnumerable<OptionWindowColumn> columns,
                                 IEnumerable<SymbolSpecification> symbolSpecifications)
        {
            // This is true only when every column is the strike column; the symbol columns are
            // then left out, matching copyCaptions which is given the same nulls.
            var onlyStrikesCopied = columns.All(column => _dataSource.IsStrikeColumn(column));
            // The strike column has no option type of its own and reads as Call, so it is skipped.
            var firstCallColumn = onlyStrikesCopied ? null : columns.FirstOrDefault(column => !_dataSource.IsStrikeColumn(column) && _optionSupervisor.GetOptionType(column.OptionEntityId) == OptionType.Call);
            // Null when no column reads as Put, in which case no put symbol column is inserted.
            var firstPutColumn = onlyStrikesCopied ? null : columns.FirstOrDefault(column => _optionSupervisor.GetOptionType(column.OptionEntityId) == OptionType.Put);

            // The caption line uses the same first-call and first-put columns, so header cells and
            // data cells stay aligned.
            var clipboardString = copyCaptions(columns, firstCallColumn, firstPutColumn);
            foreach (var row in rows)
            {
                // Looked up once per row; the strike value both labels the strike cell and selects
                // the matching specifications.
                var strikeSpecification = _optionMetadataManager.GetStrikeSpecification(row.StrikeId);
                // Matched by option type and strike value; for example, with specifications [Call
                // 100, Put 100] and a row at strike 105, both symbols are empty, so that row gets
                // blank symbol and link cells.
                var callSpecification = symbolSpecifications.FirstOrDefault(specification => specification.OptionType == OptionType.Call &&
                                                                                             specification.Strike == strikeSpecification.Strike);
                var putSpecification = symbolSpecifications.FirstOrDefault(specification => specification.OptionType == OptionType.Put &&
                                                                                            specification.Strike == strikeSpecification.Strike);

                var callSymbol = callSpecification == null ? String.Empty : callSpecification.FullSymbol;
                var putSymbol = putSpecification == null ? String.Empty : putSpecification.FullSymbol;

                foreach (var column in columns)
                {
                    // A strike column cell holds only the formatted strike.
                    if (_dataSource.IsStrikeOptionEntity(column.OptionEntityId))
                    {
                        clipboardString.AppendFormat("{0}\t",
                                                     strikeSpecification.FormattedStrike);

                        continue;
                    }

                    // The symbol cell comes just before the first call column's own cell, matching
                    // the Symbol caption that copyCaptions inserts there.
                    if (column == firstCallColumn)
                    {
                        clipboardString.AppendFormat("{0}\t",
                                                     callSymbol);
                    }

                    if (column == firstPutColumn)
                    {
                        clipboardString.AppendFormat("{0}\t",
                                                     putSymbol);
                    }

                    var optionType = _optionSupervisor.GetOptionType(column.OptionEntityId);
                    var optionEntityTypeSpecification = _optionSupervisor.GetOptionEntityTypeSpecification(column.OptionEntityId);

                    // Any type other than Call uses the put symbol.
                    var copiedSymbol = optionType == OptionType.Call ? callSymbol : putSymbol;
                    // A link is built only for a known symbol, with the entity type name as the
                    // field; otherwise the cell is blank, so every row keeps the same number of
                    // cells.
                    var rtdLink = String.IsNullOrEmpty(copiedSymbol) ? String.Empty : _rtdLinkBuilder.BuildLink(copiedSymbol, optionEntityTypeSpecification.Name);
                    clipboardString.AppendFormat("{0}\t", rtdLink);
                }

                // Like the caption line, each row ends with a trailing tab before the newline.
                clipboardString.Append(Environment.NewLine);
            }

            copyToClipboard(clipboardString.ToString());
        }

        private IEnumerable<OptionWindowColumn> getOrderedColumns()
        {
            // The cast assumes every data-source column is an OptionWindowColumn; like getRows,
            // the query is lazy.
            return _optionWindowControl.GetOrderedColumnIndices()
                                       .Select(columnIndex => (OptionWindowColumn)_dataSource.Columns.ElementAt(columnIndex));
        }

        /// <summary>
        /// Example: columns with captions A (call), K (strike) and B (put), where A is the first
        /// call and B the first put, give "Symbol\tA\tK\tSymbol\tB\t" followed by a newline.
        /// </summary>
        private static StringBuilder copyCaptions(IEnumerable<OptionWindowColumn> columns,
                                                  OptionWindowColumn firstCallColumn, OptionWindowColumn firstPutColumn)
        {
            var clipboardString = new StringBuilder();
            foreach (var column in columns)
            {
                if (column == firstCallColumn || column == firstPutColumn)
                {
                    clipboardString.AppendFormat("{0}\t",
                                                 SYMBOL_COLUMN_CAPTION);
                }

                clipboardString.AppendFormat("{0}\t",
                                             column.LongCaption);
            }

            // AppendLine returns the same builder, so copyRtdData appends the rows after the
            // header.
            return clipboardString.AppendLine();
        }

        private static void copyToClipboard(String clipboardText)
        {
            try
            {
                // Empty text is skipped; when any column exists the header alone is already
                // non-empty.
                if (String.IsNullOrEmpty(clipboardText))
                {
                    return;
                }

                var dataObject = new System.Windows.Forms.DataObject();
                dataObject.SetText(clipboardText);

                // Passing true keeps the data on the clipboard after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception exception)
            {
                // Any failure is logged together with the text and swallowed, so a copy never
                // throws out of an invoker callback.
                Log.Error(exception, "[RtdCopyToClipboardManager.copyToClipboard] Cannot copy a following string to clipboard: {0}.", clipboardText);
            }
        }
    }
}
