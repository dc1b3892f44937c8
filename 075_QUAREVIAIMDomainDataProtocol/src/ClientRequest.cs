/*
 * Models a client's support request as a Message sent by a user whose role is not CSP; it is
 * created with an empty recipient and empty text. It narrows the inherited text limit to 300
 * characters and restricts State to three enum values. It also derives an initiating CSP number
 * from text that starts with the create-request subject in Constants. Equality and hashing use
 * only the message Id, so two instances with the same Id match whatever their state or text.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [Serializable]
    public sealed class ClientRequest : Message
    {
        private const int MAX_BODY_LENGTH = 300;

        public override string Text
        {
            set
            {
                // Truncates before calling the base setter, which still rejects null and applies
                // its own 35000 limit: a 450-character value is stored as its first 300. Text
                // given to the Message constructors does not pass through this setter, so the 300
                // limit covers only later assignments.
                base.Text = value != null && value.Length > MAX_BODY_LENGTH ? value.Substring(0, MAX_BODY_LENGTH) : value;
            }
        }

        public RequestState State
        {
            get { return _state; }
            set
            {
                // Only Pending, Closed and Active are accepted. Any other value, such as an
                // integer cast to RequestState, throws InvalidEnumArgumentException before the
                // field is touched.
                checkRequestStateValue(value);
                _state = value;
            }
        }

        public User Client { get { return _client; } }
        public int TimeDelta
        {
            get { return _timeDelta; }
            set { _timeDelta = value; }
        }
        public int RequestNumber
        {
            get { return _requestNumber; }
            set { _requestNumber = value; }
        }
        public int RequestCategoryId
        {
            get { return _requestCategoryId; }
            set { _requestCategoryId = value; }
        }
        public string CsrNumber
        {
            get { return _csrNumber; }
            set { _csrNumber = value; }
        }
        public string InitiatingCspNumber
        {
            get
            {
                // The suffix after the subject is returned exactly as written, and only if it
                // parses as an unsigned 32-bit number. For example, "UserCreateRequestToCsp007"
                // gives "007", while "UserCreateRequestToCspabc" or the bare subject gives null.
                if (Text.StartsWith(Constants.CREATE_CSP_REQUEST_SUBJ))
                {
                    string csrid = Text.Substring(Constants.CREATE_CSP_REQUEST_SUBJ.Length);
                    UInt32 id = 0;
                    return UInt32.TryParse(csrid, out id) ? csrid : null;
                }
                return null;
            }
        }
        public ClientRequestReason Reason
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            // Objects of any other runtime type are never equal; matching objects are compared by
            // Id alone.
            if (obj == null || obj.GetType() != GetType())
                return false;
            return Equals((ClientRequest)obj);
        }
        public bool Equals(ClientRequest request)
        {
            if (request == null)
                return false;
            return Id.Equals(request.Id);
        }
        public override int GetHashCode()
        {
            // Hashes the same Id that Equals compares. Id has a public setter, so changing it
            // while the request sits in a hash-based collection makes it unfindable there.
            return Id.GetHashCode();
        }

        private static void checkRequestStateValue(RequestState value)
        {
            if ((value != RequestState.Pending) && (value != RequestState.Closed) && (value != RequestState.Active))
    			throw new InvalidEnumArgumentException(string.Format("{0} is an unknown state for a client request.", value.ToString()));
        }

        private RequestState _state;
        private int _requestCategoryId;
        private readonly User _client;
        private int _timeDelta;
        private int _requestNumber;
        /// <summary>
        /// Starts as an empty string rather than null until it is assigned.
        /// </summary>
        private string _csrNumber = "";

        /// <summary>
        /// Chains to Message with an empty recipient and empty text, the user's UserId as sender, a
        /// new Guid Id and the current UTC time. A user whose Role is CSP is rejected with
        /// ArgumentException.
        /// </summary>
        public ClientRequest(User from)
            : base(string.Empty, from.UserId, string.Empty)
        {
            if (from == null)
                throw new ArgumentNullException("from");
            if (from.Role == UserRole.CSP)
                throw new ArgumentException("Client request cannot be created by a CSP.");
            _client = from;
        }

        /// <summary>
        /// Rebuilds a known request and keeps the given id and time. A null id makes the Message
        /// constructor throw ArgumentNullException.
        /// </summary>
        public ClientRequest(User from, string id, int timeDelta, int requestNumber, DateTime time)
            : base(string.Empty, from.UserId, string.Empty, id, time)
        {
			if (from == null)
				throw new ArgumentNullException("from");
			if (from.Role == UserRole.CSP)
				throw new ArgumentException("Client request cannot be created by a CSP.");
			_client = from;
			_timeDelta = timeDelta;
			_requestNumber = requestNumber;
        }
    }
}
