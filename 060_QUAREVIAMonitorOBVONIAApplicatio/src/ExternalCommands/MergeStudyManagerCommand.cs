using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
    sealed class MergeStudyManagerCommand : ExternalCommandBase
    {
        /// <summary>
        /// Version 2 adds the symbol to version 1's layout. Each reader delegates to the previous
        /// one, then reads its own extra field.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2;
        readonly List<Guid> _dioComponents = new List<Guid>();
        readonly IStudyFactory _studyFactory;

        // When adding a symbol a list of studies are passed to the command. Each study in the list is
        // identified by its symbol and chart number
        //
        // But when the command is serialized (i.e in DCN mode) this information is not persisted.
        // To compensate we keep a default symbol that is only persisted with the default command
        // when serializing.
        private string _symbol;

        // IStudyManager serialization is rather complicate and an array of IStudyManager is rarely serialized.
        // So keep it in a serialized form if possible
        private IStudyManager _studyManager;
        private bool _isGlobalRecalculationModeUsed;
        private byte[] _archive;

        /// <summary>
        /// Initializes a new instance of the <see cref="MergeStudyManagerCommand"/> class.
        /// </summary>
        /// <param name="studyManager"><see cref="IStudyManager"/> instance.</param>
        /// <param name="studyFactory"><see cref="IStudyFactory"/> instance.</param>
        /// <remarks>
        /// if the command is serialized/de-serialized, all the needed DIO components related to the study manager are still in force.
        /// The only disadvantage is an array of DIO components corresponding to each study manager should persist too.
        /// </remarks>
        public MergeStudyManagerCommand(string symbol, IStudyManager studyManager, IStudyFactory studyFactory, bool isGlobalRecalculationModeUsed)
            : this(studyFactory)
        {
            _symbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, nameof(symbol));
            _studyManager = QUAREVIAUtils.EnsureArgumentNotNull(studyManager, nameof(studyManager));
            // DIO component ids are captured up front so they survive ReleaseData and
            // serialization.
            _dioComponents.AddRange(DioComponentsProvider.GetDioComponentsIds(_studyManager));
            _isGlobalRecalculationModeUsed = isGlobalRecalculationModeUsed;
        }

        public MergeStudyManagerCommand(IStudyFactory studyFactory)
            : base(ExternalCommandType.MergeStudyManager)
        {
            _studyFactory = QUAREVIAUtils.EnsureArgumentNotNull(studyFactory, nameof(studyFactory));
            // Defaults to true. Version 0 archives carry no flag and keep this value.
            _isGlobalRecalculationModeUsed = true;
        }

        public override IEnumerable<Guid> GetDioComponentsIds()
        {
            return _dioComponents;
        }

        /// <summary>
        /// Converts the live study manager to bytes and drops the object. It does nothing once
        /// already released.
        /// </summary>
        public override void ReleaseData()
        {
            if (_studyManager != null)
            {
                var bytes = new BitWriter();
                _studyFactory.SerializeStudyManager(bytes, _studyManager);
                _archive = bytes.Bytes;
                _studyManager = null;
            }
        }

        public override void Execute(IMonitorController monitorController)
        {
            Log.Info("[MergeStudyManagerCommand.Execute] Start.");

            QUAREVIAUtils.VerifyArgumentNotNull(monitorController, nameof(monitorController));
            if (_studyManager == null)
            {
                QUAREVIAUtils.VerifyNotNull(_archive, "There is no archive with study manager.");
                IBitReader reader = new BitReader(_archive);
                // A released or deserialized command rebuilds the manager from bytes on first
                // Execute, then reuses it.
                _studyManager = _studyFactory.DeserializeStudyManager(reader);
            }

            // Version 0 and 1 archives restore no symbol, so _symbol is null here for them.
            monitorController.MergeStudyManager(_symbol, _studyManager, _isGlobalRecalculationModeUsed);

            Log.Info("[MergeStudyManagerCommand.Execute] Finish.");
        }

        public override void Serialize(IBitWriter archive)
        {
            // The manager must be turned into bytes before writing, since only _archive is
            // persisted.
            ReleaseData();
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;

                case 1:
                    deserializeVersion1(archive);
                    break;

                case 2:
                    deserializeVersion2(archive);
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(MergeStudyManagerCommand));
                    break;
            }
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Write study manager
            ArchiveUtils.SerializeDelegate<Guid> guidSerializer = (bitWriter, guid) => bitWriter.WriteCountedByteArray(guid.ToByteArray());

            // The field order must match deserializeVersion0, 1 and 2 chained: archive, ids, flag,
            // symbol.
            archive.WriteCountedByteArray(_archive);
            ArchiveUtils.WriteListOfT(archive, guidSerializer, _dioComponents);
            archive.WriteBool(_isGlobalRecalculationModeUsed);
            archive.WriteString(_symbol);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Guids are stored as counted byte arrays. Each 16-byte array goes back through the
            // Guid constructor.
            var guidDeserializer = new ArchiveUtils.DeserializeDelegate<Guid>(bitReader => new Guid(bitReader.ReadCountedByteArray()));

            _dioComponents.Clear();
            _archive = archive.ReadCountedByteArray();
            _dioComponents.AddRange(ArchiveUtils.ReadListOfT(archive, guidDeserializer));
        }

        private void deserializeVersion1(IBitReader archive)
        {
            deserializeVersion0(archive);
            _isGlobalRecalculationModeUsed = archive.ReadBool();
        }

        private void deserializeVersion2(IBitReader archive)
        {
            deserializeVersion1(archive);
            _symbol = archive.ReadString();
        }
    }
}
