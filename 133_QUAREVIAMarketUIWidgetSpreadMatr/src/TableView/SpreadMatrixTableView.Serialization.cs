/*
 * Writes and reads the table view's persisted state: a version number, the per-commodity displayed
 * month indices, and then whatever the base view stores. If no model is attached yet, reading is
 * deferred by keeping the archive and returning.
 */
namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView {
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.UI.Controls.Grid;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
    using System;

    internal partial class SpreadMatrixTableView {
        /// <summary>
        /// The write order (version, month dictionary, base data) must match the read order in
        /// DeserializeFromArchive.
        /// </summary>
        public override void SerializeToArchive(IBitWriter archive) {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            SerializationUtils.SerializeUInt16(archive, SPREAD_MATRIX_TABLE_VIEW_VERSION);
            SerializationUtils.SerializeStringToListOfInt32Dictionary(archive, DisplayedContracts);
            base.SerializeToArchive(archive);
        }
        public override void DeserializeFromArchive(IBitReader archive) {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            lock (_modelSyncObj) {
                // With no model yet, the archive is kept and nothing is read. A second call with
                // that same archive goes on to read even if Model is still null.
                if (Model == null && _pendingArchive != archive) {
                    _pendingArchive = archive;
                    return;
                }
                // Version 0 archives carry an extra boolean after the month dictionary. Version 1
                // archives do not.
                UInt16 version = SerializationUtils.DeserializeUInt16(archive);
                switch (version) {
                    case 0x0000: {
                        deserializeVersion0(archive);
                        break;
                    }
                    case SPREAD_MATRIX_TABLE_VIEW_VERSION: {
                        deserializeVersion1(archive);
                        break;
                    }
                    default: {
                        QUAREVIAUtils.Verify(false, "Version {0} is not supported by {1}!", version, GetType());
                        break;
                    }
                }
                // The base data is read only after the table's own fields, so both formats leave
                // the reader at the base section.
                base.DeserializeFromArchive(archive);
            }
        }
        /// <summary>
        /// Reads the month dictionary and then moves past the trailing boolean that only version 0
        /// wrote.
        /// </summary>
        private void deserializeVersion0(IBitReader archive) {
            DisplayedContracts = SerializationUtils.DeserializeStringToListOfInt32Dictionary(archive);
            // The legacy swap flag is read and ignored; table preferences are updated from one place only
            archive.ReadBool();
        }
        private void deserializeVersion1(IBitReader archive) {
            DisplayedContracts = SerializationUtils.DeserializeStringToListOfInt32Dictionary(archive);
        }
    }
}
