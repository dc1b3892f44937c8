/*
 * Holds a settings provider and the spread matrix and preview preference tables, copies the spread
 * matrix table into other tables, and archives a table into bytes kept per commodity pair.
 * SetCommodities sets the key that FlushSettings files under. Until it is called, both commodities
 * are empty and the key is "|". Dispose unsubscribes from the provider and releases it, at most
 * once.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.UI.Widget.SpreadMatrix;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    /// <summary>
    /// Keeps the spread matrix and preview preference tables, brings a table in line with the
    /// spread matrix's global settings and keeps the flushed archive of a table per commodity pair.
    /// </summary>
    internal sealed class SettingsManager : ISettingsManager, ISpreadMatrixSettingsConsumer, IDisposable
    {
        /// <summary>
        /// Archived bytes keyed by "first|second". A later flush for the same pair replaces the
        /// earlier bytes.
        /// </summary>
        private readonly Dictionary<string, byte[]> _flushedSettings = new Dictionary<string, byte[]>();
        private ISpreadMatrixSettingsProvider _settingsProvider;
        private PreferencesTable _spreadMatrixPreferencesTable;
        private PreferencesTable _previewPreferencesTable;
        private string _firstCommodity = string.Empty;
        private string _secondCommodity = string.Empty;
        private bool _isDisposed;

        public SettingsManager(ISpreadMatrixSettingsProvider settingsProvider)
        {
            ICProvidersUtils.InitializeComReference(ref _settingsProvider, settingsProvider);
        }

        #region ISettingsManager

        void ISettingsManager.SetCommodities(string first, string second)
        {
            // Nulls are stored as empty, so neither commodity field is ever null.
            _firstCommodity = first ?? string.Empty;
            _secondCommodity = second ?? string.Empty;
        }

        PreferencesTable ISettingsManager.SpreadMatrixPreferencesTable
        {
            set { _spreadMatrixPreferencesTable = value; }
        }

        PreferencesTable ISettingsManager.PreviewPreferencesTable
        {
            set { _previewPreferencesTable = value; }
        }

        /// <summary>
        /// Copies the spread matrix table into another table, such as the preview's.
        /// </summary>
        void ISettingsManager.SynchronizeGlobalSettings(PreferencesTable table)
        {
            // Nothing is copied when either table is missing. Nothing is copied either when the
            // target is the spread matrix table itself, which would otherwise import into itself.
            if (table == null || _spreadMatrixPreferencesTable == null || ReferenceEquals(table, _spreadMatrixPreferencesTable))
            {
                return;
            }
            table.Import(_spreadMatrixPreferencesTable);
        }

        /// <summary>
        /// Archives the table under the current commodity pair.
        /// </summary>
        void ISettingsManager.FlushSettings(PreferencesTable table)
        {
            if (table == null)
            {
                return;
            }
            var archive = new BitWriter();
            Archivator.Archivate(table, archive);
            // For commodities "X" and "Y", the key is "X|Y". The bytes come from the BitWriter
            // after Archivate has written the whole table.
            _flushedSettings[_firstCommodity + "|" + _secondCommodity] = archive.Bytes;
        }

        #endregion

        void IDisposable.Dispose()
        {
            // A second Dispose returns here, so the provider is not unsubscribed or released
            // twice.
            if (_isDisposed)
            {
                return;
            }
            _isDisposed = true;
            if (_settingsProvider != null)
            {
                _settingsProvider.Unsubscribe(this);
                ICProvidersUtils.ReleaseCOMObject(ref _settingsProvider);
            }
        }
    }
}
