/*
 * Configures the shared provisioning key lookup base with dbo.PRV_ProvisioningKeyBySystem and one
 * parameter name, @SystemKey.
 */
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server
{
	public class DBProvisioningKeyBySystem : DBGetProvisioningKey
	{
		public DBProvisioningKeyBySystem(IDataAccess dataAccess)
			: base(dataAccess, @"dbo.PRV_ProvisioningKeyBySystem", new string[] { @"@SystemKey" })
		{
		}
	}
}
