/*
 * Writes a StudyManager to a bit archive and reads one back, supporting two layouts that are told
 * apart by a leading version byte. Serialize always writes version 1: the version byte, the hosted
 * study manager, a list of per-study records (hosted id, managed Guid, optional tag), then the
 * compatibility flag. Reading happens in two stages. CreateDeserializationData parses the archive
 * into a version-specific data object, and Deserialize(data, ...) builds the StudyManager from it,
 * so parsing and construction can be done separately. Version 0 archives carry a separate bar
 * build spec, two fields that are read and dropped, and no compatibility flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    internal sealed class StudyManagerSerializationFactory
    {
        /// <summary>
        /// Serialize writes this value, and reading matches it through the expectedCurrentVersion
        /// case. Version 0 is the only other value that reading accepts.
        /// </summary>
        private const int SERIALIZATION_VERSION = 1;
        private readonly IScaleProvider _scaleProvider;
        private readonly IExpressionProvider _expressionProvider;
        private readonly IAoObjectsFactory _aoObjectsFactory;
        private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;

        public StudyManagerSerializationFactory(IScaleProvider scaleProvider, IExpressionProvider expressionProvider,
            IAoObjectsFactory aoObjectsFactory, IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            _scaleProvider = scaleProvider;
            _expressionProvider = expressionProvider;
            _aoObjectsFactory = aoObjectsFactory;
            _studyOutputDefinitionCache = studyOutputDefinitionCache;
        }

        #region Serialization methods

        public void Serialize(IBitWriter archive, StudyManager studyManager, IArchiveSerializer<object> studyTagSerializer)
        {
            // This is a compile-time constant conversion, so SERIALIZATION_VERSION must fit in a
            // byte.
            const byte serializationVersion = SERIALIZATION_VERSION;

            archive.WriteByte(serializationVersion);
            // The write order is manager, study records, then flag. It must match the read order
            // in createDeserializationDataVersion1.
            AOUtils.SerializeQuareviaStudyManager(archive, studyManager.HostedQuareviaStudyManager);
            serializeStudyExtendedDataCollection(archive, studyManager.Studies, studyTagSerializer);
            archive.WriteBool(studyManager.NeedToCheckUnderlyingStudyCompatibility);
        }

        public StudyManager Deserialize(IBitReader archive, IArchiveSerializer<object> studyTagSerializer, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            IStudyManagerDeserializationData deserializationData = CreateDeserializationData(archive, studyTagSerializer);
            return Deserialize(deserializationData, studyCurveObserverRegister);
        }

        /// <summary>
        /// Dispatches on the runtime type of the data object. Any other type goes to Verify(false,
        /// ...), after which null is returned. A null argument fails both casts and then throws
        /// when GetType() is called.
        /// </summary>
        public StudyManager Deserialize(IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            var data0 = deserializationData as StudyManagerDeserializationDataVersion0;
            if (data0 != null)
            {
                return deserializeFromDataVersion0(data0, studyCurveObserverRegister);
            }
            var data1 = deserializationData as StudyManagerDeserializationDataVersion1;
            if (data1 != null)
            {
                return deserializeFromDataVersion1(data1, studyCurveObserverRegister);
            }
            QUAREVIAUtils.Verify(false, "Not supported content typed as {0}.", deserializationData.GetType());
            return null;
        }

        public IStudyManagerDeserializationData CreateDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            const byte expectedCurrentVersion = SERIALIZATION_VERSION;
            // For example, a first byte of 0 selects the version 0 reader and 1 selects the
            // current reader. A byte of 2 reaches Verify(false, ...) and returns null without
            // reading further.
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    return createDeserializationDataVersion0(archive, studyTagSerializer);
                // This label is legal because expectedCurrentVersion is a const.
                case expectedCurrentVersion:
                    return createDeserializationDataVersion1(archive, studyTagSerializer);
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",version, typeof (StudyManager));
                    return null;
            }
        }
        #endregion

        #region Serialization/deserialization helpers
        /// <summary>
        /// The layout is an Int32 count, one bool tag flag for the whole collection, then one
        /// record per study. A null tag serializer means no tag bytes are written for any study.
        /// Each IStudy is cast to Study, so any element of another type throws
        /// InvalidCastException.
        /// </summary>
        private static void serializeStudyExtendedDataCollection(IBitWriter archive, ICollection<IStudy> studies, IArchiveSerializer<object> studyTagSerializer)
        {
            archive.WriteInt32(studies.Count);
            bool needToSerializeTags = studyTagSerializer != null;
            archive.WriteBool(needToSerializeTags);
            foreach (Study study in studies)
            {
                serializeStudyExtendedDataCollection(archive, needToSerializeTags, study, studyTagSerializer);
            }
        }

        /// <summary>
        /// Each record holds the hosted id as Int64, then the managed Guid as a counted 16-byte
        /// array. When tags are enabled, it then holds a presence bool followed by the tag if
        /// present.
        /// </summary>
        private static void serializeStudyExtendedDataCollection(IBitWriter archive, bool needToSerializeTags, Study study, IArchiveSerializer<object> studyTagSerializer)
        {
            ArchiveUtils.WriteInt64(archive, study.HostedInstanceId);
            archive.WriteCountedByteArray(study.InstanceId.ToByteArray());
            if (needToSerializeTags)
            {
                bool dataExists = study.Tag != null;
                archive.WriteBool(dataExists);
                if (dataExists)
                {
                    studyTagSerializer.Serialize(archive, study.Tag);
                }
            }
        }

        /// <summary>
        /// The version 0 layout is manager, bar build spec, a counted byte array, study records,
        /// then a string. The byte array and the string are read only to move past them.
        /// </summary>
        private StudyManagerDeserializationDataVersion0 createDeserializationDataVersion0(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            ICQGStudyManager studyManager = AOUtils.DeserializeQuareviaStudyManager(archive, _aoObjectsFactory);
            ICQGBarBuildSpec barBuildSpec = AOUtils.DeserializeQuareviaBarBuildSpec(archive, _aoObjectsFactory);
            // not used anymore
            archive.ReadCountedByteArray();
            IList<StudyExtendedData> studiesExtendedData = deserializeStudyExtendedDataCollection(archive, studyTagSerializer);
            // not used anymore
            archive.ReadString();

            // In version 0 the bar build spec is stored apart from the manager, so it is attached
            // here before the data object is built.
            studyManager.SetBarBuildSpec(barBuildSpec);
            return new StudyManagerDeserializationDataVersion0(studyManager, studiesExtendedData);
        }
        private StudyManagerDeserializationDataVersion1 createDeserializationDataVersion1(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            ICQGStudyManager studyManager = AOUtils.DeserializeQuareviaStudyManager(archive, _aoObjectsFactory);
            IList<StudyExtendedData> studiesExtendedData = deserializeStudyExtendedDataCollection(archive, studyTagSerializer);
            // The flag is the last field. Version 0 has no flag, so deserializeFromDataVersion0
            // leaves NeedToCheckUnderlyingStudyCompatibility at whatever the StudyManager
            // constructor sets.
            bool needToCheckStudyCompatibility = archive.ReadBool();

            return new StudyManagerDeserializationDataVersion1(studyManager, studiesExtendedData,
                                                               needToCheckStudyCompatibility);
        }

        private StudyManager deserializeFromDataVersion0(StudyManagerDeserializationDataVersion0 deserializationData,
                                                         IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            return new StudyManager(deserializationData.QuareviaStudyManager, _scaleProvider, _expressionProvider,
                                    deserializationData.StudiesExtendedData, _aoObjectsFactory, studyCurveObserverRegister, _studyOutputDefinitionCache);
        }

        private StudyManager deserializeFromDataVersion1(StudyManagerDeserializationDataVersion1 deserializationData,
                                                         IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            // Built the same way as version 0, except that the stored flag is applied through the
            // initializer after the constructor has run.
            return new StudyManager(deserializationData.QuareviaStudyManager, _scaleProvider, _expressionProvider,
                                    deserializationData.StudiesExtendedData, _aoObjectsFactory, studyCurveObserverRegister, _studyOutputDefinitionCache)
                   {
                       NeedToCheckUnderlyingStudyCompatibility = deserializationData.NeedToCheckStudyCompatibility
                   };
        }

        /// <summary>
        /// The tag check happens before any record is read. An archive written with tags fails fast
        /// when no serializer is given, while a serializer given for an archive without tags is
        /// unused and every tag comes back null. A negative count makes the List constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static IList<StudyExtendedData> deserializeStudyExtendedDataCollection(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            int count = archive.ReadInt32();
            IList<StudyExtendedData> studiesExtendedData = new List<StudyExtendedData>(count);
            bool studyTagsExist = archive.ReadBool();
            if (studyTagsExist && studyTagSerializer == null)
            {
                throw new SerializationException("The instance was serialized with tag data. The tag serializer shall be specified to deserialize this instance.");
            }
            for (int studyIndex = 0; studyIndex < count; studyIndex++)
            {
                var innerStudyData = deserializeStudyExtendedData(archive, studyTagsExist, studyTagSerializer);
                studiesExtendedData.Add(innerStudyData);
            }
            return studiesExtendedData;
        }
        private static StudyExtendedData deserializeStudyExtendedData(IBitReader archive, bool needToDeserializeTags, IArchiveSerializer<object> studyTagSerializer)
        {
            long studyInstanceId = archive.ReadInt64();
            // The Guid constructor requires exactly 16 bytes and throws ArgumentException for any
            // other length.
            var managedInstanceId = new Guid(archive.ReadCountedByteArray());
            object studyTag = null;
            // Because of short-circuit evaluation, the presence bool is read only when the archive
            // has tags, which mirrors the writer.
            if (needToDeserializeTags && archive.ReadBool())
            {
                studyTag = studyTagSerializer.Deserialize(archive);
            }
            return new StudyExtendedData(studyInstanceId, managedInstanceId, studyTag);
        }
        #endregion
    }
}
