/*
 * Exposes the provisioning database as typed C# calls. Each wrapper-based method creates a fresh
 * stored-procedure wrapper bound to the inherited `_dataAccess`, fills its input, calls `Run` and
 * then casts or copies `Result` into the type the caller expects. The input may be an input
 * object, a bare scalar or string, or null. Nothing is kept between calls except `_dataAccess`, so
 * the methods can be called in any order. Two update methods skip the wrappers and call
 * `ExecuteNonQuery` directly with one `SqlParameter`. The nested structs at the end copy wrapper
 * output into types declared on this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures;
using QUAREVIA.Metadata.System.Provisioning.DB.Domain;

namespace QUAREVIA.Metadata.System.Provisioning.DB
{
    /// <summary>
    ///  Provisioning database processing class
    /// </summary>
    public class DBProcessing : ProvisioningDBProcessing
    {
        /// <summary>
        ///  Initialize object and check parameters
        /// </summary>
        /// <param name="dataAccess"> Data access instance
        /// </param>
        public DBProcessing(IDataAccess dataAccess)
            : base(dataAccess)
        {
        }

        /// <summary>
        ///  Get base help URL
        /// </summary>
        /// <returns> Base help URL
        /// </returns>
        public string GetBaseHelpURL()
        {
            // The wrapper takes no parameters, so `Run` gets null. The untyped result is cast to
            // string, so a non-string result throws `InvalidCastException`.
            DBGetBaseHelpURL spMeth = new DBGetBaseHelpURL(_dataAccess);
            spMeth.Run(null);
            return (string) spMeth.Result;
        }

        /// <summary>
        ///  Get login session info
        /// </summary>
        public DBGetLoginSessionInfo.Output GetLoginSessionInfo(int loginSessionKey)
        {
            // Only the session key is sent. The wrapper's own `Output` type is returned as is
            // rather than copied into a struct of this class.
            DBGetLoginSessionInfo spMeth = new DBGetLoginSessionInfo(_dataAccess);
            DBGetLoginSessionInfo.Input input = new DBGetLoginSessionInfo.Input();
            input.LoginSessionKey = loginSessionKey;
            spMeth.Run(input);
            return (DBGetLoginSessionInfo.Output) spMeth.Result;
        }

        /// <summary>
        ///  Log DQ Event and return the corresponding History Key
        /// </summary>
        public int LogDQEvent(String userName, String actionNote)
        {
            // The history key returned here is the value `StartTask` accepts as
            // `dqEventHistoryKey`.
            DBLogDQEvent spMeth = new DBLogDQEvent(_dataAccess);
            DBLogDQEvent.Input input = new DBLogDQEvent.Input();
            input.UserName = userName;
            input.ActionNote = actionNote;
            spMeth.Run(input);
            return ((DBLogDQEvent.Output) spMeth.Result).DQEventHistoryKey;
        }

        /// <summary>
        ///   Start new task
        /// Returns the task key
        /// </summary>
        public int StartTask(
            int systemKey,
            int dqEventHistoryKey,
            int taskType,
            Nullable<int> entityKey)
        {
            DBStartTask spMeth = new DBStartTask(_dataAccess);
            DBStartTask.StartTaskInput input = new DBStartTask.StartTaskInput();
            // Zero is treated as "no key" for both the system key and the event history key, and
            // is sent as `NullableInt32.Null`. For example, StartTask(0, 17, 3, null) sends a null
            // system key, history key 17, task type 3 and a null entity key.
            input.SystemKey = (systemKey == 0) ? NullableInt32.Null : (NullableInt32) systemKey;
            input.DQEventHistoryKey = (dqEventHistoryKey == 0) ? NullableInt32.Null : (NullableInt32) dqEventHistoryKey;
            input.TaskType = taskType;
            // The entity key uses the nullable type rather than the zero convention. An explicit 0
            // here is sent as 0, not as null.
            input.EntityKey =
                entityKey.HasValue ? (NullableInt32) entityKey.Value : NullableInt32.Null;

            // The returned task key is the handle that `ReportTaskEvent` and `EndTask` take as
            // their `taskKey`.
            spMeth.Run(input);
            return ((DBStartTask.StartTaskOutput) spMeth.Result).TaskKey;
        }


        /// <summary>
        ///  Report task event
        /// </summary>
        /// <param name="description"> Description string
        /// </param>
        /// <param name="data"> Data
        /// </param>
        public void ReportTaskEvent(int taskKey, string description, string data)
        {
            // Nothing is returned. The call writes one event row against the task key obtained
            // from `StartTask`.
            var spMeth = new DBReportTaskEvent(_dataAccess);
            var input = new DBReportTaskEvent.ReportTaskEventInput();
            input.TaskKey = taskKey;
            input.Description = description;
            // The `data` parameter is stored in the procedure's `StatusReport` field, while
            // `description` goes to `Description`.
            input.StatusReport = data;

            spMeth.Run(input);
        }

        /// <summary>
        ///  End task
        /// </summary>
        public void EndTask(int taskKey)
        {
            // Only the task key is sent. Any reporting for the task through `ReportTaskEvent` uses
            // the same key.
            var spMeth = new DBEndTask(_dataAccess);
            var input = new DBEndTask.EndTaskInput();
            input.TaskKey = taskKey;
            spMeth.Run(input);
        }

        /// <summary>
        ///  Register the workstation system using the information supplied
        ///  by the call parameters. Returns the key assigned to the system
        /// </summary>
        public int RegisterSystem(
            int userKey,
            int systemTypeCode,
            string machineName)
        {
            // `systemTypeCode` is sent as `SystemTypeCd`. The result is unboxed straight to int,
            // so a result that is not a boxed int throws.
            var spMeth = new DBRegisterSystem(_dataAccess);
            var input = new DBRegisterSystem.Input
            {
                UserKey = userKey,
                MachineName = machineName,
                SystemTypeCd = systemTypeCode
            };
            spMeth.Run(input);
            return (int) spMeth.Result;
        }

        /// <summary>
        ///  Get account status 2
        /// </summary>
        public AccountStatusOutput2 GetAccountStatus2(
            NullableInt32 userKey,
            NullableInt32 systemKey,
            Nullable<short> systemTypeCd)
        {
            // All three filters are nullable, so any of them may be sent as null. The result is
            // then copied field by field into `AccountStatusOutput2`.
            var spMeth = new DBGetAccountStatus2(_dataAccess);
            var input = new DBGetAccountStatus2.InputData
            {
                SystemKey = systemKey,
                UserKey = userKey,
                SystemTypeCd = systemTypeCd
            };
            spMeth.Run(input);
            // The wrapper's output is not exposed directly. Only its two status fields reach the
            // caller, through the struct's constructor.
            return new AccountStatusOutput2(
                (DBGetAccountStatus2.AccountStatusOutput) spMeth.Result);
        }

        /// <summary>
        ///  Get password info
        /// </summary>
        public PwdOutput GetPassword(string identity)
        {
            // The identity is written to the log before the lookup, so every lookup leaves a log
            // line even if the query then fails.
            Log.Info("Identity: {0}", identity);
            var spMeth = new DBGetPassword(_dataAccess);
            // The identity string itself is the procedure input; no input object is built.
            var input = identity;
            spMeth.Run(input);
            return new PwdOutput((DBGetPassword.PwdOutput) spMeth.Result);
        }

        /// <summary>
        ///  Get password info
        /// </summary>
        public PasswordInfoOutput GetPasswordInfo(string identity)
        {
            var spMeth = new DBGetPasswordInfo(_dataAccess);
            // Same input shape as `GetPassword`, but the result type also carries password rules
            // and history. This method does no logging.
            var input = identity;
            spMeth.Run(input);
            return new PasswordInfoOutput((DBGetPasswordInfo.PwdOutput) spMeth.Result);
        }

        /// <summary>
        ///  Gets the user's password history.
        /// </summary>
        /// <param name="userKey">The user key of the user whose password history to retrieve.</param>
        /// <returns>The user's password history.</returns>
        public PasswordInfo[] GetPasswordHistory(int userKey)
        {
            DBGetPasswordHistory spMeth = new DBGetPasswordHistory(_dataAccess);
            int input = userKey;
            spMeth.Run(input);
            // The result must be a `List<PasswordInfo>`. It is turned into an array with
            // `ToArray`, so a null result throws `NullReferenceException` there.
            return ((List<PasswordInfo>)spMeth.Result).ToArray();
        }

        /// <summary>
        ///  Get active instruments
        /// </summary>
        public InstrumentInfo[] GetActiveInstruments(int instrumentsCount)
        {
            DBGetActiveInstruments spMeth = new DBGetActiveInstruments(_dataAccess);
            int input = instrumentsCount;
            spMeth.Run(input);
            // The count is passed as the bare input. The `List<InstrumentInfo>` result is turned
            // into an array just as in `GetPasswordHistory`.
            return ((List<InstrumentInfo>) spMeth.Result).ToArray();
        }

        /// <summary>
        ///  Get password requirements 2
        /// </summary>
        public PasswordRequirementsOutput GetPasswordRequirements2(NullableInt32 userkey)
        {
            // Only the user key goes in, and it may be `NullableInt32.Null`. The five rule fields
            // of the result are copied into `PasswordRequirementsOutput`.
            var spMeth = new DBGetPasswordRequirements2(_dataAccess);
            var input = new DBGetPasswordRequirements2.InputData();
            input.UserKey = userkey;
            spMeth.Run(input);
            return new PasswordRequirementsOutput(
                (DBGetPasswordRequirements2.PasswordRequirementsOutput) spMeth.Result);
        }

        /// <summary>
        ///  Change password
        /// </summary>
        public void ChangePassword(
            int quareviaUserKey,
            string newPasswordHash,
            string newPasswordSalt)
        {
            // The caller supplies a hash and salt it has already computed; this method only passes
            // them through. Nothing is returned.
            var spMeth = new DBChangePassword(_dataAccess);
            var input = new DBChangePassword.Input
            {
                QuareviaUserKey = quareviaUserKey,
                NewPasswordHash = newPasswordHash,
                NewPasswordSalt = newPasswordSalt
            };
            spMeth.Run(input);
        }

        /// <summary>
        ///  Reuses a password from a password history record.
        /// </summary>
        /// <param name="quareviaUserKey">The quarevia user whose password to reuse.</param>
        /// <param name="passwordHistoryKey">The key of a record from the quarevia user's password history.</param>
        public void ReusePassword(
            int quareviaUserKey,
            int passwordHistoryKey)
        {
            // The history key should come from a `PasswordInfo` returned by `GetPasswordHistory`
            // for the same user key.
            var spMeth = new DBReusePassword(_dataAccess);
            var input = new DBReusePassword.Input
            {
                QuareviaUserKey = quareviaUserKey,
                PasswordHistoryKey = passwordHistoryKey
            };
            spMeth.Run(input);
        }

        /// <summary>
        ///  Delete dynamic data
        /// </summary>
        public void DeleteDynamicData(int exchangeKey)
        {
            var spMeth = new DBDeleteDynamicData(_dataAccess);
            // Unlike most methods here, the input is built through a constructor taking the
            // exchange key rather than by property assignment.
            var input = new DBDeleteDynamicData.Input(exchangeKey);
            spMeth.Run(input);
        }

        /// <summary>
        ///  Check whether the specified version string is a major upgrade
        ///  for the specified system
        /// </summary>
        public bool IsVersionReachable(
            int currentVersioningKey,
            int proposedVersioningKey)
        {
            // The input is filled before the wrapper is created. Order does not matter here,
            // because nothing runs until `Run`. The two versioning keys go out as given and the
            // result is unboxed to bool.
            DBIsVersionReachable.Input input = new DBIsVersionReachable.Input();
            input.CurrentVersioningKey = currentVersioningKey;
            input.ProposedVersioningKey = proposedVersioningKey;
            DBIsVersionReachable spMeth = new DBIsVersionReachable(_dataAccess);
            spMeth.Run(input);
            return (bool) spMeth.Result;
        }

        /// <summary>
        /// Check if the system is specified as a ticker plant
        /// </summary>
        public bool IsTickerPlantSystem(int systemKey)
        {
            // The system key is the only input, and the result is unboxed to bool as in
            // `IsVersionReachable`.
            DBIsTickerPlantSystem.Input input = new DBIsTickerPlantSystem.Input();
            input.SystemKey = systemKey;
            DBIsTickerPlantSystem spMeth = new DBIsTickerPlantSystem(_dataAccess);
            spMeth.Run(input);
            return (bool) spMeth.Result;
        }

        /// <summary>
        ///  Get the versioning key corresponding to the specified software
        ///  version and system type key
        /// </summary>
        public NullableInt32 VersioningKeyFromSoftwareVersionSystemType(
            string softwareVersion,
            int systemKey)
        {
            // The value sent as `SystemKey` is the `systemKey` parameter, paired with the version
            // string.
            DBVersioningKeyFromSoftwareVersionSystemType.Input input =
                new DBVersioningKeyFromSoftwareVersionSystemType.Input();
            input.SoftwareVersion = softwareVersion;
            input.SystemKey = systemKey;
            DBVersioningKeyFromSoftwareVersionSystemType spMeth =
                new DBVersioningKeyFromSoftwareVersionSystemType(_dataAccess);
            spMeth.Run(input);
            // The untyped result is converted with `NullableInt32.FromObjectReference` instead of
            // a direct cast. The return type is the same one `CreateLoginSession` accepts as
            // `versioningKey`, so the result can be passed straight on.
            return NullableInt32.FromObjectReference(spMeth.Result);
        }

        /// <summary>
        ///  Get login sessions
        /// </summary>
        public LoginSessionDescriptor[] GetLoginSessions(
            int userKey,
            int systemKey,
            bool systemSessions)
        {
            // `systemSessions` is sent as a flag next to the user and system keys.
            DBGetLoginSessions spMeth = new DBGetLoginSessions(_dataAccess);
            var input = new DBGetLoginSessions.Input
            {
                QUAREVIAUserKey = userKey,
                SystemKey = systemKey,
                SystemSessions = systemSessions
            };
            spMeth.Run(input);
            // A null result is handled explicitly and returns null, not an empty array, so callers
            // must check for null before enumerating.
            return spMeth.Result == null
                ? null
                : ((DBGetLoginSessions.Output)spMeth.Result).LoginSessions;
        }

        /// <summary>
        ///  Create new login session
        /// </summary>
        public DBCreateLoginSession.Output CreateLoginSession(
            int userKey,
            int systemKey,
            NullableInt32 versioningKey,
            string ipAddr,
            string machineName,
            string extSession)
        {
            // `versioningKey` may be `NullableInt32.Null`. The remaining strings go out unchanged,
            // with `extSession` stored as `ExternalSessionKey`. The wrapper's `Output` is returned
            // as is.
            DBCreateLoginSession spMeth = new DBCreateLoginSession(_dataAccess);
            var input = new DBCreateLoginSession.Input
            {
                UserKey = userKey,
                SystemKey = systemKey,
                VersioningKey = versioningKey,
                IpAddress = ipAddr,
                MachineName = machineName,
                ExternalSessionKey = extSession
            };
            spMeth.Run(input);
            return (DBCreateLoginSession.Output) spMeth.Result;
        }

        /// <summary>
        ///  Get versioning info
        /// </summary>
        public DBGetVersioningInfo.Output GetVersioningInfo(
            int systemKey,
            int userKey)
        {
            // The input is filled before the wrapper is created, which works because nothing runs
            // until `Run`.
            var input = new DBGetVersioningInfo.Input();
            input.SystemKey = systemKey;
            input.UserKey = userKey;
            DBGetVersioningInfo spMeth =
                new DBGetVersioningInfo(_dataAccess);
            spMeth.Run(input);
            return (DBGetVersioningInfo.Output) spMeth.Result;
        }

        /// <summary>
        ///  Get assembly configuration
        /// </summary>
        public Dictionary<string, string> GetAssemblyConfiguration(int provisioningKey)
        {
            // The provisioning key is passed straight to `Run` as a bare int. The result must be a
            // `Dictionary<string, string>`.
            DBAssemblyConfiguration spMeth = new DBAssemblyConfiguration(_dataAccess);
            spMeth.Run(provisioningKey);
            return (Dictionary<string, string>) spMeth.Result;
        }

        /// <summary>
        ///  Get application parameters
        /// </summary>
        public Dictionary<string, string> GetApplicationParameters(int provisioningKey)
        {
            // Same pattern as `GetAssemblyConfiguration`, with a different wrapper. The key goes
            // through a local but is still passed as a bare int.
            DBApplicationParameters spMeth = new DBApplicationParameters(_dataAccess);
            int input = provisioningKey;
            spMeth.Run(input);
            return (Dictionary<string, string>) spMeth.Result;
        }

        /// <summary>
        ///  Get colour location service information
        /// </summary>
        public Dictionary<string, string> GetColorLocationServiceInfo(int systemKey)
        {
            // The system key is the bare input, and the result is cast to a string dictionary as
            // in the two methods above.
            DBGetColorLocationServiceInfo spMeth = new DBGetColorLocationServiceInfo(_dataAccess);
            spMeth.Run(systemKey);
            return (Dictionary<string, string>) spMeth.Result;
        }

        /// <summary>
        ///  Get the component configuration based on the DBs provisioning
        ///  key
        /// </summary>
        public XmlDocument ComponentConfigurationForProvisioningKey(int key)
        {
            // The result is cast to `XmlDocument`. A null result yields null, and a different type
            // throws `InvalidCastException`.
            var spMeth = new DBComponentConfigForProvisioning(_dataAccess);
            int input = key;
            spMeth.Run(input);
            return (XmlDocument) spMeth.Result;
        }

        /// <summary>
        /// Close the login session
        /// </summary>
        public void CloseLoginSession(
            int sessionID,
            Nullable<int> userKey,
            Nullable<int> systemKey,
            Nullable<Guid> sessionToken,
            LogoutReasonCode logoutReasonCode)
        {
            // `sessionID` becomes `LoginSessionKey`. The user key, system key and token are
            // optional and go out as they are, with the logout reason code beside them. Nothing is
            // returned.
            DBCloseLoginSession spMeth = new DBCloseLoginSession(_dataAccess);
            DBCloseLoginSession.Input input = new DBCloseLoginSession.Input();
            input.LoginSessionKey = sessionID;
            input.LoginSessionToken = sessionToken;
            input.LogoutReasonCode = logoutReasonCode;
            input.UserKey = userKey;
            input.SystemKey = systemKey;

            spMeth.Run(input);
        }

        /// <summary>
        /// This method establishes linkage between the specified login session
        /// key/token pair and the specified RTS system by placing the specified
        /// RTS key into the login session record and returns the LoginSession key
        /// </summary>
        /// <param name="loginSessionKey">RTS login session key</param>
        /// <param name="loginSessionToken">Login session's token</param>
        /// <param name="rtsSystemKey">RTS system key</param>
        public NullableInt32 RtsAttachLoginSession(int loginSessionKey, Guid loginSessionToken, int rtsSystemKey)
        {
            // The key and token must both be supplied as a pair, together with the system key to
            // attach.
            DBRtsAttachLoginSession spMeth = new DBRtsAttachLoginSession(_dataAccess);
            DBRtsAttachLoginSession.Input input = new DBRtsAttachLoginSession.Input();
            input.LoginSessionKey = loginSessionKey;
            input.LoginSessionToken = loginSessionToken;
            input.RTSSystemKey = rtsSystemKey;

            spMeth.Run(input);
            // As in `VersioningKeyFromSoftwareVersionSystemType`, the untyped result is converted
            // with `FromObjectReference` rather than cast.
            return NullableInt32.FromObjectReference( spMeth.Result);
        }

        /// <summary>
        /// Get the unicaster configuration from the database and append that to the 
        /// unicaster configuration specified in <paramref name="configNode"/>
        /// </summary>
        /// <param name="protocol">Either TCP/HTTP etc. For the protocol type specified,
        /// configruation for that protocol type is retrieved for all services where such
        /// configuration exists</param>
        /// <param name="configNode">The unicaster configuration in the customer's XML
        /// configuration.</param>
        public void AppendUnicasterConfiguration(int provisionedSystemKey, ConnectionProtocolType protocol, 
            XmlNode configNode)
        {
            // Nothing is returned. The caller's node is handed to the wrapper, so any
            // configuration the wrapper adds can only reach the caller through that node.
            DBGetUnicasterConfiguration dbMeth = new DBGetUnicasterConfiguration(_dataAccess);
            DBGetUnicasterConfiguration.Input input = new DBGetUnicasterConfiguration.Input();
            input.SystemKey = provisionedSystemKey;
            input.ProtocolTypeCd = protocol;
            // The node is passed by reference, not copied, so the wrapper works on the caller's
            // XML.
            input.ConfigurationNode = configNode;
            dbMeth.Run(input);
        }

        /// <summary>
        /// Multicaster counterpart of `AppendUnicasterConfiguration`. It takes an `XmlElement` and
        /// an extra `addGroupType` flag and returns nothing.
        /// </summary>
        public void AppendMulticasterConfiguration(int provisionedSystemKey, ConnectionProtocolType protocol, 
            XmlElement configEl, bool addGroupType)
        {
            // `addGroupType` goes to the wrapper's constructor, not into `Input`. It is therefore
            // fixed for this one wrapper instance.
            DBGetMulticasterConfiguration dbMeth = new DBGetMulticasterConfiguration(_dataAccess, addGroupType);
            DBGetMulticasterConfiguration.Input input = new DBGetMulticasterConfiguration.Input();
            input.SystemKey = provisionedSystemKey;
            input.ProtocolTypeCd = protocol;
            input.ConfigurationElement = configEl;
            dbMeth.Run(input);
        }

        /// <summary>
        /// The attribute itself is the input to `Run`. With no return value, any result can only
        /// come back through that attribute object.
        /// </summary>
        public void AppendNewsSubjectToEnablementMap(XmlAttribute attribute)
        {
            DBGetNewsSubjectToEnablementMap dbMeth = new DBGetNewsSubjectToEnablementMap(_dataAccess);
            dbMeth.Run(attribute);
        }

        /// <summary>
        /// Takes the same login session key and token pair as `RtsAttachLoginSession` and unboxes
        /// the result to bool.
        /// </summary>
        public bool IsPasswordChangeNeeded(int sessionID, Guid sessionToken)
        {
            DBGetPasswordChangeNeeded dbMeth = new DBGetPasswordChangeNeeded(_dataAccess);
            DBGetPasswordChangeNeeded.Input input = new DBGetPasswordChangeNeeded.Input();
            input.LoginSessionKey = sessionID;
            input.LoginSessionToken = sessionToken;
            dbMeth.Run(input);
            return ((bool)dbMeth.Result);
        }

        /// <summary>
        /// All five values go into the input's constructor. `completedDateTime` may be null and is
        /// passed through without change.
        /// </summary>
        public void UpdateRetransmissionStatusCode(int retransmissionRequestKey, int qpSystemKey, RetransmissionStatusCode code, DateTime? completedDateTime, string result)
        {
            DBUpdateRetransmissionStatus dbMeth = new DBUpdateRetransmissionStatus(_dataAccess);
            DBUpdateRetransmissionStatus.Input input = new DBUpdateRetransmissionStatus.Input(retransmissionRequestKey, qpSystemKey, code, completedDateTime, result);
            dbMeth.Run(input);
        }

        /// <summary>
        /// The key and price go into the input's constructor, and nothing is returned.
        /// </summary>
        public void UpdateLastDerivedFromInstrumentPrice(int instrumentKey, decimal lastDerivedFromInstrumentPrice)
        {
            DBUpdateLastDerivedFromInstrumentPrice dbMeth = new DBUpdateLastDerivedFromInstrumentPrice(_dataAccess);
            DBUpdateLastDerivedFromInstrumentPrice.Input input = new DBUpdateLastDerivedFromInstrumentPrice.Input(instrumentKey, lastDerivedFromInstrumentPrice);
            dbMeth.Run(input);
        }

        /// <summary>
        /// When the caller omits `requestorId`, it is `int.MinValue`, and that value is passed on
        /// unchanged to the wrapper.
        /// </summary>
        public string UpdateContributorAdjustmentParameters(int contributorKey, int entityKey, int metadataType, string adjustmentParameters, string userName, int requestorId = int.MinValue)
        {
            // The values go to the wrapper's constructor instead of an input object, which is why
            // `Run` gets null below.
            DBUpdateContributorSymbolPrefixParameter dbMeth = new DBUpdateContributorSymbolPrefixParameter(_dataAccess, contributorKey, entityKey, adjustmentParameters, userName, requestorId);
            dbMeth.Run(null);
            // The result is turned into text with `ToString`, so a result that is not a string is
            // returned as its string form.
            return dbMeth.Result.ToString();
        }


        /// <summary>
        /// Updates prefix file configuration in database
        /// </summary>
        public void UpdatePrefixFileConfiguration(String configurationXml)
        {
            // Calls the named procedure directly with one parameter holding the whole
            // configuration XML. No wrapper is used and no result is read.
            _dataAccess.ExecuteNonQuery(
                "dbo.TPM_PrefixFileConfiguration_UPD",
                new SqlParameter("@PrefixFileConfiguration", configurationXml));
        }

        /// <summary>
        /// Updates the session label vintage through a direct procedure call, like
        /// `UpdatePrefixFileConfiguration`. The byte is sent as the only parameter.
        /// </summary>
        public void UpdateSessionLabelVintage(byte vintage)
        {
            _dataAccess.ExecuteNonQuery(
                "dbo.TPM_SessionLabelVintage_UPD",
                new SqlParameter("@Vintage", vintage));
        }

        /// <summary>
        /// The lead option commodity key goes into the input's constructor. Nothing is returned.
        /// </summary>
        public void TimeBasedWindowing(int leadOptionCommodityKey)
        {
            DBDoWindowing dbMeth = new DBDoWindowing(_dataAccess);
            DBDoWindowing.Input input = new DBDoWindowing.Input(leadOptionCommodityKey);
            dbMeth.Run(input);
        }

        /// <summary>
        /// Hardware name and system alias go into the input's constructor, and the result is
        /// returned through `ToString`.
        /// </summary>
        public string GetParserConfigFlags(string hardwareName, string systemAlias)
        {
            DBGetParserConfigFlags dbMeth = new DBGetParserConfigFlags(_dataAccess);
            DBGetParserConfigFlags.Input input = new DBGetParserConfigFlags.Input(hardwareName, systemAlias);
            dbMeth.Run(input);
            return dbMeth.Result.ToString();
        }

        /// <summary>
        /// Same inputs and result handling as `GetParserConfigFlags`, but with the sections
        /// wrapper.
        /// </summary>
        public string GetParserConfigSections(string hardwareName, string systemAlias)
        {
            DBGetParserConfigSections dbMeth = new DBGetParserConfigSections(_dataAccess);
            DBGetParserConfigSections.Input input = new DBGetParserConfigSections.Input(hardwareName, systemAlias);
            dbMeth.Run(input);
            return dbMeth.Result.ToString();
        }

        /// <summary>
        /// The unsigned 64-bit volume goes into the input's constructor unchanged. How it is stored
        /// is up to the wrapper.
        /// </summary>
        public void SetCommodityVolume(int tickerPlantCommodityKey, ulong volume)
        {
            DBSetCommodityVolume dbMeth = new DBSetCommodityVolume(_dataAccess);
            DBSetCommodityVolume.Input input = new DBSetCommodityVolume.Input(tickerPlantCommodityKey, volume);
            dbMeth.Run(input);
        }

        /// <summary>
        /// The unsigned volume and the signed settlement are packed into one input. Nothing is
        /// returned.
        /// </summary>
        public void SetInstrumentVolumeSettlement(int instrumentKey, ulong volume, long settlement)
        {
            DBSetInstrumentVolume dbMeth = new DBSetInstrumentVolume(_dataAccess);
            DBSetInstrumentVolume.Input input = new DBSetInstrumentVolume.Input(instrumentKey, volume, settlement);
            dbMeth.Run(input);
        }

        /// <summary>
        /// Returns the batch plus the last cycled number and object type through out parameters.
        /// </summary>
        public CyclingObject[] GetCyclingBatch(int qpSystemKey, int batchSize, 
            out int lastCycledNumber, out ObjectType lastCycledObjectType)
        {
            DBGetCyclingBatch dbMeth = new DBGetCyclingBatch(_dataAccess);
            DBGetCyclingBatch.Input input = new DBGetCyclingBatch.Input(qpSystemKey, batchSize);
            // Uses the wrapper's `Execute` instead of `Run` and `Result`. The two out values are
            // filled by that call, and the returned collection is turned into an array.
            var cycledObjects = dbMeth.Execute(input, out lastCycledNumber, out lastCycledObjectType);
            return cycledObjects.ToArray();
        }
        /// <summary>
        /// Enable or disable the database.
        /// </summary>
        /// <param name="expectedIsDisabledState">Expect the database to be in this enabled/disabled state before performing the action.<br/>
        /// Set to true to expect database disabled state, false to expect database enabled state to perform the action.</param>
        /// <param name="userName">User name performing this action (for audit purposes)</param>
        /// <param name="reason">Reason for changing enabled/disabled state</param>
        public bool EnableDisableDatabase(bool expectedIsDisabledState, String userName, String reason)
        {
            // The expected current state, user name and reason all go into one input. The result
            // is unboxed to bool.
            DBEnableDisableDatabase dbMeth = new DBEnableDisableDatabase(_dataAccess);
            DBEnableDisableDatabase.Input input = new DBEnableDisableDatabase.Input(expectedIsDisabledState, userName, reason);
            dbMeth.Run(input);
            return (bool)dbMeth.Result;
        }

        /// <summary>
        /// Force enable the database.
        /// </summary>
        /// <param name="userName">User name performing this action (for audit purposes)</param>
        public bool ForceEnableDatabase(String userName)
        {
            // The user name is the bare input, with no expected-state value. The result is unboxed
            // to bool.
            var dbMeth = new DBForceEnableDatabase(_dataAccess);
            dbMeth.Run(userName);
            return (bool)dbMeth.Result;
        }

        /// <summary>
        /// Takes no parameters, so `Run` gets null. The result is cast to string.
        /// </summary>
        public string GetSegmentsConfiguration()
        {
            var dbMeth = new DBGetSegmentsConfiguration(_dataAccess);
            dbMeth.Run(null);
            return (string) dbMeth.Result;
        }

        #region Public structures

        /// <summary>
        ///   GetAccountStatus2 output
        /// </summary>
        public struct AccountStatusOutput2
        {
            /// <summary>
            /// Both statuses are nullable, so a missing seat or user status stays null rather than
            /// becoming 0.
            /// </summary>
            public Nullable<short> SeatAccountStatus;
            public Nullable<short> UserAccountStatus;

            public AccountStatusOutput2(DBGetAccountStatus2.AccountStatusOutput accStatus)
            {
                SeatAccountStatus = accStatus.SeatAccountStatus;
                UserAccountStatus = accStatus.UserAccountStatus;
            }
        }

        /// <summary>
        ///   GetPassword output
        /// </summary>
        public struct PwdOutput
        {
            /// <summary>
            /// Copies the four fields of the wrapper's password output one to one. The hash and
            /// salt are the same kind of values `ChangePassword` accepts.
            /// </summary>
            public int UserKey;
            public string PasswordHash;
            public string PasswordSalt;
            public bool IsPasswordChangeNeeded;

            public PwdOutput(DBGetPassword.PwdOutput pwd)
            {
                UserKey = pwd.UserKey;
                PasswordHash = pwd.PasswordHash;
                PasswordSalt = pwd.PasswordSalt;
                IsPasswordChangeNeeded = pwd.IsPasswordChangeNeeded;
            }
        }

        /// <summary>
        ///   GetPasswordInfo output
        /// </summary>
        public struct PasswordInfoOutput
        {
            /// <summary>
            /// Holds everything from `DBGetPasswordInfo`: the stored hash and salt, the same rule
            /// fields as `PasswordRequirementsOutput`, and the history.
            /// </summary>
            public int UserKey;
            public string PasswordHash;
            public string PasswordSalt;
            public NullableInt32 ExpirationWithoutChangeDays;
            public NullableInt32 MaximumTimesUsable;
            public NullableInt32 MinimumNumberOfAlphaCharacters;
            public NullableInt32 MinimumNumberOfNumericCharacters;
            public NullableInt32 MinimumNumberOfCharacters;
            public IEnumerable PasswordHistory;

            public PasswordInfoOutput(DBGetPasswordInfo.PwdOutput pwd)
            {
                UserKey = pwd.UserKey;
                PasswordHash = pwd.PasswordHash;
                PasswordSalt = pwd.PasswordSalt;
                ExpirationWithoutChangeDays = pwd.ExpirationWithoutChangeDays;
                MaximumTimesUsable = pwd.MaximumTimesUsable;
                MinimumNumberOfAlphaCharacters = pwd.MinimumNumberOfAlphaCharacters;
                MinimumNumberOfNumericCharacters = pwd.MinimumNumberOfNumericCharacters;
                MinimumNumberOfCharacters = pwd.MinimumNumberOfCharacters;
                // The history is stored as the array returned by `ToArray` and exposed through the
                // non-generic `IEnumerable`, so callers must cast its elements.
                PasswordHistory = pwd.PasswordHistory.ToArray();
            }
        }

        /// <summary>
        ///   GetPasswordRequirements2 output
        /// </summary>
        public struct PasswordRequirementsOutput
        {
            /// <summary>
            /// Each rule is a `NullableInt32`, so a rule with no value stays null instead of
            /// becoming 0.
            /// </summary>
            public NullableInt32 ExpirationWithoutChangeDays;
            public NullableInt32 MaximumTimesUsable;
            public NullableInt32 MinimumNumberOfAlphaCharacters;
            public NullableInt32 MinimumNumberOfNumericCharacters;
            public NullableInt32 MinimumNumberOfCharacters;

            public PasswordRequirementsOutput(DBGetPasswordRequirements2.PasswordRequirementsOutput pwdRequirementsOutput)
            {
                ExpirationWithoutChangeDays = pwdRequirementsOutput.ExpirationWithoutChangeDays;
                MaximumTimesUsable = pwdRequirementsOutput.MaximumTimesUsable;
                MinimumNumberOfAlphaCharacters = pwdRequirementsOutput.MinimumNumberOfAlphaCharacters;
                MinimumNumberOfNumericCharacters = pwdRequirementsOutput.MinimumNumberOfNumericCharacters;
                MinimumNumberOfCharacters = pwdRequirementsOutput.MinimumNumberOfCharacters;
            }
        }

        /// <summary>
        ///   GetActiveInstruments element
        /// </summary>
        public struct InstrumentInfo
        {
            // Fields
            public int InstrumentId;
            /// <summary>
            /// Element type of the array returned by `GetActiveInstruments`. It holds only an id
            /// and a name.
            /// </summary>
            public string InstrumentName;
        }

        /// <summary>
        /// GetPasswordHistory element.
        /// </summary>
        public struct PasswordInfo
{
            /// <summary>
            /// The key that `ReusePassword` takes as `passwordHistoryKey` to select this record.
            /// </summary>
            public int PasswordHistoryKey;
            public string Salt;
            public string Hash;
            public int NumberTimesUsed;
        }

        #endregion
    }
}
