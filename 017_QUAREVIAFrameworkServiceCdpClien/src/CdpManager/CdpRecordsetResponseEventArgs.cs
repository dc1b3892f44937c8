using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    /// <summary>
    /// <see cref="EventArgs"/> class for holding recordset created as a result of a CDP query execution.
    /// </summary>
    internal sealed class CdpRecordsetResponseEventArgs : MatrixEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CdpRecordsetResponseEventArgs"/> class.
        /// </summary>
        /// <param name="recordset">The <see cref="ICdpRecordset"/> object to hold as a query response.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="recordset"/> is <see langword="null"/>.</exception>
        public CdpRecordsetResponseEventArgs(ICdpRecordset recordset)
        {
            // A successful response must carry a recordset; the exception overload covers
            // failures.
            QUAREVIAUtils.VerifyArgumentNotNull(recordset, "recordset");
            _recordset = recordset;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CdpRecordsetResponseEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The <see cref="Exception"/>.</param>
        public CdpRecordsetResponseEventArgs(Exception exception) : base(exception)
        {
        }


        #region Properties

        /// <summary>
        /// Gets the request response, otherwise generates <see cref="ApplicationException"/> exception.
        /// </summary>
        /// <value>The request response.</value>
        public ICdpRecordset Recordset
        {
            get
            {
                // CheckValid runs before returning, so reading Recordset on a failed response does
                // not give back the unset field.
                CheckValid();
                return _recordset;
            }
        }

        #endregion

        #region Non public members

        private readonly ICdpRecordset _recordset;

        #endregion
    }
}
