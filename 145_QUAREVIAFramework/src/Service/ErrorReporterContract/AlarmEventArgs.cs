namespace QUAREVIA.Framework.Service.ErrorReporterContract
{
    using System;

    /// <summary>
    /// An alarm that was raised.
    /// </summary>
    public class AlarmEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public AlarmEventArgs(string message, object data)
        {
            Message = message;
            Data = data;
        }

        /// <summary>Text of the alarm.</summary>
        public string Message { get; private set; }

        /// <summary>Data attached to the alarm.</summary>
        public object Data { get; private set; }
    }
}
