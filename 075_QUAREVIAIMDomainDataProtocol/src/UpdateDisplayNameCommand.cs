/*
 * IQ set command that carries a new display name as a single DisplayName child of the iq element,
 * in a namespace equal to the class's full type name. The public constructor rejects a null or
 * empty name. The parameterless constructor, which CreateInstance also uses, starts from an empty
 * string. GetProperties writes the name, and SetProperties reads it back or resets it to empty
 * when the element is missing, so a parsed command never keeps an earlier value or holds null.
 */
using System;
using System.Xml;

using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQSetPacket))]
    public sealed class UpdateDisplayNameCommand : IQSetPacket
    {
        #region Constants

        private static readonly string _iqTypeId = typeof(UpdateDisplayNameCommand).ToString();
        private const string CHILD_ELEMENT = "DisplayName";
        #endregion Constants

        #region Fields

        /// <summary>
        /// Starting from an empty string means a blank instance never exposes null through
        /// DisplayName.
        /// </summary>
        private string _newDisplayName = String.Empty;

        #endregion Fields

        #region Properties

        public string DisplayName
        {
            get { return _newDisplayName; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Command to change the Display Name.
        /// </summary>
        public UpdateDisplayNameCommand() : base(_iqTypeId, CHILD_ELEMENT) { }

        public UpdateDisplayNameCommand(string newDisplayName, JabberID to)
        : base(_iqTypeId, CHILD_ELEMENT, to)
        {
            if (String.IsNullOrEmpty(newDisplayName))
                throw new ArgumentException("newDisplayName can't be null or empty", "newDisplayName");

            _newDisplayName = newDisplayName;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns a new blank instance whose DisplayName stays empty until SetProperties fills it.
        /// </summary>
        public override Packet CreateInstance()
        {
            return new UpdateDisplayNameCommand();
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            XMLNodeUtilities.SetElementText(properties["iq"],
                CHILD_ELEMENT,
                _newDisplayName,
                _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            // Matches on both local name and namespace, so a DisplayName element in any other
            // namespace is ignored.
            XmlElement displayName = properties["iq"][CHILD_ELEMENT, _iqTypeId];

            if (displayName != null)
            {
                _newDisplayName = displayName.InnerText;
            }
            else
            {
                // Resetting here keeps a reused instance from carrying over the name it parsed
                // before.
                _newDisplayName = String.Empty;
            }
        }
        #endregion Methods
    }
}
