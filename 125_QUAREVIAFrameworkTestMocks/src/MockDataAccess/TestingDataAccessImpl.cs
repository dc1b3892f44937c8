/*
 * IDataAccess implementation that runs commands against a real SQL Server through the Application
 * Blocks SqlHelper. Each call casts its DbParameter array to SqlParameter and substitutes an empty
 * array for null. SqlExceptions are logged with the command name and rethrown; ExecuteNonQuery has
 * one special case. The non-query, scalar and bulk-copy paths open their own connection through
 * createSqlConnection, which records whether the last open succeeded. IsDBConnected only returns
 * that flag, and the reader paths never update it because they hand SqlHelper the connection
 * string.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.DataAccessContract;
using Microsoft.ApplicationBlocks.Data;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// Data access that runs against a real SQL Server database.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TestingDataAccessImpl : IDataAccess
    {
        private readonly string _connectionString;
        /// <summary>
        /// False until the first connection attempt through createSqlConnection, and set only
        /// there.
        /// </summary>
        private bool _isLastTimeConnectionSuccessed;

        public TestingDataAccessImpl(string connStr)
        {
            _connectionString = connStr;
        }

        public string ConnectionString
        {
            get { return _connectionString; }
        }

        /// <summary>
        /// Runs spName as a stored procedure. SqlHelper opens the connection itself from the
        /// connection string, so this path bypasses createSqlConnection. Each parameter is cast, so
        /// a non-SqlParameter entry throws InvalidCastException.
        /// </summary>
        public IDataReader ExecuteReader(string spName, DbParameter[] parameterValues = null, int? commandTimeout = null)
        {
            try
            {
                return SqlHelper.ExecuteReader(_connectionString, CommandType.StoredProcedure, spName, 
                    parameterValues != null ? Array.ConvertAll(parameterValues, parameter => (SqlParameter)parameter) : new SqlParameter[0]);
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "Error occurred while executing stored procedure '{0}'", spName);
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above, but the caller chooses the command type, for example
        /// CommandType.Text for an SQL statement.
        /// </summary>
        public IDataReader ExecuteReader(CommandType type, string sqlText, DbParameter[] parameterValues = null, int? commandTimeout = null)
        {
            try
            {
                return SqlHelper.ExecuteReader(_connectionString, type, sqlText,
                    parameterValues != null ? Array.ConvertAll(parameterValues, parameter => (SqlParameter)parameter) : new SqlParameter[0]);
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "Error occurred while executing sql '{0}'", sqlText);
                throw;
            }
        }

        public int ExecuteNonQuery(string spName, DbParameter[] parameterValues)
        {
            try
            {
                // The connection is disposed when the using block ends, after SqlHelper has
                // returned the count.
                using (SqlConnection sqlConnection = createSqlConnection())
                {
                    return SqlHelper.ExecuteNonQuery(sqlConnection, 
                        CommandType.StoredProcedure, spName,
                        parameterValues != null ? Array.ConvertAll(parameterValues, parameter => (SqlParameter)parameter) : new SqlParameter[0]);
                }
            }
            catch (SqlException ex)
            {
                /* here is a little hack for STORY stories ...
                 * Sorry, but SqlHelper doesn't throw exceptions with message '{Message}'. Thus IsNoDataFound method gets false. Here I set my own error type */
                if (ex.Message.Contains("News_GetHeadlineKey_StoryKey failed with return code of -1: No HeadlineKey found."))
                {
                    // This error surfaces as NullReferenceException with the same message. It is
                    // not logged, and the SqlException is not attached as an inner exception.
                    throw new NullReferenceException(ex.Message);
                }
                
                Log.Error(ex, "Error occurred while executing stored procedure '{0}'", spName);

                throw;
            }
        }

        /// <summary>
        /// Executes a stored procedure and returns the first column of the first row of its result set.
        /// </summary>
        /// <param name="spName">The stored procedure name to execute</param>
        /// <param name="parameterValues">An array of SqlParamters that are to be passed to the stored procedure</param>
        /// <returns>The first column of the first row of the result set</returns>
        public object ExecuteScalar(string spName, DbParameter[] parameterValues)
        {
            try
            {
                using (SqlConnection sqlConnection = createSqlConnection())
                {
                    // Opens and disposes its own connection, the same as ExecuteNonQuery.
                    return SqlHelper.ExecuteScalar(sqlConnection, CommandType.StoredProcedure, spName, 
                        parameterValues != null ? Array.ConvertAll(parameterValues, parameter => (SqlParameter)parameter) : new SqlParameter[0]);
                }
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "Error occurred while executing stored procedure '{0}'", spName);

                throw;
            }
        }

        public IDbConnection CreateConnection()
        {
            // Returns a connection that is already open; the caller owns it and must dispose it.
            return createSqlConnection();
        }

        private SqlConnection createSqlConnection()
        {
            try
            {
                SqlConnection sqlConnection = new SqlConnection(_connectionString);
                sqlConnection.Open();
                // Set only after Open succeeds.
                _isLastTimeConnectionSuccessed = true;
                return sqlConnection;
            }
            catch (Exception)
            {
                // Any failure, including the constructor rejecting the connection string, clears
                // the flag before the exception propagates.
                _isLastTimeConnectionSuccessed = false;
                throw;
            }
            
        }


        public void ExecuteBulkCopy(DataTable dataTable, string destinationTableName, int timeout = 0)
        {
            // A negative timeout is rejected before any connection is opened.
            QUAREVIAUtils.VerifyArgument(timeout >= 0, "timeout shall not be less then zero");

            try
            {
                using (SqlConnection sqlConnection = createSqlConnection())
                {
                    var bulkCopy = new SqlBulkCopy(sqlConnection);

                    bulkCopy.DestinationTableName = destinationTableName;
                    // A timeout of 0 keeps SqlBulkCopy's default of 30 seconds, while a positive
                    // value replaces it.
                    bulkCopy.BulkCopyTimeout = timeout > 0 ? timeout : bulkCopy.BulkCopyTimeout;

                    bulkCopy.WriteToServer(dataTable);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catches every exception type, so argument and
                // copy errors are logged as well.
                Log.Error(ex, "Error occurred while executing bulk copy into table '{0}'", destinationTableName);
                throw;
            }
        }

        public bool IsDBConnected()
        {
            // Reflects only the most recent open attempt through createSqlConnection; nothing
            // checks the server again here.
            return _isLastTimeConnectionSuccessed;
        }
    }
}
