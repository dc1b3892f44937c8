// Stand-in for Coversant.SoapBox.Core.IQ.Roster.RosterRequest (Coversant.SoapBox): asks the server
// for the user's roster (RFC 6121, jabber:iq:roster).

namespace Coversant.SoapBox.Core.IQ.Roster
{
    /// <summary>
    /// A roster get; the answer is a RosterResponse.
    /// </summary>
    public sealed class RosterRequest : IQGetPacket
    {
        internal const string ROSTER_NAMESPACE = "jabber:iq:roster";

        public RosterRequest()
            : base(ROSTER_NAMESPACE, typeof(RosterResponse))
        {
        }
    }
}
