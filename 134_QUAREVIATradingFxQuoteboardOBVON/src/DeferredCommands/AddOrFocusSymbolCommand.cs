/*
 * Wraps a request to add or focus a symbol, with an optional price, so it can be replayed later
 * against an FxQuoteboardController and stored in a bit archive. An instance is built either from
 * values or from an archive, and the archive constructor delegates to Deserialize. Execute passes
 * both fields to the controller. Serialize writes a version byte, then the symbol, then the
 * nullable price, and Deserialize reads them back in that order.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.FxQuoteboard.Controller;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.DeferredCommands
{
    /// <summary>
    /// Deferred command to add or focus FxQuoteboard symbol on context switch.
    /// </summary>
    internal sealed class AddOrFocusSymbolCommand : IFxQuoteboardCommand
    {
        #region constants

        /// <summary>
        /// Written as the first byte of every archive of this command, and Deserialize reads the
        /// fields only when the stored byte equals this value.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        #endregion

        #region fields

        private string _symbol;
        /// <summary>
        /// Null means no price was given, and the nullable-double helpers carry that null through
        /// the archive round trip.
        /// </summary>
        private double? _price;
        #endregion

        #region constructors

        public AddOrFocusSymbolCommand(string symbol, double? price)
        {
            _symbol = symbol;
            _price = price;
        }

        /// <summary>
        /// The reader must be positioned at this command's version byte.
        /// </summary>
        public AddOrFocusSymbolCommand(IBitReader archive)
        {
            Deserialize(archive);
        }
        #endregion

        #region IFxQuoteboardCommand

        public CommandType CommandType => CommandType.AddOrFocusSymbol;

        public void Execute(FxQuoteboardController controller)
        {
            controller.AddOrFocusSymbol(_symbol, _price);
        }
        #endregion

        #region IArchiveSerializable

        public void Serialize(IBitWriter archive)
        {
            Log.Info("[AddOrFocusSymbolCommand.Serialize] Serialize version: {0}.",
                SERIALIZATION_VERSION);

            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteString(_symbol);
            // This write order must match the read order in Deserialize: version, symbol, then
            // price.
            ArchiveUtils.WriteNullableDouble(archive, _price);

            Log.Info("[AddOrFocusSymbolCommand.Serialize] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            Log.Info("[AddOrFocusSymbolCommand.Deserialize] Deserialize version: {0}.",
                version);

            if (version == SERIALIZATION_VERSION)
            {
                _symbol = archive.ReadString();
                _price = ArchiveUtils.ReadNullableDouble(archive);
            }
            else
            {
                // Reached for any other version; the symbol and price are not read from the
                // archive in this branch.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                    version,
                    typeof(AddOrFocusSymbolCommand));
            }

            Log.Info("[AddOrFocusSymbolCommand.Deserialize] Finish.");
        }
        #endregion
    }
}
