// Stand-in for Coversant.SoapBox.Core.IQ.vCard.vCardRequest (Coversant.SoapBox): asks for a user's
// vCard (XEP-0054).

using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.IQ.vCard
{
    /// <summary>
    /// A vCard get; the answer is a vCardResponse.
    /// </summary>
    public sealed class vCardRequest : IQGetPacket
    {
        internal const string VCARD_NAMESPACE = "vcard-temp";

        /// <param name="to">The user whose vCard is asked for.</param>
        public vCardRequest(JabberID to)
            : base(VCARD_NAMESPACE, "vCard", to.BareJID)
        {
        }
    }
}
