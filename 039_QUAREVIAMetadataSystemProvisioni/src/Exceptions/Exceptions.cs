/*
 * Exception types raised by the provisioning database code. OptionWindowingException and
 * DBAutoAddException can carry an integer error code, which the two-argument constructor also puts
 * in front of the message; for example, code 42 with message "x" gives "42 : x". The option,
 * strategy, strategy leg and SQL variants forward each constructor to DBAutoAddException, so a
 * single catch of that base covers all four. DBAlreadyLogInException has only a fixed message.
 */
namespace QUAREVIA.Metadata.System.Provisioning.DB.Exceptions {
    using global::System;
    using global::System.Runtime.Serialization;

    public class OptionWindowingException : Exception {
        /// <summary>
        /// Stays 0 when the parameterless or message-only constructor is used, so it cannot be told
        /// apart from an explicit code of 0.
        /// </summary>
        private readonly int _errorCode;

        public OptionWindowingException() {}

        public OptionWindowingException(string message) : base(message) {}

        public OptionWindowingException(int errorCode, String message) : base(String.Format("{0} : {1}", errorCode, message)) {
            _errorCode = errorCode;
        }

        public int ErrorCode {
            get { return _errorCode; }
        }
    }
    /// <summary>
    /// Derives from the framework's QUAREVIAException rather than DBAutoAddException, and carries
    /// no error code.
    /// </summary>
    public class DBAlreadyLogInException : QUAREVIA.Framework.Domain.DataContract.Exceptions.QUAREVIAException {
        public DBAlreadyLogInException() : base("The user is already logged in.") {}
    }
    public class DBAutoAddException : Exception {
        /// <summary>
        /// Left at 0 unless the code-taking constructor runs; the subclasses set it only by passing
        /// their code through to that constructor.
        /// </summary>
        private readonly int _errorCode;

        public DBAutoAddException() {}

        public DBAutoAddException(string message) : base(message) {}

        public DBAutoAddException(int errorCode, String message) : base(String.Format("{0} : {1}", errorCode, message)) {
            _errorCode = errorCode;
        }

        public int ErrorCode {
            get { return _errorCode; }
        }
    }

    public class DBAutoAddOptionException : DBAutoAddException {
        public DBAutoAddOptionException() {}

        public DBAutoAddOptionException(string message) : base(message) {}

        public DBAutoAddOptionException(int errorCode, String message) : base(errorCode, message) {}
    }

    public class DBAutoAddStrategyException : DBAutoAddException {
        public DBAutoAddStrategyException() {}

        public DBAutoAddStrategyException(string message) : base(message) {}

        public DBAutoAddStrategyException(int errorCode, String message) : base(errorCode, message) {}
    }

    public class DBAutoAddStrategyLegException : DBAutoAddException {
        public DBAutoAddStrategyLegException() {}

        public DBAutoAddStrategyLegException(string message) : base(message) {}

        public DBAutoAddStrategyLegException(int errorCode, String message) : base(errorCode, message) {}
    }
    public class DBAutoAddSqlException : DBAutoAddException {
        public DBAutoAddSqlException() {}

        public DBAutoAddSqlException(string message) : base(message) {}

        public DBAutoAddSqlException(int errorCode, String message) : base(errorCode, message) {}
    }
}
