using System;
using System.Runtime.Serialization;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Send data to CE Center failed.
  /// </summary>
  [Serializable]
  internal class SendDataToCeCenterException : Exception
  {
    public SendDataToCeCenterException()
    {
    }

    public SendDataToCeCenterException(string message) : base(message)
    {
    }

    /// <summary>
    /// Thrown when storing collected data fails. It derives from Exception, not QUAREVIAException.
    /// </summary>
    public SendDataToCeCenterException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Serialization constructor, needed for a [Serializable] exception to be deserialized.
    /// </summary>
    protected SendDataToCeCenterException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
