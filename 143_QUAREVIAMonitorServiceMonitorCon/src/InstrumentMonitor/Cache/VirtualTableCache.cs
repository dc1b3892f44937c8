/*
 * Keeps two lookups from a virtual table's indicator data to its rows, one for condition rows and
 * one for output rows, both keyed with OutputDataEqualityComparer. The constructor fills them from
 * every row of the table, and AddRow and RemoveRow keep them in step as rows come and go. The
 * lookups by output or condition are hash lookups; the lookup by StudyIndicatorKey scans the
 * output map first and then the condition map.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.Cache
{
    using System.Collections.Generic;

    using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;

    using QUAREVIA.Framework.Core.Utility;

    internal sealed class VirtualTableCache
    {
        private readonly Dictionary<IndicatorData, IVirtualTableRow> _templateOutputToRowMap;
        private readonly Dictionary<IndicatorData, IVirtualTableRow> _templateConditionToRowMap;

        public VirtualTableCache(IVirtualTable virtualTable)
        {
            virtualTable.VerifyArgumentNotNull("virtualTable");

            OutputDataEqualityComparer comparer = new OutputDataEqualityComparer();
            // Both maps share one comparer, so two indicators count as the same key when their
            // emptiness, condition flag, name (ignoring case), study position and curve tag all
            // match.
            _templateOutputToRowMap = new Dictionary<IndicatorData, IVirtualTableRow>(virtualTable.RowsCount, comparer);
            _templateConditionToRowMap = new Dictionary<IndicatorData, IVirtualTableRow>(virtualTable.RowsCount, comparer);

            buildOutputToRowMap(virtualTable);
        }

        public IVirtualTableRow GetRowByOutput(IndicatorData outputData)
        {
            IVirtualTableRow result;
            // TryGetValue leaves result at null on a miss, so callers get null rather than an
            // exception.
            _templateOutputToRowMap.TryGetValue(outputData, out result);

            return result;
        }

        public IVirtualTableRow GetRowByCondition(IndicatorData conditionData)
        {
            IVirtualTableRow result;
            _templateConditionToRowMap.TryGetValue(conditionData, out result);

            return result;
        }

        public IVirtualTableRow GetRowByKey(StudyIndicatorKey key)
        {
            key.VerifyArgumentNotNull("key");

            // A linear scan, because the maps are not keyed by StudyIndicatorKey; the output row
            // wins if both maps hold a match.
            foreach (KeyValuePair<IndicatorData,IVirtualTableRow> keyValuePair in _templateOutputToRowMap)
            {
                if (Equals(key, keyValuePair.Key.IndicatorKey))
                {
                    return keyValuePair.Value;
                }
            }

            foreach (KeyValuePair<IndicatorData, IVirtualTableRow> keyValuePair in _templateConditionToRowMap)
            {
                if (Equals(key, keyValuePair.Key.IndicatorKey))
                {
                    return keyValuePair.Value;
                }
            }

            return null;
        }

        public void AddRow(IVirtualTableRow row)
        {
            row.VerifyArgumentNotNull("row");

            // Dictionary.Add throws if the map already holds a key the comparer treats as equal,
            // for example a second empty indicator, since any two empty indicators compare equal.
            if (row.Indicator.IsCondition)
            {
                _templateConditionToRowMap.Add(row.Indicator, row);
            }
            else
            {
                _templateOutputToRowMap.Add(row.Indicator, row);
            }
        }

        public void RemoveRow(IVirtualTableRow row)
        {
            row.VerifyArgumentNotNull("row");

            if (row.Indicator.IsCondition)
            {
                _templateConditionToRowMap.Remove(row.Indicator);
            }
            else
            {
                _templateOutputToRowMap.Remove(row.Indicator);
            }
        }

        private void buildOutputToRowMap(IVirtualTable virtualTable)
        {
            for (int i = 0; i < virtualTable.RowsCount; ++i)
            {
                IVirtualTableRow row = virtualTable.GetRow(i);
                // AddRow routes each row by IsCondition, so this fills the condition map as well.
                AddRow(row);
            }
        }
    }
}
