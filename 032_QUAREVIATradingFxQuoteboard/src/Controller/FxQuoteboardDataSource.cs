/*
 * Keeps the quote board's ordered list of symbol IDs and, per symbol, four field objects: a symbol
 * field, a buy field fed by the bid price output, a sell field fed by the ask price output, and an
 * order size field. Row indexes from the view are mapped through the ID list to the per-symbol
 * dictionaries. Synchronize reconciles the list with the supervisor by removing, then adding, then
 * updating fields. Insert, Add and Deserialize touch only the ID list, so Synchronize must run
 * before fields are read for those IDs. Only the ID list is persisted, after a version byte.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class FxQuoteboardDataSource : IFxQuoteboardDataSource, IArchiveSerializable
    {
        private const int SERIALIZATION_VERSION = 0;

        private readonly IFxQuoteboardSupervisor _supervisor;
        /// <summary>
        /// Row order of the board; once Synchronize has run, every ID here has an entry in each
        /// field dictionary.
        /// </summary>
        private readonly List<SymbolId> _symbolIds;
        private readonly IDictionary<SymbolId, SymbolField> _symbolDataFieldMap;
        private readonly IDictionary<SymbolId, BuySellField> _buyFieldMap;
        private readonly IDictionary<SymbolId, BuySellField> _sellFieldMap;
        private readonly IDictionary<SymbolId, OrderSizeField> _orderSizeFieldMap;
        private readonly SystemWidePreferencesConsumer _systemWidePreferences;

        /// <summary>
        /// Read when SymbolFields are created or updated, so a value from SetPreferences takes
        /// effect on the next Synchronize.
        /// </summary>
        private NetChangeDisplay _netChangeDisplay;

        public FxQuoteboardDataSource(IFxQuoteboardSupervisor supervisor, SystemWidePreferencesConsumer systemWidePreferences)
        {
            _supervisor = supervisor;
            _systemWidePreferences = systemWidePreferences;
            _symbolIds = new List<SymbolId>();
            _symbolDataFieldMap = new Dictionary<SymbolId, SymbolField>();
            _buyFieldMap = new Dictionary<SymbolId, BuySellField>();
            _sellFieldMap = new Dictionary<SymbolId, BuySellField>();
            _orderSizeFieldMap = new Dictionary<SymbolId, OrderSizeField>();
        }

        public IEnumerable<object> Rows
        {
            get { return SymbolIds; }
        }

        public IFxQuoteboardField<SymbolData> GetSymbolField(int dataSourceRowIndex)
        {
            // Throws for an index outside the list, or for an ID that has no fields yet because
            // Synchronize has not run since the ID was added.
            SymbolId symbolId = SymbolIds[dataSourceRowIndex];
            return _symbolDataFieldMap[symbolId];
        }

        public IFxQuoteboardField<BuySellData> GetBuyField(int dataSourceRowIndex)
        {
            SymbolId symbolId = SymbolIds[dataSourceRowIndex];
            return _buyFieldMap[symbolId];
        }

        public IFxQuoteboardField<BuySellData> GetSellField(int dataSourceRowIndex)
        {
            SymbolId symbolId = SymbolIds[dataSourceRowIndex];
            return _sellFieldMap[symbolId];
        }

        public IFxQuoteboardField<ControllerContract.OrderSizeData> GetOrderSizeField(int dataSourceRowIndex)
        {
            SymbolId symbolId = SymbolIds[dataSourceRowIndex];
            return _orderSizeFieldMap[symbolId];
        }

        public void Serialize(IBitWriter archive)
        {
            Log.Info("[FxQuoteboardDataSource.Serialize] Serialize version: {0}.", SERIALIZATION_VERSION);

            // Version
            archive.WriteByte(SERIALIZATION_VERSION);

            serializeRecentVersion(archive);
            Log.Info("[FxQuoteboardDataSource.Serialize] Finish.");
        }

        /// <summary>
        /// Archive layout is one version byte, an Int32 count, then each SymbolId in row order; any
        /// version other than 0 throws.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            byte serializationVersion = archive.ReadByte();
            Log.Info("[FxQuoteboardDataSource.Deserialize] Deserialize version: {0}.", serializationVersion);

            if (serializationVersion == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                throw ExceptionUtility.CreateAndLog("FxQuoteboardDataSource", "Deserialize", "Not supported serialization version {0}.", serializationVersion);
            }

            Log.Info("[FxQuoteboardDataSource.Deserialize] Finish.");
        }

        public IList<SymbolId> SymbolIds
        {
            get { return _symbolIds; }
        }

        public void Synchronize()
        {
            // Order matters: removal drops IDs the supervisor no longer reports, addFields creates
            // fields for new IDs and for listed IDs without fields, and updateFields then rebinds
            // every remaining row to the supervisor's current outputs.
            removeFields();
            addFields();
            updateFields();
        }

        public void Refresh()
        {
            foreach (SymbolId symbolId in SymbolIds)
            {
                _symbolDataFieldMap[symbolId].Refresh();

                // One OrderSizeData object is shared by the buy, sell and order size fields of the
                // row.
                ModelContract.OrderSizeData orderSizeData = _supervisor.GetOrderSizeData(symbolId);
                _buyFieldMap[symbolId].Refresh(orderSizeData);
                _sellFieldMap[symbolId].Refresh(orderSizeData);
                _orderSizeFieldMap[symbolId].Refresh(orderSizeData);
            }
        }

        public void OnSystemWidePreferencesUpdated()
        {
            foreach (SymbolId symbolId in SymbolIds)
            {
                _symbolDataFieldMap[symbolId].OnSystemWidePreferencesUpdated();
            }
        }

        public void Insert(SymbolId symbolId, int rowIndex)
        {
            // Only places the ID in the list; fields for it are created by the next Synchronize.
            SymbolIds.Insert(rowIndex, symbolId);
        }

        public void Add(SymbolId symbolId)
        {
            SymbolIds.Add(symbolId);
        }

        public void SetPreferences(NetChangeDisplay netChangeDisplay)
        {
            _netChangeDisplay = netChangeDisplay;
        }

        private void removeFields()
        {
            IEnumerable<SymbolId> symbolIds = _supervisor.GetSymbolIds();
            // ToList materializes the difference first, because Except enumerates SymbolIds lazily
            // and removing from the list during that enumeration would throw.
            IEnumerable<SymbolId> removableSymbolIds = SymbolIds.Except(symbolIds).ToList();
            foreach (SymbolId removableSymbolId in removableSymbolIds)
            {
                SymbolIds.Remove(removableSymbolId);
                _symbolDataFieldMap.Remove(removableSymbolId);
                _buyFieldMap.Remove(removableSymbolId);
                _sellFieldMap.Remove(removableSymbolId);
                _orderSizeFieldMap.Remove(removableSymbolId);
            }
        }

        private void addFields()
        {
            foreach (SymbolId symbolId in _supervisor.GetSymbolIds())
            {
                // IDs new to the board are appended at the end, which keeps the existing row
                // order, including positions set with Insert.
                if (!SymbolIds.Contains(symbolId))
                {
                    SymbolIds.Add(symbolId);
                }

                // Keyed on the symbol field alone because all four dictionaries are filled
                // together, so one check covers them.
                if (!_symbolDataFieldMap.ContainsKey(symbolId))
                {
                    SymbolSpecification symbolSpecification = _supervisor.GetSymbolSpecification(symbolId);
                    IFxQuoteboardOutput<AuxiliaryPriceData> auxiliaryPriceOutput = _supervisor.GetAuxiliaryPriceOutput(symbolId);
                    _symbolDataFieldMap.Add(symbolId, new SymbolField(symbolSpecification, auxiliaryPriceOutput, _systemWidePreferences, _netChangeDisplay));

                    IFxQuoteboardOutput<PriceData> bidPriceOutput = _supervisor.GetBidPriceOutput(symbolId);
                    ModelContract.OrderSizeData orderSizeOutput = _supervisor.GetOrderSizeData(symbolId);
                    _buyFieldMap.Add(symbolId, new BuySellField(bidPriceOutput, orderSizeOutput));

                    IFxQuoteboardOutput<PriceData> askPriceOutput = _supervisor.GetAskPriceOutput(symbolId);
                    _sellFieldMap.Add(symbolId, new BuySellField(askPriceOutput, orderSizeOutput));

                    _orderSizeFieldMap.Add(symbolId, new OrderSizeField(orderSizeOutput));
                }
            }
        }

        private void updateFields()
        {
            // Outputs are fetched again for every row rather than reused from addFields, so each
            // field reads from what the supervisor returns now.
            foreach (SymbolId symbolId in SymbolIds)
            {
                SymbolSpecification symbolSpecification = _supervisor.GetSymbolSpecification(symbolId);
                IFxQuoteboardOutput<AuxiliaryPriceData> auxiliaryPriceOutput = _supervisor.GetAuxiliaryPriceOutput(symbolId);
                _symbolDataFieldMap[symbolId].Update(symbolSpecification, auxiliaryPriceOutput, _netChangeDisplay);

                IFxQuoteboardOutput<PriceData> bidPriceOutput = _supervisor.GetBidPriceOutput(symbolId);
                ModelContract.OrderSizeData orderSizeOutput = _supervisor.GetOrderSizeData(symbolId);
                _buyFieldMap[symbolId].Update(bidPriceOutput, orderSizeOutput);

                IFxQuoteboardOutput<PriceData> askPriceOutput = _supervisor.GetAskPriceOutput(symbolId);
                _sellFieldMap[symbolId].Update(askPriceOutput, orderSizeOutput);
            }
        }

        #region Serialization and Deserialization

        private void serializeRecentVersion(IBitWriter archive)
        {
            ArchiveUtils.WriteInt32(archive, SymbolIds.Count);
            foreach (SymbolId symbolId in SymbolIds)
            {
                symbolId.Serialize(archive);
            }
        }

        private void deserializeVersion0(IBitReader archive)
        {
            int count = ArchiveUtils.ReadInt32(archive);
            for (int index = 0; index < count; index++)
            {
                // Each SymbolId reads itself from the archive and is appended to the current list
                // without clearing it; its fields are made on the next Synchronize.
                var symbolId = new SymbolId(archive);
                SymbolIds.Add(symbolId);
            }
        }

        #endregion
    }
}
