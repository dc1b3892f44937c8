using System;
using System.Xml.Serialization;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.Service.MessageCenter
{
    /// <summary>Local preferences</summary>
    [XmlRoot]
    public class MessageCenterLocalPreferences : IMessageCenterLocalPreferences, ICloneable
    {
        #region Data Members

        /// <summary>
        /// These initializers are the defaults used when no file exists, and also for any element
        /// missing from a saved file, since the serializer only sets elements it finds.
        /// </summary>
        private bool _showQUAREVIALogs = true;
        private bool _showQUAREVIAMessages = true;
        private int _notificationTimeout = 5;
        private bool _archiveMessagesOnExit;
        private bool _deleteAllConfirmation = true;

        #endregion Data Members

        #region IMessageCenterLocalPreferences Members

        /// <summary>Set if QUAREVIA LOG messages should be displayed in MessageCanter window</summary>
        [XmlElement]
        public bool ShowQUAREVIALogs
        {
            get => _showQUAREVIALogs;
            set => _showQUAREVIALogs = value;
        }

        /// <summary>Set if QUAREVIA messages should be displayed in MessageCanter window</summary>
        [XmlElement]
        public bool ShowQUAREVIAMessages
        {
            get => _showQUAREVIAMessages;
            set => _showQUAREVIAMessages = value;
        }

        /// <summary>
        ///     Copies a clone of this object. All the field are of simple type, so clone is shallow. This is normal,
        ///     because this data class is fully exposed and abuse is impossible.
        /// </summary>
        public object Clone()
        {
            // Every field is a value type, so the memberwise copy fully detaches the clone from
            // this instance.
            return MemberwiseClone();
        }

        /// <summary>
        /// Seconds or other units are not stated here; the only rule enforced is that the value is
        /// at least 1.
        /// </summary>
        [XmlElement]
        public int NotificationTimeout
        {
            get => _notificationTimeout;
            set
            {
                // A stored zero or negative value makes deserialization throw, which the loader
                // catches and replaces with all defaults.
                if (value <= 0)
                {
                    throw new ArgumentException("NotificationTimeout can't be negative or 0");
                }

                _notificationTimeout = value;
            }
        }

        [XmlElement]
        public bool ArchiveMessagesOnExit
        {
            get => _archiveMessagesOnExit;
            set => _archiveMessagesOnExit = value;
        }

        [XmlElement]
        public bool DeleteAllConfirmation
        {
            get => _deleteAllConfirmation;
            set => _deleteAllConfirmation = value;
        }

        #endregion IMessageCenterLocalPreferences Members
    }
}
