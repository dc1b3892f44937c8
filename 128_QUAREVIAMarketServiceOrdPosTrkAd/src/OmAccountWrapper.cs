/*
 * Holds one library account object and fills its fields either from a gateway account structure or
 * into another account object. The factory constructor creates both the account and its account ID
 * and attaches the ID, because the field copy writes AcctID.gwacctid. Both copy directions go
 * through initializeFields. It writes the same eight values and then resets the four remaining
 * fields to fixed defaults.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <remarks>
    /// This is a wrapper of ORILib.IOMAccount.
    /// It's created to avoid ORILib types to be passed outside of the library.
    /// </remarks>
    internal sealed class OmAccountWrapper
    {
        #region Constructors

        /// <summary>
        /// Create a new wrapper.
        /// </summary>
        /// <param name="omAccount">ORILib.IOMAccount.</param>
        public OmAccountWrapper(ORILib.IOMAccount omAccount)
        {
            // CopyFrom writes into the account stored here.
            _omAccount = QUAREVIAUtils.EnsureArgumentNotNull(omAccount, nameof(omAccount));
        }

        /// <summary>
        /// Create a new wrapper.
        /// </summary>
        /// <param name="omFactory">ORILib.IOMFactory.</param>
        public OmAccountWrapper(ORILib.IOMFactory omFactory)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(omFactory, nameof(omFactory));
            // Both created objects are checked for null before use.
            _omAccount = omFactory.CreateIOMAccount();
            QUAREVIAUtils.VerifyNotNull(_omAccount, $"{nameof(_omAccount)} is null.");
            ORILib.IOMAcctID omAcctId = omFactory.CreateIOMAcctID();
            QUAREVIAUtils.VerifyNotNull(omAcctId, $"{nameof(omAcctId)} is null.");
            // initializeFields writes through AcctID, so the ID object is attached here before any
            // copy.
            _omAccount.AcctID = omAcctId;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Copy member values from this wrapper to the destination.
        /// </summary>
        /// <param name="destination">Destination account.</param>
        public void CopyTo(ORILib.IOMAccount destination)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(destination, nameof(destination));
            // Reads from the wrapped account and writes into destination, including
            // destination.AcctID.gwacctid, so destination must already have an AcctID; its four
            // other fields are reset to defaults rather than copied.
            initializeFields(destination, _omAccount.AcctID.gwacctid, _omAccount.fcmacctid, _omAccount.fcmid, _omAccount.fcmname, _omAccount.fcmtype,
                _omAccount.Name, _omAccount.viewonly, _omAccount.allow_extended_side);
        }

        /// <summary>
        /// Assigns member values from source structure to the account.
        /// </summary>
        /// <param name="source">Source structure.</param>
        public ORILib.IOMAccount CopyFrom(ORILib.GWAccountStruct source)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(source, nameof(source));
            // viewonly and AllowExtendedSide go through Convert.ToBoolean; for numeric values any
            // nonzero becomes true.
            initializeFields(_omAccount, source.AccountID, source.FCMAccountID,
                source.fcmid, source.fcmname, source.fcmtype, source.Name,
                Convert.ToBoolean(source.viewonly), Convert.ToBoolean(source.AllowExtendedSide));
            // Returns the wrapped account itself, so the caller and this wrapper share it.
            return _omAccount;
        }

        #endregion Public Methods

        #region Private Methods

        private static void initializeFields(ORILib.IOMAccount omAccount, int gatewayAccountId,
                                             string fcmAccountId, string fcmId, string fcmName,
            ORILib.eOMFCMType fcmType, string accountName, bool viewOnly, bool allowExtendedSide)
        {
            // Writes into the existing ID object instead of replacing it, so AcctID must be set
            // before this runs.
            omAccount.AcctID.gwacctid = gatewayAccountId;
            omAccount.fcmacctid = fcmAccountId;
            omAccount.fcmid = fcmId;
            omAccount.fcmname = fcmName;
            omAccount.fcmtype = fcmType;
            omAccount.Name = accountName;
            omAccount.viewonly = viewOnly;
            omAccount.allow_extended_side = allowExtendedSide;
            initializeUnusedFields(omAccount);
        }

        /// <summary>
        /// Fields that neither source carries are reset on every copy, so CopyTo overwrites
        /// whatever the destination held in them.
        /// </summary>
        private static void initializeUnusedFields(ORILib.IOMAccount omAccount)
        {
            omAccount.fcmclass = ORILib.eOMFCMClass.FCL_GENERIC;
            omAccount.prevclosedt = QUAREVIAEpoch.EARLIEST_TIME;
            omAccount.salesseriesname = string.Empty;
            omAccount.salesseriesnumber = string.Empty;
        }

        #endregion Private Methods

        #region Private Members

        #region Instance Variables

        private readonly ORILib.IOMAccount _omAccount;

        #endregion Instance Variables

        #endregion Private Members
    }
}
