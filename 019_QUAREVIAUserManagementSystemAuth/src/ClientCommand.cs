using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    /// <summary>
    /// Serializable command record. No field is validated, and an unset CommandId stays at the
    /// default Guid.
    /// </summary>
    [Serializable]
    public class ClientCommand
    {
        private uint _clientRomNumber;
        private CommandType _commandType;
        /// <summary>
        /// Typed as object, so whatever is stored here must itself be serializable for the command
        /// to serialize.
        /// </summary>
        private object _data;
        /// <summary>
        /// Holds DateTime.MinValue until set. No time-zone conversion is applied here.
        /// </summary>
        private DateTime _executionTime;
        private Guid _commandId;

        /// <summary>
        /// QUAREVIA ROM client ID
        /// </summary>
        public uint ClientRomNumber
        {
            get { return _clientRomNumber; }
            set { _clientRomNumber = value; }
        }

        /// <summary>
        /// Command type identifier
        /// </summary>
        public CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        /// <summary>
        /// Data which contains command parameters
        /// </summary>
        public object Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Execution time
        /// </summary>
        public DateTime ExecutionTime
        {
            get { return _executionTime; }
            set { _executionTime = value; }
        }

        /// <summary>
        /// Command identifier
        /// </summary>
        public Guid CommandId
        {
            get { return _commandId; }
            set { _commandId = value; }
        }
    }

}
