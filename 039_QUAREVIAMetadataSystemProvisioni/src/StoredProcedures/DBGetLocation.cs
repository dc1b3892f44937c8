/*
 * Looks up location details for a server name through a row-set procedure and returns them wrapped
 * in an Output. getParameters sends the server name as the only parameter. checkResult maps the
 * named columns of each row into a DatabaseInfo, turning NULL columns into empty strings.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  public class DBGetLocation : DBCursorStoredProcedure
  {
    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetLocation";
      }
    }

    public class Input
    {
      public string Server;
    }

    public class Output
    {
      public DatabaseInfo Location;
    }

    public DBGetLocation(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      DBGetLocation.Input input = (DBGetLocation.Input) inputData;
      SqlParameter sqlParameter = new SqlParameter("@Server", SqlDbType.VarChar);
      sqlParameter.Direction = ParameterDirection.Input;
      sqlParameter.Value = input.Server;
      return new SqlParameter[1]
      {
        sqlParameter
      };
    }

    protected override object checkResult(IDataReader reader)
    {
      DBGetLocation.Output output = new DBGetLocation.Output();
      // A null reader yields an Output whose Location is null.
      if (reader == null)
        return output;
      // The ordinals are resolved once before the loop, and GetOrdinal fails if the result set
      // lacks any of these four columns.
      int descriptionOrdinal = reader.GetOrdinal("LocationDescription");
      int nameOrdinal = reader.GetOrdinal("LocationName");
      int serverOrdinal = reader.GetOrdinal("Server");
      int ipAddressOrdinal = reader.GetOrdinal("IpAddress");
      while (reader.Read())
      {
        DatabaseInfo databaseInfo = new DatabaseInfo();
        // The procedure supplies no catalog, so Catalog is set to an empty string rather than left
        // null.
        databaseInfo.Catalog = string.Empty;
        databaseInfo.LocationDescription = DBGetLocation.getString(reader, descriptionOrdinal);
        databaseInfo.LocationName = DBGetLocation.getString(reader, nameOrdinal);
        databaseInfo.Server = DBGetLocation.getString(reader, serverOrdinal);
        databaseInfo.IpAddress = DBGetLocation.getString(reader, ipAddressOrdinal);
        // Each row overwrites Location, so with several rows the last one wins, and with no rows
        // Location stays null.
        output.Location = databaseInfo;
      }
      return output;
    }

    /// <summary>
    /// Turns NULL into string.Empty, so callers never see null for these four fields.
    /// </summary>
    private static string getString(IDataReader reader, int column)
    {
      if (reader.IsDBNull(column))
        return string.Empty;
      return reader.GetString(column);
    }
  }
}
