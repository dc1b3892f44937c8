// Part of the stand-in for Coversant.SoapBox.Core.IQ.vCard (Coversant.SoapBox): the fields read from
// a vCard (XEP-0054, vcard-temp).

namespace Coversant.SoapBox.Core.IQ.vCard
{
    /// <summary>
    /// A user's vCard.
    /// </summary>
    public sealed class VCard
    {
        internal VCard(string nickName)
        {
            NickName = nickName;
        }

        /// <summary>
        /// The NICKNAME field, or null when the vCard has none.
        /// </summary>
        public string NickName { get; private set; }
    }
}
