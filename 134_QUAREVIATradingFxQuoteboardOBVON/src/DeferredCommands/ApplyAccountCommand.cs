/*
 * Wraps a trading-account change so it can be replayed later against an FxQuoteboardController and
 * stored in a bit archive. Only the raw gateway account number is kept and archived, as a version
 * byte followed by a 32-bit integer. When Execute runs, it turns that number into an AccountId and
 * passes it to SetTradingAccountId.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.Controller;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.DeferredCommands
{
    /// <summary>
    /// Deferred command to apply account on context switch.
    /// </summary>
    internal sealed class ApplyAccountCommand : IFxQuoteboardCommand
    {
        #region constants

        private const int SERIALIZATION_VERSION = 0;
        #endregion

        #region fields

        /// <summary>
        /// This plain int is what the Int32 archive helpers write and read, and the AccountId is
        /// built from it only in Execute.
        /// </summary>
        private int _gatewayAccountId;
        #endregion

        #region constructors

        public ApplyAccountCommand(int gatewayAccountId)
        {
            _gatewayAccountId = gatewayAccountId;
        }

        public ApplyAccountCommand(IBitReader archive)
        {
            Deserialize(archive);
        }
        #endregion

        #region IFxQuoteboardCommand

        public CommandType CommandType => CommandType.ApplyAccount;

        public void Execute(FxQuoteboardController controller)
        {
            // A new AccountId is built from the stored number on each call; for example, 42
            // becomes new AccountId(42).
            AccountId acc = new AccountId(_gatewayAccountId);
            controller.SetTradingAccountId(acc);
        }
        #endregion

        #region IArchiveSerializable

        public void Serialize(IBitWriter archive)
        {
            Log.Info("[ApplyAccountCommand.Serialize] Serialize version: {0}.",
                SERIALIZATION_VERSION);

            archive.WriteByte(SERIALIZATION_VERSION);
            // Written right after the version byte, and Deserialize reads it back with the
            // matching ReadInt32.
            ArchiveUtils.WriteInt32(archive, _gatewayAccountId);

            Log.Info("[ApplyAccountCommand.Serialize] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            Log.Info("[ApplyAccountCommand.Deserialize] Deserialize version: {0}.",
                version);

            if (version == SERIALIZATION_VERSION)
            {
                _gatewayAccountId = ArchiveUtils.ReadInt32(archive);
            }
            else
            {
                // For any other version the account number is not read, so an instance built from
                // this archive keeps the int default of 0 if execution continues past this call.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                    version,
                    typeof(ApplyAccountCommand));
            }

            Log.Info("[ApplyAccountCommand.Deserialize] Finish.");
        }
        #endregion
    }
}
