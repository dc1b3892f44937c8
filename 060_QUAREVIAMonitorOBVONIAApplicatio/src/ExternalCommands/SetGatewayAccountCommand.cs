/*
 * Sets the trading account id on a portfolio monitor controller, as a command that can be written
 * to and rebuilt from a bit archive. Execute casts the generic controller to the portfolio
 * interface and logs the account id before and after the call. Serialize writes only a version
 * byte and the account's GatewayAccountId integer, and Deserialize rebuilds the AccountId from
 * that one integer.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
    public sealed class SetGatewayAccountCommand : ExternalCommandBase
    {
        private const byte SERIALIZATION_VERSION = 0;
        /// <summary>
        /// The constructor parameter is named for the gateway account, but the value is stored and
        /// applied as the trading account id.
        /// </summary>
        AccountId _tradingAccountId;

        #region Constructors

        public SetGatewayAccountCommand(AccountId gatewayAccountId)
            : this()
        {
            _tradingAccountId = gatewayAccountId;
        }

        public SetGatewayAccountCommand()
            : base(ExternalCommandType.SetGatewayAccount)
        {
        }
        #endregion

        public override void Execute(IMonitorController monitorController)
        {
            Log.Info("[SetGatewayAccountCommand.Execute] Start. Account Id to set: {0}.", _tradingAccountId);

            QUAREVIAUtils.VerifyArgumentNotNull(monitorController, "monitorController");

            var portfolioMonitorController = QUAREVIAUtils.Cast<IMonitorController, IPortfolioMonitorController>(monitorController);
            portfolioMonitorController.SetTradingAccountId(_tradingAccountId);

            Log.Info("[SetGatewayAccountCommand.Execute] Finish. Account Id to set: {0}.", _tradingAccountId);
        }

        public override void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            ArchiveUtils.WriteInt32(archive, _tradingAccountId.GatewayAccountId);
        }

        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(SetGatewayAccountCommand));
        }

        void deserializeVersion0(IBitReader archive)
        {
            // Rebuilds the id through the int constructor from the single integer that Serialize
            // wrote.
            _tradingAccountId = new AccountId(ArchiveUtils.ReadInt32(archive));
        }
    }
}
