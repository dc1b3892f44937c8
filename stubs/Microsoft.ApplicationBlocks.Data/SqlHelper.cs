// Stand-in for the Data Access Application Block's SqlHelper (Microsoft.ApplicationBlocks.Data):
// runs a command against SQL Server through System.Data.SqlClient and hands back a reader, the
// number of rows affected or the first value of the result.

using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    /// <summary>
    /// Runs SQL commands and stored procedures over System.Data.SqlClient.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Opens a connection, runs the command and returns its reader. The reader owns the
        /// connection: disposing the reader closes it.
        /// </summary>
        /// <param name="connectionString">The SQL Server connection string.</param>
        /// <param name="commandType">A stored procedure or SQL text.</param>
        /// <param name="commandText">The procedure name or the SQL text.</param>
        /// <param name="commandParameters">The parameters of the command.</param>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText,
            params SqlParameter[] commandParameters)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }
            var connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                using (SqlCommand command = createCommand(connection, commandType, commandText, commandParameters))
                {
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    // The parameters are detached so the caller may use them in another command.
                    command.Parameters.Clear();
                    return reader;
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs the command on the given connection and returns the number of rows affected. A
        /// closed connection is opened for the call and closed again.
        /// </summary>
        public static int ExecuteNonQuery(SqlConnection connection, CommandType commandType, string commandText,
            params SqlParameter[] commandParameters)
        {
            return execute(connection, commandType, commandText, commandParameters, command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the command on the given connection and returns the first column of the first row
        /// of its result. A closed connection is opened for the call and closed again.
        /// </summary>
        public static object ExecuteScalar(SqlConnection connection, CommandType commandType, string commandText,
            params SqlParameter[] commandParameters)
        {
            return execute(connection, commandType, commandText, commandParameters, command => command.ExecuteScalar());
        }

        private static T execute<T>(SqlConnection connection, CommandType commandType, string commandText,
            SqlParameter[] commandParameters, Func<SqlCommand, T> run)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            bool openedHere = connection.State != ConnectionState.Open;
            if (openedHere)
            {
                connection.Open();
            }
            try
            {
                using (SqlCommand command = createCommand(connection, commandType, commandText, commandParameters))
                {
                    T result = run(command);
                    command.Parameters.Clear();
                    return result;
                }
            }
            finally
            {
                if (openedHere)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// A command on an open connection with the parameters attached. An input parameter whose
        /// value is null is sent as DBNull, which SqlClient requires for a SQL NULL.
        /// </summary>
        private static SqlCommand createCommand(SqlConnection connection, CommandType commandType, string commandText,
            SqlParameter[] commandParameters)
        {
            if (string.IsNullOrEmpty(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }
            var command = new SqlCommand(commandText, connection) { CommandType = commandType };
            if (commandParameters != null)
            {
                foreach (SqlParameter parameter in commandParameters)
                {
                    if (parameter == null)
                    {
                        continue;
                    }
                    if ((parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
                        && parameter.Value == null)
                    {
                        parameter.Value = DBNull.Value;
                    }
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }
    }
}
