/*
 * Reads parser configuration flags for a hardware name and system alias from
 * dbo.PRV_GetParserConfigFlags and returns them as a string. Run does not use the base execution
 * path: it builds the parameters itself, takes the scalar result of ExecuteScalar and stores its
 * string form with SetResult.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBGetParserConfigFlags : DBParameterReturnStoredProcedure
	{
		public DBGetParserConfigFlags(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		protected override string cmdName { get { return "dbo.PRV_GetParserConfigFlags"; } }

		protected override SqlParameter[] getParameters(object inputData)
		{
			Input input = (Input)inputData;

			// The return-value parameter starts at -1, but Run reads only the scalar result.
			SqlParameter pReturn = new SqlParameter("@ReturnValue", SqlDbType.Int);
			pReturn.Direction = ParameterDirection.ReturnValue;
			pReturn.Value = -1;

			SqlParameter hostName = new SqlParameter("@HardwareName", SqlDbType.VarChar, 40);
			hostName.Value = input.HardwareName;

			SqlParameter systemAlias = new SqlParameter("@SystemAlias", SqlDbType.VarChar, 256);
			systemAlias.Value = input.SystemAlias;

			return new SqlParameter[] { hostName , systemAlias,
											pReturn
											
			};
		}

		public override void Run(object inputData)
		{
			SqlParameter[] parameters = this.getParameters(inputData);

			var returnedValue = DataAccess.ExecuteScalar(cmdName, parameters);

			this.SetResult(GetResultAsString(returnedValue));
		}

		/// <summary>
		/// A null scalar becomes an empty string. Anything else goes through ToString, so a numeric
		/// result such as 5 becomes "5".
		/// </summary>
		protected static string GetResultAsString(object returned)
		{
			if ( returned == null )
			{
				return string.Empty;
			}

			return returned.ToString();
		}

		public class Input
		{
			public string HardwareName;
			public string SystemAlias;

			public Input( string hardwareName, string systemAlias )
			{
				HardwareName = hardwareName;
				SystemAlias = systemAlias;
			}
		}
	}
}
