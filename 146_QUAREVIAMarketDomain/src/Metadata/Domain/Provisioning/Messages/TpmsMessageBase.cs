using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Metadata.Domain.Provisioning.Messages
{
    /// <summary>
    /// Base of the messages provisioning forces on the ticker plant management servers. Every
    /// message is logged as a data quality event first, on behalf of a user with a note, and goes
    /// to the servers of the target system types (all subtypes, or only the allowable ones).
    /// </summary>
    public abstract class TpmsMessageBase : ISerializable
    {
        private string _userName;
        private string _actionNote;
        private List<SystemTypeCode> _targetSystemTypes;
        private List<string> _allowableSubtypes;

        /// <summary>
        /// Creates an empty message, to be read from an archive.
        /// </summary>
        protected TpmsMessageBase()
        {
            _targetSystemTypes = new List<SystemTypeCode>();
            _allowableSubtypes = new List<string>();
        }

        /// <summary>
        /// Creates the message; null or empty <paramref name="allowableSubtypes"/> sends it to
        /// every subtype.
        /// </summary>
        protected TpmsMessageBase(string userName, string actionNote, IEnumerable<SystemTypeCode> targetSystemTypes,
            IEnumerable<string> allowableSubtypes)
        {
            _userName = userName;
            _actionNote = actionNote;
            _targetSystemTypes = targetSystemTypes.ToList();
            _allowableSubtypes = allowableSubtypes == null ? new List<string>() : allowableSubtypes.ToList();
        }

        /// <summary>Gets the type the message is registered under for serialization.</summary>
        public abstract Enum MessageType { get; }

        /// <summary>Gets the user on whose behalf the message is sent.</summary>
        public string UserName
        {
            get { return _userName; }
        }

        /// <summary>Gets the note logged with the data quality event.</summary>
        public string ActionNote
        {
            get { return _actionNote; }
        }

        /// <summary>Gets or sets the key of the data quality event logged for the message.</summary>
        public int DQEventHistoryKey { get; set; }

        /// <summary>Gets the system types the message goes to.</summary>
        public IEnumerable<SystemTypeCode> TargetSystemTypes
        {
            get { return _targetSystemTypes; }
        }

        /// <summary>Gets the subtypes the message may go to; empty for all.</summary>
        public ICollection<string> AllowableSubtypes
        {
            get { return _allowableSubtypes; }
        }

        /// <summary>
        /// Writes the common fields; a derived message writes its own after these.
        /// </summary>
        public virtual IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteNullableString(_userName);
            archive.WriteNullableString(_actionNote);
            archive.WriteInt32(DQEventHistoryKey);
            archive.WriteListOfT((writer, item) => writer.WriteInt32((int)item), _targetSystemTypes);
            archive.WriteListOfT((writer, item) => writer.WriteString(item), _allowableSubtypes);
            return archive;
        }

        /// <summary>
        /// Reads the common fields; a derived message reads its own after these.
        /// </summary>
        public virtual void Deserialize(byte version, IBitReader reader)
        {
            _userName = reader.ReadNullableString();
            _actionNote = reader.ReadNullableString();
            DQEventHistoryKey = reader.ReadInt32();
            _targetSystemTypes = reader.ReadListOfT(archive => (SystemTypeCode)archive.ReadInt32());
            _allowableSubtypes = reader.ReadListOfT(archive => archive.ReadString());
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0} (user {1}, DQ event {2}): {3}", GetType().Name, _userName, DQEventHistoryKey, _actionNote);
        }
    }
}
