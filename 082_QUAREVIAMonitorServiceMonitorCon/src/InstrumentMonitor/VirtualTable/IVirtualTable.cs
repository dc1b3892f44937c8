/*
 * Read-only view model of the instrument monitor's virtual table: cells, columns and rows expose
 * what the view needs to paint them, and the table as a whole exposes rows, columns and metadata,
 * raises events as its structure or content changes, and answers whether studies, conditions or
 * row moves are allowed. Rows form a tree through ParentRow and ChildRows, while FlatRowsList
 * offers them as one sequence. Cells can be fetched either by indexes or by column and row
 * objects.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable
{
    /// <summary>
    /// Display state of one cell: colors, text and flags that tell a renderer whether to fill, draw
    /// text, draw a shape or draw markers, plus links back to its column and row.
    /// </summary>
    public interface IVirtualTableCellUI
    {
        Color BackgroundColor { get; }

        Color TextColor { get; }

        string Text { get; }

        bool ToFillBackground { get; }

        bool ToDrawText { get; }

        bool IsCondition { get; }

        bool IsEmpty { get; }

        bool ToDrawModificationMarker { get; }

        bool IsCustomModified { get; }

        bool ToDrawAsterisk { get; }

        bool ToDrawShape { get; }

        IVirtualTableColumnUI Column { get; }

        IVirtualTableRowUI Row { get; }

        /// <summary>
        /// Two overloads build the cell's shape image for given bounds and alignment; the second
        /// also takes the color to draw with.
        /// </summary>
        Image GetShape(Rectangle bounds, HorizontalAlignment alignment);

        Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor);

        bool IsDirty { get; }

        string Caption { get; }

        string GetCultureSpecificText();

        MonitorCellState State { get; }
    }

    /// <summary>
    /// Column as the view sees it: short and long captions, its position and a metadata map keyed
    /// by MetadataProperties; its visual-parameters context comes from the provider interface.
    /// </summary>
    public interface IVirtualTableColumnUI : IVisualParametersContextProvider
    {
        string ShortCaption { get; }

        string LongCaption { get; }

        int Index { get; }

        IDictionary<MetadataProperties, string> Metadata { get; }
    }

    /// <summary>
    /// Row as the view sees it: besides captions and index it carries active condition cells with
    /// their count, collapse and visibility state, and its place in the row tree through parent and
    /// children.
    /// </summary>
    public interface IVirtualTableRowUI : IVisualParametersContextProvider
    {
        string ShortCaption { get; }

        string LongCaption { get; }

        Color CaptionColor { get; }

        IEnumerable<IVirtualTableCellUI> ActiveConditionCells { get; }

        int ActiveConditionsCount { get; }

        bool IsCondition { get; }

        bool HasColors { get; }

        bool IsRoot { get; }

        int Index { get; }

        bool IsCollapsed { get; }

        bool IsVisible { get; }

        IEnumerable<IVirtualTableRowUI> ChildRows { get; }

        int ChildRowsCount { get; }

        IVirtualTableRowUI ParentRow { get; }

        IEnumerable<IVirtualTableCellUI> Cells { get; }

        int CellsCount { get; }

        IDictionary<MetadataProperties, string> Metadata { get; }
    }

    /// <summary>
    /// Whole table; structure updates have separate start and finish events, and further events
    /// cover row, column, metadata, cell, collapse, visibility, symbol and header color changes.
    /// </summary>
    public interface IVirtualTableUI
    {
        event EventHandler<EventArgs> ThermometerQuoteChanged;

        event EventHandler<EventArgs> StructureUpdateStarted;

        event EventHandler<EventArgs> StructureUpdateFinished;

        /// <summary>
        /// RowAdded and RowMoved pass a pair of the row and an integer, while RowRemoved passes the
        /// row alone.
        /// </summary>
        event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowAdded;

        event EventHandler<DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>>> RowMoved;

        event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowRemoved;

        event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnAdded;

        event EventHandler<DataEventArgs<IVirtualTableColumnUI>> ColumnRemoved;

        event EventHandler<EventArgs> ColumnsMetadataChanged;

        event EventHandler<EventArgs> RowsMetadataChanged;

        event EventHandler<EventArgs> CellsChanged;

        event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowCollapsedStateChanged;

        event EventHandler<DataEventArgs<IVirtualTableRowUI>> RowVisibleStateChanged;

        event EventHandler<DataEventArgs<IVirtualTableColumnUI>> MakingColumnVisible;

        event EventHandler<EventArgs> SymbolSpecificationChanged;

        event EventHandler<EventArgs> HeaderColorChanged;

        IEnumerable<IVirtualTableRowUI> FlatRowsList { get; }

        int RowsCount { get; }

        IEnumerable<IVirtualTableColumnUI> Columns { get; }

        int ColumnsCount { get; }

        bool CanStudiesBeModified { get; }

        ThermometerQuote ThermometerQuote { get; }

        SymbolSpecification SymbolSpecification { get; }

        bool HasPriceAlertEnablements { get; }

        Color HeaderColor { get; }

        /// <summary>
        /// Three overloads ask, for a column, a row or a cell, whether it holds an indicator for
        /// alerts; the flag says whether outputs are checked too.
        /// </summary>
        bool ContainsIndicatorForAlert(IVirtualTableColumnUI column, bool toCheckOutputs);

        bool ContainsIndicatorForAlert(IVirtualTableRowUI rowUI, bool toCheckOutputs);

        bool ContainsIndicatorForAlert(IVirtualTableCellUI cell, bool toCheckOutputs);

        /// <summary>
        /// A cell can be fetched by column and row indexes, in that order, or by the column and row
        /// objects.
        /// </summary>
        IVirtualTableCellUI GetCell(int col, int row);

        IVirtualTableCellUI GetCell(IVirtualTableColumnUI col, IVirtualTableRowUI row);

        /// <summary>
        /// CanConditionBeAdded has overloads for a row and for a cell.
        /// </summary>
        bool CanConditionBeAdded(IVirtualTableRowUI row);

        bool IsCustomObject(IVirtualTableRowUI row);

        bool CanConditionBeAdded(IVirtualTableCellUI cell);

        bool CanStudyBeAdded(IVirtualTableRowUI row);

        /// <summary>
        /// Takes the same drag-drop info type that the instrument monitor control sends with
        /// RowsDropped.
        /// </summary>
        bool CanRowsBeMoved(RowsDragDropInfo dragInfo);

        bool CheckCellStudyCompatibility(IVirtualTableCellUI cell);
    }

    /// <summary>
    /// Keys of the metadata maps on columns and rows; members without a value number from zero in
    /// declaration order.
    /// </summary>
    public enum MetadataProperties
    {
        MenuRowType,
        MenuCurveName,
        MenuStudyName,
        MenuRemoveItemName,
        MenuIndicatorName,
        MenuIndicatorFullTitle,
        ChartCaption,
        Symbol,
        ColumnBaseStudyName,
        ColumnTitle,
        ConditionFullRowName,
        CurveNameOutput,
        ImporterColumnName,
        Indicator,
        IndicatorFullTitle,
        IndicatorName,
        IndicatorTitle,
        OutputFullRowName,
        RowChildrenNamesList,
        RowType,
        StudyLineHeader,
        StudyNameAndParameters,
        StudyOutputName,
        StudyTitle,
        SymbolDisplaySymbol,
        /// <summary>
        /// SymbolFullSymbol gets 25 implicitly, so the explicit 26 on the next member continues
        /// without a gap; adding a member above this line would shift the implicit values and make
        /// one equal 26.
        /// </summary>
        SymbolFullSymbol,
        /// <summary>Used by 143's VirtualTableColumn.</summary>
        ShortCaption = 26,
        /// <summary>Used by 143's VirtualTableRow.</summary>
        CurveNameAndAbr = 27,
        /// <summary>Used by 143's VirtualTableRow.</summary>
        IndicatorType = 28,
        /// <summary>Used by 143's VirtualTableRow.</summary>
        IndicatorNameAndAbr = 29,
        /// <summary>Used by 143's VirtualTableRow.</summary>
        StudyNameAndAbr = 30,
        /// <summary>Used by 143's VirtualTableRow.</summary>
        Abbreviation = 31
    }
}
