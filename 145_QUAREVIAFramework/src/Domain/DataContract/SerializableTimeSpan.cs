using System;
using System.Xml;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// A time span that the XML serializer can write and read (as an XML duration, e.g. "PT5M");
    /// it converts to and from <see cref="TimeSpan"/> implicitly.
    /// </summary>
    [Serializable]
    public sealed class SerializableTimeSpan
    {
        private TimeSpan _timeSpan;

        /// <summary>
        /// Creates a zero time span; used by the XML serializer.
        /// </summary>
        public SerializableTimeSpan()
        {
        }

        /// <summary>
        /// Creates the given time span.
        /// </summary>
        public SerializableTimeSpan(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        /// <summary>
        /// Gets or sets the time span as an XML duration; this is what the XML serializer writes.
        /// </summary>
        [XmlText]
        public string Value
        {
            get { return XmlConvert.ToString(_timeSpan); }
            set { _timeSpan = XmlConvert.ToTimeSpan(value); }
        }

        /// <summary>
        /// Converts a time span.
        /// </summary>
        public static implicit operator SerializableTimeSpan(TimeSpan timeSpan)
        {
            return new SerializableTimeSpan(timeSpan);
        }

        /// <summary>
        /// Converts to a time span; null gives zero.
        /// </summary>
        public static implicit operator TimeSpan(SerializableTimeSpan timeSpan)
        {
            return timeSpan == null ? TimeSpan.Zero : timeSpan._timeSpan;
        }

        /// <summary>
        /// Returns the time span in its usual text form.
        /// </summary>
        public override string ToString()
        {
            return _timeSpan.ToString();
        }
    }
}
