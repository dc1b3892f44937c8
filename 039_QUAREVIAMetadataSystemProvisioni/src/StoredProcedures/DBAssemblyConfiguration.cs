/*
 * Loads a map from configuration name to assembly name through dbo.PRV_AssemblyConfiguration.
 * Parameters come from the DBSelectConfigurationStoredProcedure base, so only the row reading is
 * defined here.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	internal class DBAssemblyConfiguration : Server.DBSelectConfigurationStoredProcedure
	{
		private const string NAME_COLUMN = "Name", ASSEMBLY_NAME_COLUMN = "AssemblyName";

		public DBAssemblyConfiguration(IDataAccess dataAccess) : base(dataAccess) {}

		protected override string cmdName
		{
			get
			{
				return "dbo.PRV_AssemblyConfiguration";
			}
		}

		protected override object checkResult(IDataReader reader)
		{
			Dictionary<string, string> retVal = new Dictionary<string, string>();

			if (reader == null)
			{
				return retVal;
			}

			// Column ordinals are looked up once, before the loop, so each row is read by index.
			// GetOrdinal throws if either column is missing.
			int nameIdx = reader.GetOrdinal(NAME_COLUMN);
			int assemblyNameIdx = reader.GetOrdinal(ASSEMBLY_NAME_COLUMN);

			while (reader.Read()) 
			{
				string name = (string)reader[nameIdx];

				// A duplicate name stops the whole load with an exception that names the repeated
				// entry, instead of letting Dictionary.Add throw its own ArgumentException.
				if (retVal.ContainsKey(name))
				{
					throw new QUAREVIAProvisioningDBException(string.Format("Assembly name is not unique: {0}.", name));
				}
				string assemblyName = (string)reader[assemblyNameIdx];

				retVal.Add(name, assemblyName);
			}

			return retVal;
		}
	}
}
