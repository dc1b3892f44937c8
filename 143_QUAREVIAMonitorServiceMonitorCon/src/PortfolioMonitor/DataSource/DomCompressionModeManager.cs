using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;


namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Dom compression mode manager. 
    /// Manages DOM compression mode per symbols.
    /// </summary>
    internal sealed class DomCompressionModeManager : IArchiveSerializable, IDomCompressionModeManager
    {
        //Serialization elements
        private const byte SERIALIZATION_VERSION = 0x00;
        /// <summary>
        /// Every added symbol starts Disabled; GetDomCompressionMode throws for a symbol never
        /// added.
        /// </summary>
        private Dictionary<SymbolId, DomCompressionMode> _domCompressionModeMap = new Dictionary<SymbolId, DomCompressionMode>();

        /// <summary>
        /// Adds symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void AddSymbol(SymbolId symbolId)
        {
            // A repeated add keeps the existing mode.
            if (_domCompressionModeMap.ContainsKey(symbolId))
            {
                Log.Error("[DomCompressionModeManager.AddSymbol] Symbol {0} has been already added.", symbolId);
                return;
            }

            _domCompressionModeMap.Add(symbolId, DomCompressionMode.Disabled);
        }

        /// <summary>
        /// Removes symbol.
        /// </summary>
        /// <param name="symbolId">Symbol id to remove.</param>
        public void RemoveSymbol(SymbolId symbolId)
        {
            _domCompressionModeMap.Remove(symbolId);
        }

        /// <summary>
        /// Replaces symbol.
        /// </summary>
        /// <param name="symbolId">Symbol id to remove.</param>
        /// <param name="isNewSymbolEntered">Indicates that symbol has been entered now.</param>
        public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
        {
            // Keeps the current mode when the symbol was not newly typed, so a re-resolve of the
            // same entry does not reset it.
            if (!isNewSymbolEntered)
            {
                return;
            }

            _domCompressionModeMap[symbolId] = DomCompressionMode.Disabled;
        }

        /// <summary>
        /// Gets Dom compression mode for specified symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        /// <returns>DOM compression mode.</returns>
        public DomCompressionMode GetDomCompressionMode(SymbolId symbolId)
        {
            return _domCompressionModeMap[symbolId];
        }

        /// <summary>
        /// Increases DOM compression for symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void IncreaseDomCompression(SymbolId symbolId)
        {
            if (!_domCompressionModeMap.ContainsKey(symbolId))
            {
                Log.Error("[DomCompressionModeManager.IncreaseDomCompression] Symbol {0} doesn't exist.", symbolId);
                return;
            }

            // Only two levels exist, so increasing from Enabled leaves it Enabled.
            _domCompressionModeMap[symbolId] = DomCompressionMode.Enabled;
        }

        /// <summary>
        /// Decreases DOM compression for symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void DecreaseDomCompression(SymbolId symbolId)
        {
            if (!_domCompressionModeMap.ContainsKey(symbolId))
            {
                Log.Error("[DomCompressionModeManager.DecreaseDomCompression] Symbol {0} doesn't exist.", symbolId);
                return;
            }

            _domCompressionModeMap[symbolId] = DomCompressionMode.Disabled;
        }

        /// <summary>
        /// Serializes this instance of the DomCompressionModeManager class.
        /// </summary>
        /// <param name="archive">The archive.</param>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[DomCompressionModeManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[DomCompressionModeManager.Serialize] Finished.");
        }

        /// <summary>
        /// Deserializes this instance of the DomCompressionModeManager.
        /// </summary>
        /// <param name="archive">The archive.</param>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            var version = archive.ReadByte();
            Log.Info("[DomCompressionModeManager.Deserialize] Started. Version: {0}.", version);

            if (version == 0x00)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(
                    false,
                    "Not supported serialization version {0} of type {1}.",
                    version,
                    GetType());
            }

            Log.Info("[DomCompressionModeManager.Deserialize] Finished.");
        }

        /// <summary>
        /// Serializes DomCompressionModeManager of the most recent version.
        /// </summary>
        /// <param name="archive">
        /// The archive to store.
        /// </param>
        private void serializeRecentVersion(IBitWriter archive)
        {
            ArchiveUtils.WriteInt32(archive, _domCompressionModeMap.Count);
            foreach (KeyValuePair<SymbolId, DomCompressionMode> domCompressionModeEntry in _domCompressionModeMap)
            {
                domCompressionModeEntry.Key.Serialize(archive);
                // The mode is stored as Int32, so the numeric enum values must stay stable across
                // builds.
                ArchiveUtils.WriteInt32(archive, (int)_domCompressionModeMap[domCompressionModeEntry.Key]);
            }
        }

        /// <summary>
        /// Deserializes object.
        /// </summary>
        /// <param name="archive">The archive.</param>
        private void deserializeVersion0(IBitReader archive)
        {
            // Replaces the whole map; duplicate ids in the archive make Add throw. Integers
            // outside the enum are cast without a check.
            _domCompressionModeMap.Clear();
            int recordCount = ArchiveUtils.ReadInt32(archive);
            for (var i = 0; i < recordCount; i++)
            {
                var id = new SymbolId(archive);
                var mode = (DomCompressionMode)ArchiveUtils.ReadInt32(archive);
                _domCompressionModeMap.Add(id, mode);
            }
        }
    }
}
