/*
 * Reads the segments configuration XML from dbo.PRV_GetSegmentsConfiguration through a single
 * output parameter and stores it with SetResult.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	public class DBGetSegmentsConfiguration : DBStoredProcedure
	{
		private const string _cmdName = "dbo.PRV_GetSegmentsConfiguration";

		public DBGetSegmentsConfiguration(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		public override void Run(object inputData)
		{
			// A size of -1 declares VarChar(max), so the output has no fixed length limit. The
			// cast to string expects the procedure to assign this output.
			var returnValue = new SqlParameter("@ConfigurationXML", SqlDbType.VarChar, -1);
			returnValue.Direction = ParameterDirection.Output;

			DataAccess.ExecuteScalar(_cmdName, new SqlParameter[] { returnValue });
			SetResult((string) returnValue.Value);
		}
	}
}
