/*
 * Reads a system's legacy line color key and location key from two output parameters and returns
 * them as a string dictionary. getParameters keeps both output parameter objects in fields so that
 * extractResults can read their values after execution.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
  internal class DBGetColorLocationServiceInfo : DBParameterReturnStoredProcedure
  {
    private const string LEGACY_SERVICE_LEVEL_PARAM = "LegacyServiceLevel";
    private const string LEGACY_LINE_COLOR_PARAM = "LegacyLineColor";
    private SqlParameter _locationParameter;
    private SqlParameter _lineColorParameter;

    public DBGetColorLocationServiceInfo(IDataAccess dataAccess)
      : base(dataAccess)
    {
    }

    protected override string cmdName
    {
      get
      {
        return "dbo.PRV_GetColorLocationServiceInfo";
      }
    }

    protected override SqlParameter[] getParameters(object inputData)
    {
      SqlParameter sqlParameter1 = new SqlParameter("@SystemKey", SqlDbType.Int);
      // The input object is used directly as the system key value, with no wrapper type.
      sqlParameter1.Value = inputData;
      this._lineColorParameter = new SqlParameter("@LineColorKey", SqlDbType.Int);
      this._lineColorParameter.Direction = ParameterDirection.Output;
      this._locationParameter = new SqlParameter("@LocationKey", SqlDbType.Int);
      this._locationParameter.Direction = ParameterDirection.Output;
      return new SqlParameter[3]
      {
        sqlParameter1,
        this._lineColorParameter,
        this._locationParameter
      };
    }

    protected override object extractResults()
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      // ToString on DBNull yields an empty string, so a NULL output leaves its entry out. For
      // example, line color 5 and a NULL location give a dictionary holding only LegacyLineColor =
      // "5".
      string lineColor = this._lineColorParameter.Value.ToString();
      string location = this._locationParameter.Value.ToString();
      if (lineColor != "")
        dictionary.Add("LegacyLineColor", lineColor);
      // The location output is stored under the LegacyServiceLevel key.
      if (location != "")
        dictionary.Add("LegacyServiceLevel", location);
      return dictionary;
    }
  }
}
