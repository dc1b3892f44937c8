/*
 * Lists the subscriber databases for a catalog's user publication through dbo.PRV_ListSubscribers.
 * getParameters builds the publication name from Input.Catalog. checkResult turns each row into a
 * DatabaseInfo and adds it to Output.DatabaseList.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBListSubscribers : DBCursorStoredProcedure
    {
        protected override string cmdName
        {
            get { return "dbo.PRV_ListSubscribers"; }
        }

        public DBListSubscribers(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess)
            : base(dataAccess)
        {
        }

        protected override SqlParameter[] getParameters(Object inputData)
        {
            Input input = (Input)inputData;
            //@PublicationName = 'Users' + input.Catalog
            SqlParameter publicationName = new SqlParameter("@PublicationName", global::System.Data.SqlDbType.NVarChar);
            publicationName.Direction = global::System.Data.ParameterDirection.Input;
            // For Catalog "Sales" this sends "UsersSales"; a null Catalog concatenates as empty
            // and sends just "Users".
            publicationName.Value = "Users" + input.Catalog;

            return new SqlParameter[] { publicationName };
        }

        protected override Object checkResult(global::System.Data.IDataReader reader)
        {
            Output output = new Output();

            // A null reader yields an Output with an empty list, not null.
            if (reader == null)
                return output;

            // Ordinals are resolved once, before the loop; a missing column makes GetOrdinal throw
            // before any row is read.
            int ordinalCatalog = reader.GetOrdinal("Catalog");
            int ordinalLocationDescription = reader.GetOrdinal("LocationDescription");
            int ordinalLocationName = reader.GetOrdinal("LocationName");
            int ordinalServer = reader.GetOrdinal("Server");
            int ordinalIpAddress = reader.GetOrdinal("IpAddress");

            while (reader.Read())
            {
                DatabaseInfo databaseInfo = new DatabaseInfo();
                databaseInfo.Catalog = getString(reader, ordinalCatalog);
                databaseInfo.LocationDescription = getString(reader, ordinalLocationDescription);
                databaseInfo.LocationName = getString(reader, ordinalLocationName);
                databaseInfo.Server = getString(reader, ordinalServer);
                databaseInfo.IpAddress = getString(reader, ordinalIpAddress);
                output.DatabaseList.Add(databaseInfo);
            }
            return output;
        }

        /// <summary>
        /// Maps a NULL column to String.Empty, so each DatabaseInfo string filled here is non-null;
        /// otherwise GetString expects the column to hold a string.
        /// </summary>
        private static String getString(global::System.Data.IDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return String.Empty;
            }
            return reader.GetString(column);
        }

        public class Input
        {
            public String Catalog;
        }

        public class Output
        {
            /// <summary>
            /// Starts as an empty list, so checkResult can add to it directly and a result with no
            /// rows still gives a list.
            /// </summary>
            public List<DatabaseInfo> DatabaseList = new List<DatabaseInfo>();
        }
    }
}
