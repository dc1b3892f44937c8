/*
 * Fetches component configuration through dbo.PRV_ComponentConfiguration. Its parameters come from
 * DBSelectConfigurationStoredProcedure, and the whole reader is handed to ReaderHelpers.Read to
 * build the result.
 */
using System.Data;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBComponentConfigForProvisioning : DBSelectConfigurationStoredProcedure
	{
		public DBComponentConfigForProvisioning(IDataAccess dataAccess) : base(dataAccess) {}

		protected override string cmdName
		{
			get
			{
				return "dbo.PRV_ComponentConfiguration";
			}
		}

		protected override object checkResult(IDataReader reader)
		{
			return ReaderHelpers.Read(reader);
		}
	}
}
