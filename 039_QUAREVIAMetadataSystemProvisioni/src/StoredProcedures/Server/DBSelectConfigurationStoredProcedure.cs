using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	/// <summary>
	/// Base class for storeg procedures returning configuration.
	/// </summary>
	public abstract class DBSelectConfigurationStoredProcedure : DBCursorStoredProcedure
	{
		/// <summary>
		/// Constructor from base class.
		/// </summary>
		/// <param name="dataAccess"></param>
		public DBSelectConfigurationStoredProcedure(IDataAccess dataAccess) : base(dataAccess)
		{
			
		}

		/// <summary>
		/// Name of the parameter in SP.
		/// </summary>
		private const string _inParamName = @"@ProvisioningKey";

		/// <summary>
		/// Fills parameter with provided provision key.
		/// </summary>
		/// <param name="inputData">The provision key</param>
		/// <returns>Parameters array for the stored procedure.</returns>
		protected override SqlParameter[] getParameters(object inputData)
		{
			// Input must be a boxed int; any other type makes this cast throw.
			int provisionKey = (int)inputData;
			SqlParameter prmInProvisionKey = new SqlParameter(_inParamName, SqlDbType.Int);
			prmInProvisionKey.Value = provisionKey;
			prmInProvisionKey.Direction = ParameterDirection.Input;
			return new SqlParameter[] { prmInProvisionKey };
		}
	}
}
