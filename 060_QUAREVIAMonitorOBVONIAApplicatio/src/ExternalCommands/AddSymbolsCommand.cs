/*
 * Carries a list of symbols to be added to a portfolio monitor, as a command that can be written
 * to and rebuilt from a bit archive. The constructor that takes symbols copies them into the
 * command, and the parameterless one leaves an empty instance for Deserialize to fill. Execute
 * casts the generic controller to the portfolio controller and passes all symbols in one call. The
 * archive holds a version byte, then a 32-bit count, then that many strings.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
    sealed class AddSymbolsCommand : ExternalCommandBase
    {
        private const byte SERIALIZATION_VERSION = 0;
        /// <summary>
        /// The command keeps its own copy, so later changes to the caller's list do not alter it.
        /// Deserialize appends to this list rather than replacing it.
        /// </summary>
        readonly List<string> _symbols = new List<string>();

        public AddSymbolsCommand(IList<string> symbols)
            : this()
        {
            QUAREVIAUtils.EnsureArgumentNotNull(symbols, nameof(symbols));

            _symbols.AddRange(symbols);
        }

        public AddSymbolsCommand()
            : base(ExternalCommandType.AddSymbols)
        {
        }

        public override IEnumerable<Guid> GetDioComponentsIds()
        {
            // Returns a new list built from the base ids and adds none of its own.
            return new List<Guid>(base.GetDioComponentsIds());
        }

        public override void Execute(IMonitorController monitorController)
        {
            Log.Info("[AddSymbolsCommand.Execute] Start.");

            var portfolioMonitorController =
                QUAREVIAUtils.Cast<IMonitorController, IPortfolioMonitorController>(monitorController);

            // An empty list skips the controller call, and only the two log lines run.
            if (_symbols.Count != 0)
            {
                portfolioMonitorController.AddSymbols(_symbols.ToArray());
            }

            Log.Info("[AddSymbolsCommand.Execute] Finish.");
        }

        public override void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            ArchiveUtils.WriteInt32(archive, _symbols.Count);
            foreach (var symbol in _symbols)
            {
                archive.WriteString(symbol);
            }
        }

        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(AddSymbolsCommand));
        }

        private void deserializeVersion0(IBitReader archive)
        {
            int symbolsCount = ArchiveUtils.ReadInt32(archive);

            for (int i = 0; i < symbolsCount; i++)
            {
                _symbols.Add(archive.ReadString());
            }
        }
    }
}
