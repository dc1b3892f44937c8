/*
 * Looks up a provisioning key by versioning key, using a procedure named
 * dbo.PRV_ProvisioningKeyByVersioning with the information type's name appended. It adds an
 * @ActualVersioningKey output to the base parameters. When the base result has a provisioning key,
 * it returns both keys as a ProvisioningAtVersioningInfo, and a null provisioning key gives a null
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.DB.Domain;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	public class DBProvisioningKeyByVersioning : DBGetProvisioningKey
	{
		public DBProvisioningKeyByVersioning(IDataAccess dataAccess, InformationType type)
			: base(dataAccess, @"dbo.PRV_ProvisioningKeyByVersioning" + type.ToString(), new string[] { @"@VersioningKey" })
		{
			// The base constructor has already run with the derived name by this point. Types not
			// listed in ProvisioningKeys.VersioningInformationTypes then fail construction with an
			// ArgumentException.
			if (Array.IndexOf(ProvisioningKeys.VersioningInformationTypes, type) == -1)
			{
				throw new ArgumentException(string.Format("Invalid information type is passed in request for version-related provisioning key: {0}", type), "type");
			}
		}

		private const string ACTUAL_VERSION_PARAMETER_NAME = @"@ActualVersioningKey";

		private SqlParameter _actualVersion;
		
		protected override SqlParameter[] getParameters(object inputData)
		{
			var parameters = new List<SqlParameter>(base.getParameters (inputData));
			_actualVersion = new SqlParameter(ACTUAL_VERSION_PARAMETER_NAME, SqlDbType.Int);
			_actualVersion.Direction = ParameterDirection.Output;
			parameters.Add(_actualVersion);
			return parameters.ToArray();
		}

		protected override object extractResults()
		{
			NullableInt32 provisioningKey = (NullableInt32)base.extractResults();

			if(provisioningKey.IsNull)
			{
				return null;
			}

			int actualVersioningKey = (int)_actualVersion.Value;

			return new ProvisioningAtVersioningInfo(provisioningKey.Value, actualVersioningKey);
		}
	}
}
