/*
 * Asks the monitor controller to switch to one symbol, as a command that can round-trip through a
 * bit archive. The constructor rejects a null or empty symbol, and the parameterless constructor
 * leaves it unset for Deserialize to fill. The archive holds a version byte followed by the symbol
 * string.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
    sealed class ApplySymbolCommand : ExternalCommandBase
    {
        const byte SERIALIZATION_VERSION = 0;
        string _symbol;

        public ApplySymbolCommand(string symbol)
            : this()
        {
            _symbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, "symbol");
        }

        public ApplySymbolCommand()
            : base(ExternalCommandType.ApplySymbol)
        {
        }

        public override IEnumerable<Guid> GetDioComponentsIds()
        {
            return new List<Guid>(base.GetDioComponentsIds());
        }

        public override void Execute(IMonitorController monitorController)
        {
            Log.Info("[ApplySymbolCommand.Execute] Start.");

            QUAREVIAUtils.VerifyArgumentNotNull(monitorController, "monitorController");

            // This repeats the constructor's check because a deserialized command never passes
            // through that constructor.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(_symbol, "_symbol");
            monitorController.ApplySymbol(_symbol);

            Log.Info("[ApplySymbolCommand.Execute] Finish.");
        }

        public override void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteString(_symbol);
        }

        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                deserializeVersion0(archive);
                return;
            }

            // Any version byte other than 0 ends here in a failed verification, and nothing more
            // is read.
            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(ApplySymbolCommand));
        }

        private void deserializeVersion0(IBitReader archive)
        {
            _symbol = archive.ReadString();
        }
    }
}
