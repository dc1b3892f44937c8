/*
 * Keeps the ordered list of band keys for one single-level group of grid bands and saves it.
 * AddBand records a key in the order and creates or reuses its parent band. FindDifference
 * collects keys into a separate change list, which SynchronizeBands merges into the order.
 * UpdateBandPosition moves a key unless the group is fixed, and fixed groups also get bands pinned
 * left that cannot be moved. The order is saved as a version byte followed by the list of keys;
 * derived classes supply tag assignment and band positioning.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    internal abstract class SingleLevelBandGroupManagerBase : IBandGroupManager, IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of every archive; Deserialize reads keys only for version 0.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        private readonly ColumnTypeFilter _columnTypeFilter;
        /// <summary>
        /// When true, bands are pinned left and cannot be dragged, and UpdateBandPosition leaves
        /// the order alone.
        /// </summary>
        private readonly bool _isBandGroupFixed;

        protected readonly GridBandCollection BandCollection;
        /// <summary>
        /// Keys gathered by FindDifference; SynchronizeBands merges them into BandsOrderList and
        /// ClearDifference empties them.
        /// </summary>
        protected readonly List<string> ChangedOrderList;
        /// <summary>
        /// Not readonly because deserialization replaces the whole list.
        /// </summary>
        protected List<string> BandsOrderList;

        protected SingleLevelBandGroupManagerBase(GridBandCollection bandCollection, 
                                                    ColumnTypeFilter columnTypeFilter, bool isBandGroupFixed)
        {
            _isBandGroupFixed = isBandGroupFixed;
            BandCollection = bandCollection;
            _columnTypeFilter = columnTypeFilter;
            BandsOrderList = new List<string>();
            ChangedOrderList = new List<string>();
        }

        public ColumnTypeFilter ColumnTypeFilter
        {
            get { return _columnTypeFilter; }
        }

        public IEnumerable<string> BandsOrder
        {
            get { return BandsOrderList; }
        }

        public int BandsCount
        {
            get { return BandsOrderList.Count; }
        }

        public GridBand AddBand(string bandKey, string insertAfterBandKey)
        {
            BandCollectionUtil.AddIfNotExist(BandsOrderList, bandKey, insertAfterBandKey);

            var parentBand = BandCollectionUtil.GetOrCreateParentBand(BandCollection, bandKey);
            setupBand(parentBand);

            return parentBand;
        }

        public void FindDifference(string bandKey)
        {
            BandCollectionUtil.AddIfNotExist(ChangedOrderList, bandKey, string.Empty);
        }

        public void ClearDifference()
        {
            ChangedOrderList.Clear();
        }

        public void SynchronizeBands()
        {
            BandCollectionUtil.MergeCollection(BandsOrderList, ChangedOrderList);
        }

        /// <summary>
        /// Returns whether the move was applied: for a fixed group it returns false and nothing
        /// changes.
        /// </summary>
        public bool UpdateBandPosition(string bandKey, int index)
        {
            if(!_isBandGroupFixed)
            {
                BandCollectionUtil.UpdateCollection(BandsOrderList, bandKey, index); 
            }

            return !_isBandGroupFixed;
        }

        public void Clear()
        {
            BandsOrderList.Clear();
        }

        /// <summary>
        /// Replaces the current order with the given keys in their given order; duplicates are not
        /// removed.
        /// </summary>
        public void SetBandOrder(IList<string> bandsOrder)
        {
            Clear();
            BandsOrderList.AddRange(bandsOrder);
        }

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[SingleLevelBandGroupManagerBase.Serialize] Started. Version: {0}", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            // The version byte goes first so Deserialize can choose the matching reader before any
            // keys are read.
            archive.WriteByte(SERIALIZATION_VERSION);

            serializeRecentVersion(archive);
            Log.Debug("[SingleLevelBandGroupManagerBase.Serialize] Finished.");
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            var version = archive.ReadByte();
            Log.Info("[SingleLevelBandGroupManagerBase.Deserialize] Started. Version: {0}.", version);

            // Any other version reaches Verify(false) and no keys are read, so the existing order
            // stays.
            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            Log.Debug("[SingleLevelBandGroupManagerBase.Deserialize] Finished.");
        }

        public abstract void AssignTagsToBands(int bandsOffset);

        public abstract void UpdateBandPositions(int bandsOffset);

        /// <summary>
        /// New or reused bands start with an empty caption. In a fixed group they are also pinned
        /// to the left edge and cannot be moved.
        /// </summary>
        private void setupBand(GridBand gridBand)
        {
            gridBand.Caption = string.Empty;
            gridBand.OptionsBand.AllowMove = !_isBandGroupFixed;
            if(_isBandGroupFixed)
            {
                gridBand.Fixed = FixedStyle.Left;
            }
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            ArchiveUtils.WriteListOfT(archive, serializeColumnKey, BandsOrderList);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            BandsOrderList = ArchiveUtils.ReadListOfT(archive, deserializeColumnKey);
        }

        private static void serializeColumnKey(IBitWriter archive, string columnKey)
        {
            archive.WriteString(columnKey);
        }

        private static string deserializeColumnKey(IBitReader archive)
        {
            return archive.ReadString();
        }
    }
}
