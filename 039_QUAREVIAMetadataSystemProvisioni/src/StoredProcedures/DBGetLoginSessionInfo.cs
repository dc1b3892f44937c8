/*
 * Resolves a login session key into the session's user, system, token and name details.
 * getParameters sends the key and creates eight output parameters held in fields. After execution,
 * extractResults reads those outputs into an Output with a ProvisioningEntityKeys block, so both
 * must run on the same instance, getParameters first. Error code -1 becomes a session-not-found
 * exception and the inactive-session code a session-not-active exception, both checked before the
 * base handling.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  public class DBGetLoginSessionInfo : DBParameterReturnStoredProcedure
  {
    /// <summary>
    /// Each field holds an output parameter whose value exists only after the procedure has run.
    /// </summary>
    private SqlParameter _quareviaUserKeyParameter;
    private SqlParameter _quareviaUserSystemTypeKeyParameter;
    private SqlParameter _loginSessionTokenParameter;
    private SqlParameter _systemKeyParameter;
    private SqlParameter _systemNameParameter;
    private SqlParameter _systemTypeCdParameter;
    private SqlParameter _versioningKeyParameter;
    private SqlParameter _userName;

    public DBGetLoginSessionInfo(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetLoginSessionInfo_1x19";
      }
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      DBGetLoginSessionInfo.Input input = (DBGetLoginSessionInfo.Input) inputData;
      // The login session key is the only input; every other parameter is an output.
      SqlParameter sqlParameter1 = new SqlParameter("@LoginSessionKey", SqlDbType.Int);
      sqlParameter1.Value = input.LoginSessionKey;
      this._systemKeyParameter = new SqlParameter("@SystemKey", SqlDbType.Int);
      this._systemKeyParameter.Direction = ParameterDirection.Output;
      this._quareviaUserKeyParameter = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);
      this._quareviaUserKeyParameter.Direction = ParameterDirection.Output;
      this._versioningKeyParameter = new SqlParameter("@VersioningKey", SqlDbType.Int);
      this._versioningKeyParameter.Direction = ParameterDirection.Output;
      this._loginSessionTokenParameter = new SqlParameter("@LoginSessionToken", SqlDbType.UniqueIdentifier);
      this._loginSessionTokenParameter.Direction = ParameterDirection.Output;
      this._systemTypeCdParameter = new SqlParameter("@SystemTypeCd", SqlDbType.SmallInt);
      this._systemTypeCdParameter.Direction = ParameterDirection.Output;
      this._quareviaUserSystemTypeKeyParameter = new SqlParameter("@QuareviaUserSystemTypeKey", SqlDbType.Int);
      this._quareviaUserSystemTypeKeyParameter.Direction = ParameterDirection.Output;
      // Output string parameters carry an explicit size (40 for the system name, 100 for the user
      // name), and returned values are cut to that size.
      this._systemNameParameter = new SqlParameter("@SystemName", SqlDbType.VarChar, 40);
      this._systemNameParameter.Direction = ParameterDirection.Output;
      this._userName = new SqlParameter("@UserName", SqlDbType.VarChar, 100);
      this._userName.Direction = ParameterDirection.Output;
      return new SqlParameter[9]
      {
        sqlParameter1,
        this._systemKeyParameter,
        this._quareviaUserKeyParameter,
        this._versioningKeyParameter,
        this._loginSessionTokenParameter,
        this._systemTypeCdParameter,
        this._quareviaUserSystemTypeKeyParameter,
        this._systemNameParameter,
        this._userName
      };
    }

    protected override void checkError(int nError)
    {
      // -1 is tested before the inactive-session code, and anything that matches neither is passed
      // to the base checkError.
      if (nError == -1)
        throw new SessionNotFoundException();
      if (nError == SESSION_NOT_ACTIVE)
        throw new SessionNotActiveException();
      base.checkError(nError);
    }

    protected override object extractResults()
    {
      // EntityKeys is filled through a nested initializer, which assigns members of the existing
      // EntityKeys value rather than creating a new one. The user key, system key, system type,
      // user system type key, token and system name are cast directly, so any of them coming back
      // as DBNull throws an InvalidCastException.
      return new DBGetLoginSessionInfo.Output()
      {
        EntityKeys = {
          UserKey = ((int) this._quareviaUserKeyParameter.Value),
          SystemKey = ((int) this._systemKeyParameter.Value),
          VersioningKey = NullableInt32.FromSqlValue(this._versioningKeyParameter.Value),
          SystemType = ((short) this._systemTypeCdParameter.Value),
          UserSystemTypeKey = ((int) this._quareviaUserSystemTypeKeyParameter.Value)
        },
        LoginSessionToken = ((Guid) this._loginSessionTokenParameter.Value),
        SystemName = ((string) this._systemNameParameter.Value),
        UserName = (this._userName.Value == DBNull.Value ? "" : (string) this._userName.Value)
      };
    }

    internal class Input
    {
      public int LoginSessionKey;
    }

    public class Output
    {
      public ProvisioningEntityKeys EntityKeys;
      public Guid LoginSessionToken;
      public string SystemName;
      public string UserName;
    }
  }
}
