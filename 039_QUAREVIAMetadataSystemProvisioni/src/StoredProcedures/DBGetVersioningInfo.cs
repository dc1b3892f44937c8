/*
 * Reads the minimum and optional software versions for a system and user from
 * dbo.PRV_GetVersioningInfo. checkResult expects two result sets and turns each into a list of
 * VersioningInfo with the same row reader. It throws if the second set is missing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    public class DBGetVersioningInfo : DBCursorStoredProcedure
    {
        internal class Input
        {
            public int SystemKey;
            public int UserKey;
        }

        public class Output
        {
            public List<QUAREVIA.Metadata.System.Provisioning.DB.Domain.VersioningInfo> MinimumVersions;
            public List<QUAREVIA.Metadata.System.Provisioning.DB.Domain.VersioningInfo> OptionalVersions;
        }

        protected override string cmdName
        {
            get { return "dbo.PRV_GetVersioningInfo"; }
        }

        public DBGetVersioningInfo(QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess)
            : base(dataAccess)
        {
        }

        /// <summary>
        /// The first set always fills MinimumVersions, even when empty. If NextResult finds no
        /// second set, QUAREVIAProvisioningDBException is thrown and no partial output is returned.
        /// </summary>
        protected override Object checkResult(IDataReader reader)
        {
            Output output = new Output();

            output.MinimumVersions = readVersions(reader);

            if (!reader.NextResult())
            {
                throw new QUAREVIAProvisioningDBException("Missing result");
            }

            output.OptionalVersions = readVersions(reader);

            return output;
        }

        /// <summary>
        /// Reads rows until the current set ends. Key, version and active flag are cast directly,
        /// while a NULL location or note leaves that property at its default.
        /// </summary>
        private static List<Domain.VersioningInfo> readVersions(IDataReader reader)
        {
            List<Domain.VersioningInfo> versions = new List<Domain.VersioningInfo>();

            while (reader.Read())
            {
                Domain.VersioningInfo ver = new Domain.VersioningInfo();

                ver.Key = (int)reader["VersioningKey"];
                ver.Version = (string)reader["SoftwareVersion"];
                ver.IsActive = (bool)reader["IsActive"];

                if (reader["SoftwareLocationPath"] != DBNull.Value)
                    ver.Location = (string)reader["SoftwareLocationPath"];

                if (reader["Note"] != DBNull.Value)          //NO_I18N
                    ver.Note = (string)reader["Note"];

                versions.Add(ver);
            }

            return versions;
        }

        protected override SqlParameter[] getParameters(Object inputData)
        {
            Input input = (Input)inputData;

            // The two-argument constructor infers the parameter type from the int value, so no
            // SqlDbType is given.
            SqlParameter parSysKey = new SqlParameter("@SystemKey",   input.SystemKey);
            SqlParameter parUserKey = new SqlParameter("@QUAREVIAUserKey", input.UserKey);

            return new SqlParameter[] { parSysKey, parUserKey };
        }
    }
}
