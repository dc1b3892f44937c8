/*
 * Records one notification for an account and an action configuration, with its timestamp and
 * whether it was sent. The account and configuration IDs are fixed at construction, while the ID,
 * timestamp and sent flag stay settable.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    public class NotificationData
    {
        private int _id;
        private readonly int _accountID;
        private readonly int _actionConfigurationID;
        private DateTime _utcTimestamp;
        private bool _isSent;

        public NotificationData(int id, int accountID, int actionConfigurationID, DateTime utcTimestamp, bool isSent)
        {
            _id = id;
            _accountID = accountID;
            _actionConfigurationID = actionConfigurationID;
            // Marks the incoming time as UTC without converting it, so a local value keeps its
            // clock reading but is relabeled as UTC.
            _utcTimestamp = DateTime.SpecifyKind(utcTimestamp, DateTimeKind.Utc);
            _isSent = isSent;
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int AccountID
        {
            get { return _accountID; }
        }

        public int ActionConfigurationID
        {
            get { return _actionConfigurationID; }
        }

        public DateTime UtcTimestamp
        {
            get { return _utcTimestamp; }
            // Unlike the constructor, the setter stores the value with whatever Kind it already
            // has.
            set { _utcTimestamp = value; }
        }

        public bool IsSent
        {
            get { return _isSent; }
            set { _isSent = value; }
        }

        public override string ToString()
        {
            return string.Format("[ID:{0};Acc:{1}]", ID, AccountID);
        }
    }
}
