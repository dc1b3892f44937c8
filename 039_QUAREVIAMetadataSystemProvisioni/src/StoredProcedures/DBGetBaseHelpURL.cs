/*
 * Reads the help-page root URL from a stored procedure through a single output parameter.
 */
using System.Data;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
    class DBGetBaseHelpURL : DBParameterReturnStoredProcedure
    {
        protected override string cmdName { get { return "dbo.MAC_HelpFilesLocation"; } }
        private const int URL_SIZE = 512;

        /// <summary>
        /// Set by getParameters and read by extractResults, so parameters must be built on this
        /// instance before results are extracted; each build replaces the previous parameter.
        /// </summary>
        SqlParameter _baseHelpUrl;

        public DBGetBaseHelpURL(IDataAccess dataAccess) : base(dataAccess)
        {
        }

        protected override SqlParameter[] getParameters(object inputData)
        {
            // Output VarChar parameters need a size; 512 caps the length of the returned string.
            _baseHelpUrl = new SqlParameter("@HelpPageRootURL", SqlDbType.VarChar, URL_SIZE);
            _baseHelpUrl.Direction = ParameterDirection.Output;

            return new[] {_baseHelpUrl};
        }

        protected override object extractResults()
        {
            return _baseHelpUrl.Value;
        }
    }
}
