namespace QUAREVIA.Framework.Service.ErrorReporterContract
{
    using System;
    using System.Net.Mail;

    /// <summary>
    /// Reports errors of a server system as alarms and collects them, per handle, into e-mails to
    /// the operators.
    /// </summary>
    public interface IErrorReporter
    {
        /// <summary>Raises an alarm for an exception.</summary>
        void Alarm(Exception exception, string format, params object[] args);

        /// <summary>Raises an alarm on a handle.</summary>
        void Alarm(int handle, string format, params object[] args);

        /// <summary>Raises an alarm.</summary>
        void Alarm(string format, params object[] args);

        /// <summary>Raises an alarm for an exception on a handle.</summary>
        void Alarm(int handle, Exception ee, string format, params object[] args);

        /// <summary>Raises an alarm with data for an exception on a handle.</summary>
        void Alarm(int handle, object data, Exception ee, string format, params object[] args);

        /// <summary>Reports an error on a handle at a logging level.</summary>
        void Report(int handle, LoggingLevel l, string format, params object[] args);

        /// <summary>Reports an error on a handle.</summary>
        void Report(int handle, string format, params object[] args);

        /// <summary>Reports an exception on a handle.</summary>
        void Report(int handle, Exception exception, string format, params object[] args);

        /// <summary>Sends the errors collected on a handle by e-mail.</summary>
        void SendEmail(int handle, MailPriority priority, string messageTo, string subject, string header, string footer);

        /// <summary>Sends the errors collected on a handle by e-mail, without waiting.</summary>
        void SendEmailAsync(int handle, MailPriority priority, string messageTo, string subject, string header, string footer);

        /// <summary>Sends an e-mail.</summary>
        void SendEmail(MailPriority priority, string messageTo, string subject, string mailBody);

        /// <summary>Clears the errors collected on a handle.</summary>
        void ClearErrors(int handle);

        /// <summary>Clears the errors collected on every handle.</summary>
        void ClearErrors();

        /// <summary>Creates a handle errors are collected on.</summary>
        int CreateHandle();

        /// <summary>Closes a handle.</summary>
        void CloseHandle(int handle);

        /// <summary>Whether a handle has collected e-mail text.</summary>
        bool HasEmail(int handle);

        /// <summary>Whether an alarm was raised on a handle.</summary>
        bool HasAlarm(int handle);

        /// <summary>Age in minutes of the oldest collected e-mail text of a handle.</summary>
        int AgeInMinutesOfOldestEmail(int handle);

        /// <summary>Whether a handle's output is single-spaced.</summary>
        bool IsSingleSpacedOutput(int handle);

        /// <summary>Sets whether a handle's output is single-spaced.</summary>
        void SetIsSingleSpacedOutput(int handle, bool isSingleSpaced);

        /// <summary>Whether a handle collects e-mail text.</summary>
        bool IsCollectingMailBody(int handle);

        /// <summary>Sets whether a handle collects e-mail text.</summary>
        void SetIsCollectingMailBody(int handle, bool collectMailBody);

        /// <summary>Whether alarms are added to a handle's e-mail text.</summary>
        bool IsAlarmAddedToMailBody(int handle);

        /// <summary>Sets whether alarms are added to a handle's e-mail text.</summary>
        void SetIsAlarmAddedToMailBody(int handle, bool collectMailBody);
    }
}
