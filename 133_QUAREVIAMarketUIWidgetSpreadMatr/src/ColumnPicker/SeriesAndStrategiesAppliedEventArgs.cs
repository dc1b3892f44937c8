/*
 * Extends the selected-indices event data with the list of spread strategies the user applied. A
 * null list is replaced by an empty one, so handlers never see null here.
 */
using System.Collections.Generic;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
  internal class SeriesAndStrategiesAppliedEventArgs : SelectedIndicesChangedEventArgs
  {
    public readonly List<SpreadStrategy> StrategiesFilter;

    public SeriesAndStrategiesAppliedEventArgs(DataActivityFilters dataActivityFilter, IDictionary<string, IList<int>> selectedIndices, List<SpreadStrategy> strategiesFilter) : base(dataActivityFilter, selectedIndices)
    {
      StrategiesFilter = strategiesFilter ?? new List<SpreadStrategy>();
    }
  }
}
