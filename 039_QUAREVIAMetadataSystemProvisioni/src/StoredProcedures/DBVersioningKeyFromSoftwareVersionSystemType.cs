/*
 * Looks up the versioning key for a software version on a given system by calling
 * dbo.PRV_GetVersioningKeyFromSoftwareVersionSystemType through the return-value base.
 * getParameters keeps both the input and the @VersioningKey output parameter in fields. checkError
 * needs the system key for its exception, and extractResults reads the output afterwards. The
 * result is the boxed key, or null when the procedure returns NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBVersioningKeyFromSoftwareVersionSystemType : DBParameterReturnStoredProcedure
	{
		private SqlParameter _versioningKeyParameter;
		private Input _inputData;

		protected override string cmdName
		{
			get { return "dbo.PRV_GetVersioningKeyFromSoftwareVersionSystemType"; }
		}

		public DBVersioningKeyFromSoftwareVersionSystemType(IDataAccess dataAccess)
			: base(dataAccess)
		{
		}

		internal class Input
		{
			public string SoftwareVersion;
			public int SystemKey;
		}

		protected override SqlParameter[] getParameters(object inputData)
		{
			_inputData = (Input)inputData;
			SqlParameter prmSoftwareVersion = new SqlParameter(@"@SoftwareVersion", SqlDbType.VarChar);
			prmSoftwareVersion.Value = _inputData.SoftwareVersion;
			SqlParameter prmSystemKey = new SqlParameter(@"@SystemKey", SqlDbType.Int);
			prmSystemKey.Value = _inputData.SystemKey;
			_versioningKeyParameter = new SqlParameter(@"@VersioningKey", SqlDbType.Int);
			_versioningKeyParameter.Direction = ParameterDirection.Output;

			return new SqlParameter[] { prmSoftwareVersion, prmSystemKey, _versioningKeyParameter };
		}

		protected override void checkError(int nError)
		{
			// The system-not-found code is handled before the base so that the exception carries
			// the requested system key.
			if (nError == SYSTEM_NOT_FOUND)
			{
				throw new SystemNotFoundException(_inputData.SystemKey);
			}

			base.checkError(nError);
		}

		protected override object extractResults()
		{
			if (_versioningKeyParameter.Value != DBNull.Value)
				return _versioningKeyParameter.Value;
			return null;
		}
	}
}
