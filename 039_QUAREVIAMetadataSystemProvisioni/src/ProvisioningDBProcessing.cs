/*
 * Collects the provisioning keys that apply to one entity and packs them into a ProvisioningKeys
 * grid indexed by information type and storage level. Each storage level gets its own
 * stored-procedure wrapper, run against the shared IDataAccess. GetProvisioningKeys calls the four
 * lookup methods in a fixed sequence: system type, then versioning, then system, then user and
 * system. The versioning lookup runs once per versioning information type, and only when a
 * versioning key exists. Each lookup builds a fresh wrapper, runs it with an object array of keys
 * and casts its Result, so no query state is kept between calls.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.DB.Domain;
using QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures.Server;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB
{
    public class ProvisioningDBProcessing
    {
        /// <summary>
        /// Shared by every lookup method; the constructor sets it once and rejects null.
        /// </summary>
        protected IDataAccess _dataAccess;

        public ProvisioningDBProcessing(IDataAccess dataAccess)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataAccess, "dataAccess");

            _dataAccess = dataAccess;
        }

        /// <summary>
        /// actualVersioningKeysWithProvisioning is an output: the caller's dictionary gets one
        /// entry per versioning information type that has provisioning, and types with none are
        /// left untouched.
        /// </summary>
        public ProvisioningKeys GetProvisioningKeys(ProvisioningEntityKeys entityKeys,
                                                    Dictionary<InformationType, int> actualVersioningKeysWithProvisioning)
        {
            var result = new ProvisioningKeys();

            result[InformationType.Shared, StorageLevel.System] = ProvisioningKeyBySystemType(entityKeys.SystemKey);

            // Without a versioning key the Versioning level stays unset and the dictionary is not
            // written.
            if (entityKeys.VersioningKey.HasValue)
            {
                foreach (var informationType in ProvisioningKeys.VersioningInformationTypes)
                {
                    var provisioningByVersioning = ProvisioningKeyByVersioning(entityKeys.VersioningKey.Value, informationType);

                    // A null result means no provisioning for that type, so both the grid cell and
                    // the dictionary entry are skipped.
                    if (provisioningByVersioning != null)
                    {
                        result[informationType, StorageLevel.Versioning] = provisioningByVersioning.ProvisioningKey;
                        // The dictionary indexer overwrites an existing entry for the type rather
                        // than throwing on a duplicate.
                        actualVersioningKeysWithProvisioning[informationType] = provisioningByVersioning.ActualVersioningKey;
                    }
                }
            }

            result[InformationType.Shared, StorageLevel.PerSystem] = ProvisioningKeyBySystem(entityKeys.SystemKey);

            result[InformationType.Shared, StorageLevel.PerUserAndSystem] = 
                                                     ProvisioningKeyByUserSystemType(entityKeys.SystemKey, entityKeys.UserKey);

            return result;
        }

        public NullableInt32 ProvisioningKeyBySystemType(int systemKey)
        {
            var databaseParameters = new DBProvisioningKeyBySystemType(_dataAccess);

            object queryParameters = new object[] { systemKey };

            databaseParameters.Run(queryParameters);

            return (NullableInt32)databaseParameters.Result;
        }

        public ProvisioningAtVersioningInfo ProvisioningKeyByVersioning(int versioningKey,
                                                                        InformationType type)
        {
            var databaseParameters = new DBProvisioningKeyByVersioning(_dataAccess, type);

            databaseParameters.Run(new object[] { versioningKey });

            return (ProvisioningAtVersioningInfo)databaseParameters.Result;
        }

        /// <summary>
        /// The array is built systemKey first, then userKey; GetProvisioningKeys passes the
        /// arguments in that same order.
        /// </summary>
        public NullableInt32 ProvisioningKeyByUserSystemType(int systemKey, int userKey)
        {
            var databaseParameters = new DBProvisioningKeyByUserSystemType(_dataAccess);

            object queryParameters = new object[] { systemKey, userKey };

            databaseParameters.Run(queryParameters);

            return (NullableInt32)databaseParameters.Result;
        }

        public NullableInt32 ProvisioningKeyBySystem(int systemKey)
        {
            var databaseParameters = new DBProvisioningKeyBySystem(_dataAccess);

            object queryParameters = new object[] { systemKey };

            databaseParameters.Run(queryParameters);

            return (NullableInt32)databaseParameters.Result;
        }
    }
}
