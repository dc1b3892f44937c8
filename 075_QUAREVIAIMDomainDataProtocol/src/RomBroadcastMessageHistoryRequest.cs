/*
 * An IQ get packet asking for broadcast messages between DateFrom and DateTo, answered by
 * RomBroadcastMessageHistoryResponse. The dates are written as round-trip strings and read back
 * with round-trip parsing, so their Kind survives the trip.
 */
using System;
using System.Globalization;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class RomBroadcastMessageHistoryRequest : IQGetPacket
    {
        private static readonly string _iqTypeId = typeof(RomBroadcastMessageHistoryRequest).ToString();

        private DateTime _dateFrom;
        private DateTime _dateTo;

        public DateTime DateFrom
        {
            get
            {
                return _dateFrom;
            }
            set
            {
                _dateFrom = value;
            }
        }
        public DateTime DateTo
        {
            get
            {
                return _dateTo;
            }
            set
            {
                _dateTo = value;
            }
        }

        public RomBroadcastMessageHistoryRequest() : base(_iqTypeId, typeof(RomBroadcastMessageHistoryResponse))
        {
        }
        public RomBroadcastMessageHistoryRequest(string to) : base(_iqTypeId, typeof(RomBroadcastMessageHistoryResponse))
        {
			To = new JabberID(to);
        }
        public RomBroadcastMessageHistoryRequest(JabberID to) : base(_iqTypeId, typeof(RomBroadcastMessageHistoryResponse), to)
        {
        }

        public override void GetProperties(System.Xml.XmlNode properties)
        {
            base.GetProperties(properties);

            System.Xml.XmlElement query = properties["iq"]["query"];

			// The "o" format keeps full tick precision and marks the Kind: a 'Z' suffix for UTC,
			// an offset for Local, and nothing for Unspecified. Unset dates go out as
			// DateTime.MinValue.
			XMLNodeUtilities.SetElementText(query, "DateFrom", DateFrom.ToString("o", CultureInfo.InvariantCulture), _iqTypeId);
			XMLNodeUtilities.SetElementText(query, "DateTo", DateTo.ToString("o", CultureInfo.InvariantCulture), _iqTypeId);
        }
        public override void SetProperties(System.Xml.XmlNode properties)
        {
            base.SetProperties(properties);

            System.Xml.XmlElement query = properties["iq"]["query"];

            System.Xml.XmlElement dateFromNode = query["DateFrom", _iqTypeId];
            // A missing element leaves the field unchanged. Text that fails to parse sets the
            // field to DateTime.MinValue, since TryParse writes that value to its out argument on
            // failure.
            if (dateFromNode != null)
                DateTime.TryParse(dateFromNode.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out _dateFrom);

            System.Xml.XmlElement dateToNode = query["DateTo", _iqTypeId];
            if (dateToNode != null)
                DateTime.TryParse(dateToNode.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out _dateTo);
        }
    }
}
