/*
 * Asks dbo.PRV_IsVersionReachable whether the proposed version can be reached from the current
 * one, passing both versioning keys.
 */
using System.Data.SqlClient;

using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    class DBIsVersionReachable : DBParameterReturnStoredProcedure
    {
        internal class Input
        {
            public int CurrentVersioningKey;
            public int ProposedVersioningKey;
        }

        protected override string cmdName
        {
            get { return "dbo.PRV_IsVersionReachable"; }
        }

        public DBIsVersionReachable (QUAREVIA.Framework.Service.DataAccessContract.IDataAccess dataAccess)
            :   base(dataAccess)
        {
        }

        protected override SqlParameter[] getParameters(object inputData)
        {
            Input input = (Input)inputData;

            // Parameter types are inferred from the int values.
            return new SqlParameter[] { 
                new SqlParameter("@CurrentVersioningKey",  input.CurrentVersioningKey), 
                new SqlParameter("@ProposedVersioningKey", input.ProposedVersioningKey) };
        }

        /// <summary>
        /// The answer is the return code itself: 0 sets false and 1 sets true through SetResult,
        /// with no output parameter involved; any other code goes to the base check.
        /// </summary>
        protected override void checkError(int nError)
        {
            switch (nError)
            {
                case 0: SetResult(false);
                    break;

                case 1: SetResult(true);
                    break;

                default:
                    base.checkError(nError);
                    break;
            }
        }
    }
}
