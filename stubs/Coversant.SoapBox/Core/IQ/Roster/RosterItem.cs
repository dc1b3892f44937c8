// Stand-in for Coversant.SoapBox.Core.IQ.Roster.RosterItem (Coversant.SoapBox): one contact of the
// roster (RFC 6121) as the server lists it.

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.Roster
{
    /// <summary>
    /// A roster entry.
    /// </summary>
    public sealed class RosterItem
    {
        internal RosterItem(JabberID jid, string name, string group, string subscription)
        {
            JID = jid;
            Name = name;
            Group = group;
            Subscription = subscription;
        }

        public JabberID JID { get; private set; }

        /// <summary>
        /// The name the user gave the contact; empty when none.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The contact's first group; empty when it is in none.
        /// </summary>
        public string Group { get; private set; }

        /// <summary>
        /// "none", "to", "from" or "both".
        /// </summary>
        public string Subscription { get; private set; }
    }
}
