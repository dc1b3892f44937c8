/*
 * Lists a user's login sessions on a system. getParameters sends the user key, the system key and
 * a bit flag. checkResult reads every row into a LoginSessionDescriptor, collects them in a list
 * and copies the list into the Output array.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  internal class DBGetLoginSessions : DBCursorStoredProcedure
  {
    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetLoginSessions";
      }
    }

    public DBGetLoginSessions(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      DBGetLoginSessions.Input input = (DBGetLoginSessions.Input) inputData;
      SqlParameter sqlParameter1 = new SqlParameter("@QUAREVIAUserKey", SqlDbType.Int);
      sqlParameter1.Value = input.QUAREVIAUserKey;
      SqlParameter sqlParameter2 = new SqlParameter("@SystemKey", SqlDbType.Int);
      sqlParameter2.Value = input.SystemKey;
      SqlParameter sqlParameter3 = new SqlParameter("@SystemSessions", SqlDbType.Bit);
      // The bool is sent as a Bit parameter, so true becomes 1 and false becomes 0.
      sqlParameter3.Value = input.SystemSessions;
      return new SqlParameter[3]
      {
        sqlParameter1,
        sqlParameter2,
        sqlParameter3
      };
    }

    protected override object checkResult(IDataReader reader)
    {
      DBGetLoginSessions.Output output = new DBGetLoginSessions.Output();
      // A null reader yields an Output whose LoginSessions is null, while an empty result set
      // yields an empty array.
      if (reader == null)
        return output;
      ArrayList arrayList = new ArrayList();
      while (reader.Read())
      {
        LoginSessionDescriptor loginSessionDescriptor = new LoginSessionDescriptor();
        // LoginSessionKey and LoginDateTime are unboxed directly and throw on NULL. MachineName
        // uses as string, so NULL becomes null.
        loginSessionDescriptor.LoginSessionKey = (int) reader["LoginSessionKey"];
        loginSessionDescriptor.LoginDateTime = (DateTime) reader["LoginDateTime"];
        loginSessionDescriptor.MachineName = reader["MachineName"] as string;
        arrayList.Add(loginSessionDescriptor);
      }
      // The reader is closed here, before the base Run disposes it.
      reader.Close();
      // The array is sized from the list count, so its length equals the number of rows read, in
      // reader order.
      output.LoginSessions = new LoginSessionDescriptor[arrayList.Count];
      arrayList.CopyTo(output.LoginSessions);
      return output;
    }

    internal class Input
    {
      public int QUAREVIAUserKey;
      public int SystemKey;
      public bool SystemSessions;
    }

    internal class Output
    {
      public LoginSessionDescriptor[] LoginSessions;
    }
  }
}
