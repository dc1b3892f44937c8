/*
 * Configures the provisioning key lookup base with dbo.PRV_ProvisioningKeyBySystemType and one
 * parameter name, @SystemKey, as the by-system variant does.
 */
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	public class DBProvisioningKeyBySystemType : DBGetProvisioningKey
	{
		public DBProvisioningKeyBySystemType(IDataAccess dataAccess)
			: base(dataAccess, @"dbo.PRV_ProvisioningKeyBySystemType", new string[] { @"@SystemKey" })
		{ }
	}
}
