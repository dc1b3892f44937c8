/*
 * Configures the provisioning key lookup base with dbo.PRV_ProvisioningKeyByUserSystemType and two
 * parameter names, @SystemKey then @QUAREVIAUserKey, in that order.
 */
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	public class DBProvisioningKeyByUserSystemType : DBGetProvisioningKey
	{
		public DBProvisioningKeyByUserSystemType(IDataAccess dataAccess)
			: base(dataAccess, @"dbo.PRV_ProvisioningKeyByUserSystemType", new string[] { @"@SystemKey", @"@QUAREVIAUserKey" })
		{ }
	}
}
