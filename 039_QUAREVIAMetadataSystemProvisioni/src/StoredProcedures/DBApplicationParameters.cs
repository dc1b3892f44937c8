/*
 * Reads the application parameters for one provisioning key from dbo.PRV_ApplicationParameters
 * into a name-to-value dictionary. getParameters turns the integer input into the single
 * @ProvisioningKey parameter, and checkResult walks the returned rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBApplicationParameters : DBCursorStoredProcedure
	{
		private const string _nameField = "Name";
		private const string _valueField = "ParameterValue";

		public DBApplicationParameters( IDataAccess dataAccess )
			: base( dataAccess )
		{
		}

		protected override string cmdName { get { return "dbo.PRV_ApplicationParameters"; } }

		/// <summary>
		/// inputData must be a boxed int; any other type fails the cast with InvalidCastException.
		/// </summary>
		protected override SqlParameter[] getParameters(object inputData)
		{
			SqlParameter procId = new SqlParameter("@ProvisioningKey", SqlDbType.Int);
			procId.Value = (int)inputData;
			procId.Direction = ParameterDirection.Input;

			return new[] { procId };
		}

		/// <summary>
		/// A null reader yields an empty dictionary. A repeated Name stops the read with
		/// QUAREVIAProvisioningDBException, so neither value is kept. Values are read through
		/// ReaderHelpers.GetField.
		/// </summary>
		protected override object checkResult(IDataReader reader)
		{
			var applicationParameters = new Dictionary<string, string>();

			while (reader != null && reader.Read())
			{
				string name = (string)reader[_nameField];
				if (applicationParameters.ContainsKey(name))
				{
					throw new QUAREVIAProvisioningDBException("Application parameter names are not unique.");
				}
				

				var value = ReaderHelpers.GetField(reader, _valueField);

				applicationParameters.Add(name, value);
			}

			return applicationParameters;
		}
	}
}
