/*
 * IQ set command that carries a user role as free text in a single UserRole child of the iq
 * element, in a namespace equal to the class's full type name. The text is never checked against
 * the UserRole enum, so any non-empty string passes the constructor. CreateInstance and the
 * parameterless constructor produce a blank command for SetProperties to fill. SetProperties
 * stores the element's text, or an empty string when the element is missing.
 */
using System;
using System.Xml;

using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQSetPacket))]
    public sealed class UpdateUserRoleCommand : IQSetPacket
    {
        #region Constants

        private static readonly string _iqTypeId = typeof(UpdateUserRoleCommand).ToString();
        private const string CHILD_ELEMENT = "UserRole";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Unlike the display-name command, this field starts as null on a blank instance until
        /// SetProperties runs.
        /// </summary>
        private string _userRole;

        #endregion Fields

        #region Properties

        public string UserRole
        {
            get { return _userRole; }
        }

        #endregion Properties

        #region Constructors

        public UpdateUserRoleCommand()
            : base(_iqTypeId, CHILD_ELEMENT)
        {
        }

        public UpdateUserRoleCommand(string userRole, JabberID to)
            : base(_iqTypeId, CHILD_ELEMENT, to)
        {
            // Only null or empty is rejected, so a string such as "Admin" that matches no enum
            // member is accepted.
            if (String.IsNullOrEmpty(userRole)) throw new ArgumentException("userRole can't be null or empty", "userRole");

            _userRole = userRole;
        }
        #endregion Constructors

        #region Methods

        public override Packet CreateInstance()
        {
            return new UpdateUserRoleCommand();
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            // On a blank instance that SetProperties has not filled, this passes null as the
            // element text.
            XMLNodeUtilities.SetElementText(properties["iq"],
                CHILD_ELEMENT,
                this.UserRole,
                _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            // Requires the UserRole element in the type-name namespace, so an element of that name
            // in any other namespace counts as missing.
            XmlElement userRole = properties["iq"][CHILD_ELEMENT, _iqTypeId];

            if (userRole != null)
            {
                _userRole = userRole.InnerText;
            }
            else
            {
                _userRole = String.Empty;
            }
        }
        #endregion Methods
    }
}
