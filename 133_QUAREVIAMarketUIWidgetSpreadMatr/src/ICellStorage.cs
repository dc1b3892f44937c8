/*
 * Contract for a grid of nuggets addressed by column and row. It also exposes the spread matrix
 * model, the selected cell coordinates and the month indices displayed for each key. FindNugget
 * and TryGetNugget follow the try pattern: they return a bool and pass the result out, without
 * throwing. ApplyDisplayedMonths takes a new set of month indices, and DisplayedInstrumentsChanged
 * is the event for changes to the displayed instruments.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
  public interface ICellStorage
  {
    IDictionary<string, IList<int>> DisplayedMonthIndices { get; }
    int Columns { get; }
    int Rows { get; }

    INugget this[int column, int row] { get; }

    ISpreadMatrixModel Model { get; }

    IList<GridIndex> SelectedCellCoordinates { get; set; }

    bool FindNugget(INugget nugget, out GridIndex location);
    bool TryGetNugget(int column, int row, out INugget nugget);
    void ForEach(Action<INugget> action);

    void ApplyDisplayedMonths(IDictionary<string, IList<int>> displayedMonthIndices);

    event EventHandler<EventArgs> DisplayedInstrumentsChanged;
    bool IsDisposed { get; }
  }
}
