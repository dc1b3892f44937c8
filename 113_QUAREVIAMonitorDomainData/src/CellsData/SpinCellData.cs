/*
 * Carries an order size and its display text for a spin cell, and writes the size to a bit archive
 * as a version byte followed by the value. Only OrderSize goes through the archive;
 * FormattedOrderSize keeps whatever the constructor set, which is String.Empty for the
 * parameterless constructor used before Deserialize.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class SpinCellData :
        IComparable<SpinCellData>,
        IEquatable<SpinCellData>,
        IArchiveSerializable
    {
        /// <summary>
        /// Version byte written first by Serialize; Deserialize reads it to choose a reader, with 0
        /// standing for the older Int32 layout.
        /// </summary>
        private const int SERIALIZATION_VERSION = 1;

        /// <summary>
        /// A null formatted string becomes String.Empty, so FormattedOrderSize is never null after
        /// either constructor.
        /// </summary>
        public SpinCellData(decimal orderSize, string formattedOrderSize)
        {
            OrderSize = orderSize;
            FormattedOrderSize = formattedOrderSize ?? String.Empty;
        }

        public SpinCellData()
        {
            FormattedOrderSize = String.Empty;
        }

        public decimal OrderSize { get; private set; }

        public string FormattedOrderSize { get; private set; }

        #region IArchiveSerializable implementation

        /// <summary>
        /// Serializes object data to IBitArchive <paramref name="archive"/>
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[SpinCellData.Serialize] Started. Version: {0}.",
                SERIALIZATION_VERSION);

            QUAREVIAUtils.VerifyArgumentNotNull(archive,
                "archive");

            //
            // !!!WARNING!!!: you should never change this place in the way 
            // that it would make impossible to correctly serialize by previous
            // versions of archive!
            //

            // write serialization version
            archive.WriteByte(SERIALIZATION_VERSION);

            // write recent version 
            serializeRecentVersion(archive);

            Log.Debug("[SpinCellData.Serialize] Finished.");
        }

        /// <summary>
        /// Serializes object data from IBitArchive <paramref name="archive"/>
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive,
                "archive");

            // The version byte must be read before the payload, matching the order in which
            // Serialize writes them.
            var serializationVersion = archive.ReadByte();

            Log.Debug("[SpinCellData.Deserialize] Started. Version: {0}.",
                serializationVersion);

            switch (serializationVersion)
            {
                // Version 0 archives hold the size as an Int32; e.g. a stored 42 becomes OrderSize
                // 42m.
                case 0:
                    deserializeVersion0(archive);
                    break;
                case SERIALIZATION_VERSION:
                    deserializeVersion1(archive);
                    break;
                // Any other byte is reported through QUAREVIAUtils.Verify and no payload is read.
                default:
                    QUAREVIAUtils.Verify(false,
                        "Not supported serialization version {0} of type {1}.",
                        serializationVersion,
                        GetType());
                    break;
            }

            Log.Debug("[SpinCellData.Deserialize] Finished.");
        }

        /// <summary>
        /// Writes the current layout: the size as a decimal, which deserializeVersion1 reads back.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {            
            archive.WriteDecimal(OrderSize);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            OrderSize = ArchiveUtils.ReadInt32(archive);
        }

        private void deserializeVersion1(IBitReader archive)
        {
            OrderSize = archive.ReadDecimal();
        }

        #endregion archive serialization region

        #region IComparable<SpinCellData> Members

        /// <summary>
        /// Compares by OrderSize only; other must not be null.
        /// </summary>
        public int CompareTo(SpinCellData other)
        {
            return OrderSize.CompareTo(other.OrderSize);
        }

        #endregion

        #region IEquatable<SpinCellData> Members

        /// <summary>
        /// Both OrderSize and FormattedOrderSize must match, so equal sizes with different text are
        /// unequal.
        /// </summary>
        public bool Equals(SpinCellData other)
        {
            if (other == null) {
                return false;
            }

            return OrderSize == other.OrderSize &&
                FormattedOrderSize == other.FormattedOrderSize;
        }

        #endregion
    }
}
