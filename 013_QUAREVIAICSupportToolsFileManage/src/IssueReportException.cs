/*
 * Exception that wraps any failure while reporting an issue; IssueReporter throws it for
 * everything except SendDataToCeCenterException, which passes through unwrapped. The protected
 * constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Issue report exception.
  /// </summary>
  [Serializable]
  internal class IssueReportException : QUAREVIAException
  {
    public IssueReportException()
    {
    }

    public IssueReportException(string message) : base(message)
    {
    }

    public IssueReportException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected IssueReportException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
