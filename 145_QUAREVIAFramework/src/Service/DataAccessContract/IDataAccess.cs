namespace QUAREVIA.Framework.Service.DataAccessContract
{
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// Access to a SQL database through stored procedures and commands.
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>
        /// Connection string of the database.
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Runs a stored procedure and returns its rows.
        /// </summary>
        IDataReader ExecuteReader(string spName, DbParameter[] parameterValues = null, int? commandTimeout = null);

        /// <summary>
        /// Runs a command of the given type and returns its rows.
        /// </summary>
        IDataReader ExecuteReader(CommandType type, string sqlText, DbParameter[] parameterValues = null, int? commandTimeout = null);

        /// <summary>
        /// Runs a stored procedure and returns the number of rows affected.
        /// </summary>
        int ExecuteNonQuery(string spName, params DbParameter[] parameterValues);

        /// <summary>
        /// Runs a stored procedure and returns the first column of the first row.
        /// </summary>
        object ExecuteScalar(string spName, params DbParameter[] parameterValues);

        /// <summary>
        /// Creates a connection to the database.
        /// </summary>
        IDbConnection CreateConnection();

        /// <summary>
        /// Copies the rows of a table into a database table.
        /// </summary>
        void ExecuteBulkCopy(DataTable dataTable, string destinationTableName, int timeout = 0);

        /// <summary>
        /// Whether the database can be reached.
        /// </summary>
        bool IsDBConnected();
    }
}
