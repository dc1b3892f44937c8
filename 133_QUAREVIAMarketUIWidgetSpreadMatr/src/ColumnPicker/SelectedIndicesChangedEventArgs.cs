/*
 * Event data for a change in the picked indices: a data activity filter and, for each key, a list
 * of selected indices. The dictionary is checked for null and then stored by reference, not
 * copied, so the sender and the handlers share it.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
  internal class SelectedIndicesChangedEventArgs : EventArgs
  {
    public readonly DataActivityFilters DataActivityFilter;
    public readonly IDictionary<string, IList<int>> SelectedIndices;

    public SelectedIndicesChangedEventArgs(DataActivityFilters dataActivityFilter, IDictionary<string, IList<int>> selectedIndices)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(selectedIndices, "selectedIndices");

      DataActivityFilter = dataActivityFilter;
      SelectedIndices = selectedIndices;
    }
  }
}
