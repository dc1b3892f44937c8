/*
 * A named list of ColumnData written to and read from a bit archive as one version byte, then the
 * name, then the column list; both directions must keep that order.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal sealed class ColumnsTemplate : IArchiveSerializable
    {
        private const byte SERIALIZATION_VERSION = 0;
        private IList<ColumnData> _columns;

        public ColumnsTemplate(string name, IEnumerable<ColumnData> columns)
        {
            Name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
            QUAREVIAUtils.VerifyArgumentNotNull(columns, "columns");
            // Copies the columns into a new list, so later changes to the caller's sequence do not
            // reach the template.
            _columns = new List<ColumnData>(columns);
        }

        public ColumnsTemplate(IBitReader archive)
        {
          // Name and columns come only from the archive.
          Deserialize(archive);
        }

        public string Name { get; private set; }
        public IEnumerable<ColumnData> Columns { get { return _columns; } }

        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteString(Name);
            ArchiveUtils.WriteListOfT(archive, _columns);
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte version = archive.ReadByte();
            // Only version 0 is read; any other byte goes to QUAREVIAUtils.Verify with the version
            // and type, and the name and columns are not read.
            if (version == SERIALIZATION_VERSION)
            {
                Name = archive.ReadString();
                _columns = ArchiveUtils.ReadListOfT(archive, reader => new ColumnData(reader));
            }
            else
            {
                QUAREVIAUtils.Verify(
                    false,
                    "Not supported serialization version {0} of type {1}.",
                    version,
                    typeof(ColumnsTemplate));
            }
        }
    }
}
