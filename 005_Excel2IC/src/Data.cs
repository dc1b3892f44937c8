/*
 * Holds a serializable number-format pair that the callback contract sends to clients, plus string
 * prefixes used to build the pipe service address and a wait-event name.
 */
using System.Runtime.Serialization;

namespace Excel2IC
{
    [DataContract]
    public class ValueFormat
    {
        [DataMember]
        public readonly int DecimalPlaces;
        [DataMember]
        public readonly int Scale;

        public ValueFormat(int decimalPlaces, int scale)
        {
            DecimalPlaces = decimalPlaces;
            Scale = scale;
        }
    }

    public static class Names
    {
        /// <summary>
        /// A net.pipe address can only be reached from the local machine.
        /// </summary>
        public const string BookServicePrefix = "net.pipe://localhost/quarevia/excel2ic/";
        public const string BookWaitEventPrefix = "EXCEL2IC_";
    }
}
