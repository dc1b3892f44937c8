/*
 * Wraps a request to add a symbol and then start symbol editing, so it can be replayed later
 * against an FxQuoteboardController. It is stored in a bit archive as a version byte followed by
 * the symbol string. Instances come either from a symbol or from an archive, and the archive
 * constructor delegates to Deserialize.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.FxQuoteboard.Controller;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.DeferredCommands
{
    /// <summary>
    /// Deferred command to add FxQuoteboard symbol on context switch.
    /// </summary>
    internal sealed class AddSymbolCommand : IFxQuoteboardCommand
    {
        #region constants

        /// <summary>
        /// Stored as the first archived byte, and Deserialize accepts the archive only when that
        /// byte matches.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        #endregion

        #region fields

        private string _symbol;
        #endregion

        #region constructors

        public AddSymbolCommand(string symbol)
        {
            _symbol = symbol;
        }

        public AddSymbolCommand(IBitReader archive)
        {
            Deserialize(archive);
        }
        #endregion

        #region IFxQuoteboardCommand

        public CommandType CommandType => CommandType.AddSymbol;

        public void Execute(FxQuoteboardController controller)
        {
            // The symbol is added first, so StartSymbolEditing runs after the controller already
            // holds it.
            controller.AddSymbol(_symbol);
            controller.StartSymbolEditing();
        }
        #endregion

        #region IArchiveSerializable

        public void Serialize(IBitWriter archive)
        {
            Log.Info("[AddSymbolCommand.Serialize] Serialize version: {0}.",
                SERIALIZATION_VERSION);

            archive.WriteByte(SERIALIZATION_VERSION);
            // Deserialize reads this back immediately after the version byte, so the two must stay
            // in this order.
            archive.WriteString(_symbol);

            Log.Info("[AddSymbolCommand.Serialize] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            Log.Info("[AddSymbolCommand.Deserialize] Deserialize version: {0}.",
                version);

            if (version == SERIALIZATION_VERSION)
            {
                _symbol = archive.ReadString();
            }
            else
            {
                // For any other version the symbol is not read, so an instance built from this
                // archive is left without a symbol.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                    version,
                    typeof(AddSymbolCommand));
            }

            Log.Info("[AddSymbolCommand.Deserialize] Finish.");
        }
        #endregion
    }
}
