/*
 * Defines an exception that carries an integer status code and optional inner-exception text
 * through .NET runtime serialization. The code is stored as an int and read back as RequestStatus.
 * The inner part is kept as plain text, not as an Exception object, and ToString appends it after
 * the base text. GetObjectData writes both values under named keys and the serialization
 * constructor reads them back, so the key strings must match exactly in both places.
 */
using System;
using System.Runtime.Serialization;


namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class AuthenticationException : Exception
    {
        private readonly int _code;
        private readonly string _innerException;

        /// <summary>
        /// Error code
        /// </summary>
        public RequestStatus Code
        {
            // Casts the stored int to the enum with no range check. An instance built with the
            // parameterless constructor reports the enum value for 0.
            get { return (RequestStatus)_code; }
        }


        public AuthenticationException()
            : base()
        {
        }

        public AuthenticationException(int code, string message)
            : base(message)
        {
            _code = code;
        }

        // This constructor is needed for serialization.
        public AuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _code = info.GetInt32("Code");
            // Scans the entries instead of reading the key directly, so a stream without the
            // inner-text entry leaves the field null instead of throwing.
            var attrs = info.GetEnumerator();
            while (attrs.MoveNext())
            {
                var current = attrs.Current;
                if (current.Name == "InnerExcepionText")
                {
                    _innerException = (string)current.Value;
                }
            }
        }

        public AuthenticationException(int code, string message, string innerException)
            : base(message)
        {
            _code = code;
            _innerException = innerException;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Code", _code);
            // Writes null when no inner text was given. ToString then falls back to the base text
            // alone.
            info.AddValue("InnerExcepionText", _innerException);
        }

        public override string ToString()
        {
            if (_innerException != null)
            {
                return string.Format("{0}\nInner Exception:\n{1}", base.ToString(), _innerException);
            }
            return base.ToString();
        }

    }

}
