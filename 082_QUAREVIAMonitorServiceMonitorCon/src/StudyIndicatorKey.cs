using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Core.Utility;
using System.Diagnostics;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// The struct that incapsulates three elements:
    /// StudyPosition - position of study in chart;
    /// CurveTag - curve name;
    /// IndicatorName - indicator name. 
    /// This technique needs to support the previous implementation of the identifier.
    /// In previous implementation of MonitorRow id used data which had serialization
    /// backward compatibility: GroupId (str) + IndicatorName (str) + isConstituent (byte)
    /// We support this backward compatibility, but now this identifier look like:
    /// MonitorGroupId (int32) + StudyPositionInTree (int32) + CurveTag (str) + IndicatorName (str) 
    /// + isConstituent (byte)
    /// The new implementation support improved serialization and can work faster with hosts.
    /// </summary>
    public sealed class StudyIndicatorKey : IEquatable<StudyIndicatorKey>, IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of every archive. When the field layout changes, bump this and
        /// add a case in Deserialize, or archives written with the old layout will be misread.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0x0;
        private StudyPositionInTree _studyPositionInTree;
        private string _curveTag;
        private string _indicatorName;

        /// <summary>
        /// The curve tag must be non-empty, while the indicator name only has to be non-null, so an
        /// empty name is allowed.
        /// </summary>
        public StudyIndicatorKey(StudyPositionInTree studyPositionInTree, string curveTag, string indicatorName)
        {
            _studyPositionInTree = QUAREVIAUtils.EnsureArgumentNotNull(studyPositionInTree, "studyPositionInTree");
            _curveTag = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(curveTag, "curveTag");
            _indicatorName = QUAREVIAUtils.EnsureArgumentNotNull(indicatorName, "indicatorName");
        }

        /// <summary>
        /// Fields are filled only by Deserialize. The archive must be positioned at this key's
        /// version byte.
        /// </summary>
        public StudyIndicatorKey(IBitReader archive)
        {
            Deserialize(archive);
        }

        /// <summary>
        /// The position of study in chart. 
        /// </summary>
        public StudyPositionInTree StudyPositionInTree
        {
            [DebuggerStepThrough]
            get
            {
                return _studyPositionInTree;
            }
        }

        /// <summary>
        /// The name of curve for the indicator.
        /// </summary>
        public string CurveTag
        {
            [DebuggerStepThrough]
            get
            {
                return _curveTag;
            }
        }

        /// <summary>
        /// The name of indicator.
        /// </summary>
        public string IndicatorName
        {
            [DebuggerStepThrough]
            get
            {
                return _indicatorName;
            }
        }

        #region IArchiveSerializable Members
        public void Serialize(IBitWriter archive)
        {
            // The version byte comes first so a reader can pick the matching layout before reading
            // any field.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();
            // Only version 0 is known. Any other byte is reported through Verify, and the fields
            // are not assigned on that path.
            switch (version)
            {
                case SERIALIZATION_VERSION:
                    deserializeVersion0(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(StudyIndicatorKey));
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(StudyIndicatorKey other)
        {
            if (other == null)
                return false;
            // Compares the same three members as GetHashCode: the study position by its own
            // Equals, the strings by value.
            return _studyPositionInTree.Equals(other._studyPositionInTree) && _curveTag == other._curveTag && _indicatorName == other.IndicatorName;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Parts are joined with no separator, so this text may not be unique. Example: tag
            // "ab" with name "c" and tag "a" with name "bc" give the same text.
            return _studyPositionInTree.ToString() + _curveTag + _indicatorName;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        public override bool Equals(object obj) { return Equals(obj as StudyIndicatorKey); }

        /// <summary>
        /// Serves as a hash function for a StudyIndicatorKey.
        /// </summary>
        /// <returns>An integer value that specifies a hash value for this StudyIndicatorKey.</returns>
        public override int GetHashCode()
        {
            // Keep in step with Equals. The fold order affects the value.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _studyPositionInTree),
              _curveTag), _indicatorName);
        }

        /// <summary>
        /// Equals(obj).
        /// </summary>
        public static bool operator ==(StudyIndicatorKey left, StudyIndicatorKey right)
        {
            // object.Equals resolves nulls before the typed Equals runs: two nulls are equal, and
            // one null is not.
            return object.Equals(left, right);
        }

        /// <summary>
        /// !Equals(obj).
        /// </summary>
        public static bool operator !=(StudyIndicatorKey left, StudyIndicatorKey right)
        {
            return !(left == right);
        }

        #region Deserialization

        private void serializeRecentVersion(IBitWriter archive)
        {
            // This order must match deserializeVersion0 exactly: position, curve tag, indicator
            // name.
            _studyPositionInTree.Serialize(archive);
            archive.WriteString(_curveTag);
            archive.WriteString(_indicatorName);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Reads in the order Serialize writes. Changing one side alone would misread every
            // later field.
            _studyPositionInTree = new StudyPositionInTree(archive);
            _curveTag = archive.ReadString();
            _indicatorName = archive.ReadString();
        }

        #endregion
    }
}
