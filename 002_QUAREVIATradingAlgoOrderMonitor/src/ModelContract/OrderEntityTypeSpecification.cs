using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.ModelContract
{
    /// <summary>
    /// Name, data type and sortability of one order entity type, stored in a versioned binary
    /// format.
    /// </summary>
    public sealed class OrderEntityTypeSpecification
    {
        #region IArchiveSerializable

        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Initialize an instance of <see cref="OrderEntityTypeSpecification"/> based on <see cref="IBitReader"/>
        /// </summary>
        /// <param name="archive"> Serialized (<see cref="Serialize"/>) order entity type specification </param>
        public OrderEntityTypeSpecification(IBitReader archive)
        {
            // The first byte is the format version. Only version 0 can be read; any other version
            // throws.
            var serializationVersion = archive.ReadByte();
            if (serializationVersion == 0)
            {
                deserializeVersion0(archive);
                return;
            }
            throw ExceptionUtility.Create("Not supported serialization version {0}.", serializationVersion);
        }
        #endregion

        #region Ctors

        /// <summary>
        /// Initialize an instance of <see cref="OrderEntityTypeSpecification"/> by input parameters
        /// </summary>
        /// <param name="longName"> Order fields study long name </param>
        /// <param name="shortName"> Order fields study short name </param>
        /// <param name="orderEntityDataType"> Data type of order fields output curve </param>
        /// <param name="isSortable"> Is order fields output curve can be sorted </param>
        public OrderEntityTypeSpecification(string longName, string shortName, OrderEntityDataType orderEntityDataType, bool isSortable)
        {
            LongName = longName;
            ShortName = shortName;
            OrderEntityDataType = orderEntityDataType;
            IsSortable = isSortable;
        }

        #endregion

        #region Interface

        public string LongName { get; private set; }
        public string ShortName { get; private set; }
        public OrderEntityDataType OrderEntityDataType { get; private set; }
        public bool IsSortable { get; private set; }

        /// <summary>
        /// Serialize <see cref="OrderEntityTypeSpecification"/> instance in most recent version
        /// </summary>
        /// <param name="archive"> <see cref="IBitWriter"/> for data serialization </param>
        public void Serialize(IBitWriter archive)
        {
            // The version byte must come first, because the reading constructor chooses its reader
            // by that byte.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        #endregion

        #region Internals

        /// <summary>
        /// The field order here must match deserializeVersion0 exactly. Changing the layout
        /// requires a new version number and a new reader.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteString(LongName);
            archive.WriteString(ShortName);
            // The enum is stored as its Int32 value, so renumbering OrderEntityDataType members
            // would change the meaning of stored data.
            ArchiveUtils.WriteInt32(archive, (int)OrderEntityDataType);
            archive.WriteBool(IsSortable);
        }
        private void deserializeVersion0(IBitReader archive)
        {
            LongName = archive.ReadString();
            ShortName = archive.ReadString();
            OrderEntityDataType = (OrderEntityDataType)ArchiveUtils.ReadInt32(archive);
            IsSortable = archive.ReadBool();
        }

        #endregion
    }
}
