/*
 * Keeps a detached, XML-serializable copy of a message-center message. The copy is built from any
 * wrapped message, or filled field by field through the public setters. The internal constructor
 * copies identity, time, body, subject, priority and aggregate count. For an archived copy it
 * stops there, so category, read flag, linked id and expiry keep the archive defaults: "Archived",
 * read, an empty Guid and no expiry. IsArchivedMessage recognises such copies only by that
 * category string. WrappedMessages presents the copy as a one-message group of itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QUAREVIA.Messaging.Service;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Messaging.UI.Widgets
{
    [Serializable]
    public sealed class ArchivedMessage : IMessageCenterMessageWrapped
    {
        private const string ARCHIVED_CATEGORY     = "Archived"                     ;
        private const bool   ARCHIVED_IS_READ      = true                           ;
        private static readonly Guid                 ARCHIVED_LINKED_ID = Guid.Empty;
        private static readonly Nullable<DateTime>   ARCHIVED_EXPIRE_AT = null       ;

        private bool                         _isArchived        = true               ;
        private bool                         _isRead            = true               ;
        private String                       _category          = ARCHIVED_CATEGORY  ;
        private Guid                         _linkedId          = ARCHIVED_LINKED_ID ;
        private Nullable<DateTime>           _expireAt          = ARCHIVED_EXPIRE_AT ;
        private Guid                         _id                                     ;
        private DateTime                     _receivedAt                             ;
        private String                       _body                                   ;
        private String                       _subject                                ;
        private MessagePriority              _priority                               ;
        /// <summary>
        /// Starts at 1 so a copy filled only through its setters still counts itself as one
        /// message.
        /// </summary>
        private int                          _aggregatedMessagesCount           = 1  ;

        public ArchivedMessage()
        {
        }

        internal ArchivedMessage(IMessageCenterMessageWrapped msg, bool isArchived):this()
        {
            _id = msg.Id;
            _receivedAt = msg.ReceivedAt;
            _body = msg.Body;
            // Takes OriginalSubject rather than Subject, so a source whose Subject adds a count,
            // as ModelMessage does ("News (3)"), is stored as plain "News"; the count travels
            // separately in AggregatedMessagesCount.
            _subject = msg.OriginalSubject;
            _priority = msg.Priority;
            _isArchived = isArchived;
            _aggregatedMessagesCount = msg.AggregatedMessagesCount;

            // An archived copy leaves the field defaults in place, which is what later makes
            // IsArchivedMessage return true for it.
            if (isArchived)
                return;

            // A non-archived copy keeps the source's own read state, category, link and expiry.
            _isRead = msg.IsRead;
            _category = msg.Category;
            _linkedId = msg.LinkedId;
            _expireAt = msg.ExpireAt;
}
        [XmlAttribute]
        public String  Body                                 {get { return _body      ;} set { _body      = value;}}
        [XmlAttribute]
        public String  Subject                              {get { return _subject   ;} set { _subject   = value;}}
        [XmlAttribute]
        public Boolean IsRead                               {get { return _isRead    ;} set { _isRead    = value;}}
        [XmlAttribute]
        public MessagePriority Priority                     {get { return _priority  ;} set { _priority  = value;}}
        [XmlAttribute]
        public String  Category                             {get { return _category  ;} set { _category  = value;}}
        [XmlAttribute]
        public Guid  Id                                     {get { return _id        ;} set { _id        = value;}}
        [XmlAttribute]
        public Guid  LinkedId                               {get { return _linkedId  ;} set { _linkedId  = value;}}
        [XmlAttribute]
        public DateTime  ReceivedAt                         {get { return _receivedAt;} set { _receivedAt= value;}}
        [XmlElement]//nullable not ok with xml attribute
        public Nullable<DateTime>  ExpireAt                 {get { return _expireAt  ;} set { _expireAt  = value;}}
        [XmlAttribute]
        public int AggregatedMessagesCount                  {get { return _aggregatedMessagesCount;} set { _aggregatedMessagesCount = value;}}
        [XmlAttribute]
        public Boolean IsArchived                           {get { return _isArchived;} set { _isArchived = value;}}
        /// <summary>
        /// Returns the same field as Subject and is left out of XML so the subject is written only
        /// once.
        /// </summary>
        [XmlIgnore]
        public String OriginalSubject                       {get { return _subject;}}
        /// <summary>
        /// A new one-element array on each call; this copy never groups other messages.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<IMessageCenterMessage> WrappedMessages {get { return new IMessageCenterMessage[] { this };}}
        public static bool IsArchivedMessage(IMessageCenterMessage message)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");
            // Exact, case-sensitive comparison; any message whose category is exactly "Archived"
            // matches, whatever its type.
            return String.Equals(message.Category, ARCHIVED_CATEGORY);
        }
    }
}
