using System;
using System.Data.SqlClient;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions
{
    /// <summary>
    /// Tells errors raised on purpose by the provisioning stored procedures (user-defined SQL
    /// errors) from failures of the database itself.
    /// </summary>
    public static class UserSqlExceptionResolution
    {
        /// <summary>
        /// SQL Server numbers user-defined error messages from this value on.
        /// </summary>
        private const int FIRST_USER_DEFINED_ERROR_NUMBER = 50000;

        /// <summary>
        /// Returns a <see cref="ProvisioningException"/> carrying the procedure's message when
        /// <paramref name="exception"/> holds a user-defined error, or null when it does not, so
        /// that the caller wraps it as a database failure.
        /// </summary>
        public static Exception GetUserSqlException(SqlException exception)
        {
            if (exception == null)
            {
                return null;
            }

            foreach (SqlError error in exception.Errors)
            {
                if (error.Number >= FIRST_USER_DEFINED_ERROR_NUMBER)
                {
                    return new ProvisioningException(error.Message, exception);
                }
            }

            return null;
        }
    }
}
