/*
 * Calls the account status procedure for a user and a system, and returns the seat and user
 * account status codes read from two output parameters. getParameters keeps the input and both
 * output parameter objects in fields, and extractResults reads the values back from those same
 * objects. Both must therefore run on the same instance, getParameters first. The user-not-found
 * code becomes an invalid user name or password exception, and every other code goes to the base
 * check.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  public class DBGetAccountStatus2 : DBParameterReturnStoredProcedure
  {
    /// <summary>
    /// The output parameters are held here because their values exist only after execution, when
    /// extractResults reads them.
    /// </summary>
    private SqlParameter _seatAccountStatusParam;
    private SqlParameter _userAccountStatusParam;
    private DBGetAccountStatus2.InputData _inputData;

    public DBGetAccountStatus2(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetAccountStatus2";
      }
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      this._inputData = (DBGetAccountStatus2.InputData) inputData;
      SqlParameter sqlParameter1 = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);
      sqlParameter1.Direction = ParameterDirection.Input;
      sqlParameter1.Value = this._inputData.UserKey.ToSqlValue();
      SqlParameter sqlParameter2 = new SqlParameter("@SystemKey", SqlDbType.Int);
      sqlParameter2.Direction = ParameterDirection.Input;
      sqlParameter2.Value = this._inputData.SystemKey.ToSqlValue();
      SqlParameter sqlParameter3 = new SqlParameter("@SystemTypeCd", SqlDbType.SmallInt);
      sqlParameter3.Direction = ParameterDirection.Input;
      // SystemTypeCd is optional: a missing value is sent as DBNull, so null becomes a database
      // NULL and 3 is sent as 3.
      if (this._inputData.SystemTypeCd.HasValue)
        sqlParameter3.Value = this._inputData.SystemTypeCd.Value;
      else
        sqlParameter3.Value = DBNull.Value;
      // Both status outputs are SmallInt, which is why extractResults unboxes them as short.
      this._seatAccountStatusParam = new SqlParameter("@SeatAccountStatusCd", SqlDbType.SmallInt);
      this._seatAccountStatusParam.Direction = ParameterDirection.Output;
      this._userAccountStatusParam = new SqlParameter("@UserAccountStatusCd", SqlDbType.SmallInt);
      this._userAccountStatusParam.Direction = ParameterDirection.Output;
      return new SqlParameter[5]
      {
        sqlParameter1,
        sqlParameter2,
        sqlParameter3,
        this._seatAccountStatusParam,
        this._userAccountStatusParam
      };
    }

    protected override object extractResults()
    {
      DBGetAccountStatus2.AccountStatusOutput accountStatusOutput = new DBGetAccountStatus2.AccountStatusOutput();
      // Either output may come back as DBNull, and the matching property then stays null, so
      // callers must handle a missing status. For example, seat 2 and user NULL give
      // SeatAccountStatus 2 and UserAccountStatus null.
      if (this._userAccountStatusParam.Value != DBNull.Value)
        accountStatusOutput.UserAccountStatus = new short?((short) this._userAccountStatusParam.Value);
      if (this._seatAccountStatusParam.Value != DBNull.Value)
        accountStatusOutput.SeatAccountStatus = new short?((short) this._seatAccountStatusParam.Value);
      return accountStatusOutput;
    }

    protected override void checkError(int nError)
    {
      // Only this code is mapped here; every other code, including success, is passed to the base
      // checkError.
      if (nError == USER_NOT_FOUND)
        throw new QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions.InvalidUserNameOrPasswordException();
      base.checkError(nError);
    }

    public class AccountStatusOutput
    {
      public short? SeatAccountStatus;
      public short? UserAccountStatus;
    }

    internal class InputData
    {
      public NullableInt32 SystemKey;
      public short? SystemTypeCd;
      public NullableInt32 UserKey;
    }
  }
}
