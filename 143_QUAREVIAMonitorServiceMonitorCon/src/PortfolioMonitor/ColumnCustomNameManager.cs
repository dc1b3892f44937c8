/*
 * Keeps user-chosen column names for the portfolio monitor and carries them through archive
 * serialization. Serialize collects every column that has a custom name or custom indicator name
 * and writes them keyed by unique name. Deserialize only fills a pending map, which
 * RestoreColumnNames later applies to matching columns of the data source and then clears.
 * Deserialize must therefore run before RestoreColumnNames, once the columns exist. The
 * SetColumnName and SetIndicatorColumnName methods rename columns directly, choosing between
 * column name and indicator name by monitor context and, for grouped indicator columns, renaming
 * related columns together.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class ColumnCustomNameManager : IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of the archive; Deserialize accepts only this value, 0.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        private readonly PortfolioMonitorDataSource _dataSource;
        /// <summary>
        /// Pending names read by Deserialize, keyed by column unique name. Item1 is the custom
        /// column name and Item2 the custom indicator name, which is null for non-indicator
        /// columns. The map is emptied by RestoreColumnNames.
        /// </summary>
        private readonly Dictionary<string, System.Tuple<string, string>> _uniqueNameToCustomNameMap =
            new Dictionary<string, System.Tuple<string, string>>();

        public ColumnCustomNameManager(PortfolioMonitorDataSource dataSource)
        {
            _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
        }

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[ColumnCustomNameManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            archive.VerifyArgumentNotNull("archive");
            // The version byte sits outside the counted payload, so Deserialize can pick the
            // reader before touching the data.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            Log.Debug("[ColumnCustomNameManager.Serialize] Finished.");
        }

        public void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull("archive");
            byte version = archive.ReadByte();
            Log.Info("[ColumnCustomNameManager.Deserialize] Started. Version: {0}.", version);

            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                // Any other version is reported through Verify, and deserializeVersion0 is not
                // run, so the pending map is not touched.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            Log.Info("[ColumnCustomNameManager.Deserialize] Finished.");
        }

        public void RestoreColumnNames()
        {
            // Columns whose unique name has no entry keep their current names. Entries for unique
            // names that match no column are dropped by the Clear below.
            foreach (PortfolioMonitorColumnBase column in _dataSource.Columns)
            {
                System.Tuple<string, string> names;
                if (_uniqueNameToCustomNameMap.TryGetValue(column.UniqueName, out names))
                {
                    column.SetCustomName(names.Item1);
                    // Item2 is applied only to indicator columns; for other columns it is ignored.
                    if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
                    {
                        ((PortfolioMonitorIndicatorColumn) column).SetCustomIndicatorName(names.Item2);
                    }
                }
            }

            // Clearing makes the restore one-shot: a second call without a new Deserialize changes
            // nothing.
            _uniqueNameToCustomNameMap.Clear();
        }

        public void SetColumnName(int columnId, string customName, MonitorContext context, ColumnGroupStyle groupStyle)
        {
            // columnId is used as an index into Columns, not as a lookup key.
            PortfolioMonitorColumnBase column = (PortfolioMonitorColumnBase) _dataSource.Columns[columnId];
            // Non-indicator columns take the name directly, whatever the context and group style.
            if (!column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                column.SetCustomName(customName);
                return;
            }

            PortfolioMonitorIndicatorColumn indicatorColumn = (PortfolioMonitorIndicatorColumn) column;
            // In QuoteBoard the name goes to the indicator name, shared by all columns with the
            // same IndicatorKey when the group style is Repeat. In TradeSignals it goes to the
            // column name, shared by all columns with the same ChartId when the style is After.
            // Other contexts leave the column unchanged.
            if (context == MonitorContext.QuoteBoard)
            {
                setIndicatorName(indicatorColumn, customName, (groupStyle == ColumnGroupStyle.Repeat));
            }
            else if (context == MonitorContext.TradeSignals)
            {
                setChartName(indicatorColumn, customName, (groupStyle == ColumnGroupStyle.After));
            }
        }

        /// <summary>
        /// Renames a column of any type through SetCustomName. A column that is not a
        /// PortfolioMonitorColumnBase fails the same check as null.
        /// </summary>
        public void SetColumnName(IPortfolioMonitorColumn column, string newName)
        {
            PortfolioMonitorColumnBase columnBase =
                QUAREVIAUtils.EnsureArgumentNotNull((column as PortfolioMonitorColumnBase), "column");
            columnBase.SetCustomName(newName);
        }

        public void SetIndicatorColumnName(
            PortfolioMonitorIndicatorColumn column, string customName, MonitorContext context)
        {
            // Uses the same context split as SetColumnName but never renames related columns, and
            // an empty name is refused here.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(customName, "customName");
            QUAREVIAUtils.VerifyArgumentNotNull(column, "column");

            if (context == MonitorContext.QuoteBoard)
            {
                column.SetCustomIndicatorName(customName);
            }
            else if (context == MonitorContext.TradeSignals)
            {
                column.SetCustomName(customName);
            }
        }

        private void setIndicatorName(
            PortfolioMonitorIndicatorColumn indicatorColumn, string customName, bool toRenameRelated)
        {
            // With Repeat style, every indicator column with the same IndicatorKey gets the same
            // indicator name.
            if (toRenameRelated)
            {
                foreach (PortfolioMonitorIndicatorColumn relatedColumn in _dataSource.FindAllColumns<PortfolioMonitorIndicatorColumn>(
                    ColumnTypeFilter.IndicatorColumnFilter,
                    (sourceColumn) => sourceColumn.IndicatorKey == indicatorColumn.IndicatorKey))
                {
                    relatedColumn.SetCustomIndicatorName(customName);
                }
            }
            else
            {
                indicatorColumn.SetCustomIndicatorName(customName);
            }
        }

        private void setChartName(
            PortfolioMonitorIndicatorColumn indicatorColumn, string customName, bool toRenameRelated)
        {
            // With After style, every indicator column with the same ChartId gets the same column
            // name.
            if (toRenameRelated)
            {
                foreach (PortfolioMonitorIndicatorColumn relatedColumn in _dataSource.FindAllColumns<PortfolioMonitorIndicatorColumn>(
                    ColumnTypeFilter.IndicatorColumnFilter,
                    (sourceColumn) => sourceColumn.ChartId == indicatorColumn.ChartId))
                {
                    relatedColumn.SetCustomName(customName);
                }
            }
            else
            {
                indicatorColumn.SetCustomName(customName);
            }
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Only columns with a non-empty custom name or custom indicator name are written.
            // Dictionary.Add throws if two columns share a unique name.
            Dictionary<string, System.Tuple<string, string>> nameMap =
                new Dictionary<string, System.Tuple<string, string>>();

            // Select all columns having explicitly specified names
            foreach (PortfolioMonitorColumnBase sourceColumn in _dataSource.Columns)
            {
                string customName = sourceColumn.CustomName;
                string customIndicatorName = null;

                if (sourceColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
                {
                    customIndicatorName = ((PortfolioMonitorIndicatorColumn)sourceColumn).CustomIndicatorName;
                }

                if (!string.IsNullOrEmpty(customName) || !string.IsNullOrEmpty(customIndicatorName))
                {
                    nameMap.Add(sourceColumn.UniqueName, new System.Tuple<string, string>(customName, customIndicatorName));
                }
            }

            // The entries are written to a separate buffer and stored as one counted byte array,
            // so a reader can take the whole block with ReadCountedByteArray. Example: a plain
            // column named "Px" and an indicator column with only the indicator name "Fast" give
            // count 2, then key, "Px", null, key, null, "Fast".
            IBitWriter output = new BitWriter();
            output.WriteInt32(nameMap.Count);
            foreach (KeyValuePair<string, System.Tuple<string, string>> nameMapping in nameMap)
            {
                // Save column name in format: unique name + custom name + custom indicator name
                output.WriteString(nameMapping.Key);
                output.WriteNullableString(nameMapping.Value.Item1);
                output.WriteNullableString(nameMapping.Value.Item2);
            }

            archive.WriteCountedByteArray(output.Bytes);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Entries left from an earlier read are dropped first. Names are only stored here and
            // reach the columns in RestoreColumnNames.
            _uniqueNameToCustomNameMap.Clear();
            IBitReader input = new BitReader(archive.ReadCountedByteArray());
            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string uniqueName = input.ReadString();
                // Field order must match serializeRecentVersion: unique name, then nullable custom
                // name, then nullable indicator name.
                string customName = input.ReadNullableString();
                string customIndicatorName = input.ReadNullableString();
                _uniqueNameToCustomNameMap.Add(uniqueName, new System.Tuple<string, string>(customName, customIndicatorName));
            }
        }
    }
}
