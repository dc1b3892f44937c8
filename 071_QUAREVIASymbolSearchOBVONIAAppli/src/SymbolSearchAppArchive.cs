/*
 * Stores the symbol search control layout as a versioned record. Serialize writes a version byte
 * and then the layout string. Deserialize reads the byte back and restores the layout only when
 * the byte matches the current version. Version 0 and unsupported versions leave the layout at its
 * empty default. Non-fatal read errors are logged as warnings rather than passed to the caller.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;

    internal class SymbolSearchAppArchive : IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of every archive. Deserialize reads a layout only when the
        /// stored byte equals this value, so changing the record format means raising it and adding
        /// a case for the older value.
        /// </summary>
        private const int SERIALIZATION_VERSION = 2;

        private string _searchControlLayout = string.Empty;

        public string SearchControlLayout
        {
            get { return this._searchControlLayout; }
            set { this._searchControlLayout = value; }
        }

        public void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull("archive");

            // The version byte must come before the layout so Deserialize can choose how to read
            // the rest.
            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteString(this._searchControlLayout);
        }

        public void Deserialize(IBitReader archive)
        {
            // Unlike Serialize, a null reader is not an error here; the layout simply stays empty.
            if (archive == null)
            {
                return;
            }

            try
            {
                byte version = archive.ReadByte();
                switch (version)
                {
                    case 0:
                        {
                            // Nothing more is read for version 0, so the layout keeps its default.
                            Log.Warn("Version 0 serialization - skipped.");

                            break;
                        }

                    case SERIALIZATION_VERSION:
                        {
                            this._searchControlLayout = archive.ReadString();

                            break;
                        }

                    default:
                        {
                            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(SymbolSearchAppArchive));
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Fatal exceptions still escape; any other read failure is only logged, and the
                // caller goes on with whatever layout was read so far.
                e.RethrowIfFatal();
                Log.Warn(e, "Failed deserialize archive data.");
            }
        }
    }
}
