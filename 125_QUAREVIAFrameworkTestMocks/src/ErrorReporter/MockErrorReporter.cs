/*
 * Stands in for the error reporter in tests. It records, per integer handle, whether an email or
 * an alarm is pending, and it keeps the text of the last report in Message. Each report or alarm
 * is also written to the error log, and AlarmSent or EmailSent is raised so tests can observe it.
 * Handles come from CreateHandle. The Alarm overloads all reach one worker overload and the Report
 * overloads reach doReport, and both set the per-handle flags. SendEmail, ClearErrors and
 * CloseHandle reset or drop those flags.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ErrorReporterContract;

namespace QUAREVIA.Framework.Test.Mocks.ErrorReporter
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MockErrorReporter : IErrorReporter
    {
        /// <summary>
        /// Used by the overloads that take no handle. CreateHandle starts at 1, so this value never
        /// collides with a created handle.
        /// </summary>
        public const int DEFAULT_HANDLE_NUMBER = -1;

        public event EventHandler<AlarmEventArgs> AlarmSent;
        public event EventHandler<EmailSentEventArgs> EmailSent;

        /// <summary>
        /// Per-handle flags read by HasEmail and HasAlarm; a handle missing from the dictionary
        /// reads as false.
        /// </summary>
        private readonly Dictionary<int, bool> _hasEmail = new Dictionary<int, bool>();
        private readonly Dictionary<int, bool> _hasAlarm = new Dictionary<int, bool>();
        private int _handlesCount = 0;
        private string _message = string.Empty;
        /// <summary>
        /// Per-handle switch set by SetIsAlarmAddedToMailBody. When it is true, an Alarm on that
        /// handle also marks an email as pending.
        /// </summary>
        private readonly Dictionary<int, bool> _addAlarmToMailBody = new Dictionary<int, bool>();

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public int HandlesCount
        {
            get
            {
                return _handlesCount;
            }
        }

        #region IErrorReporter Members
        public void Alarm(Exception exception, string format, params object[] args)
        {
            // The (object) cast makes null bind to the data parameter, so the call reaches the
            // worker overload with no data.
            Alarm(DEFAULT_HANDLE_NUMBER, (object) null, exception, format, args);
        }

        public void Alarm(int handle, string format, params object[] args)
        {
            Alarm(handle, null, format, args);
        }

        public void Alarm(string format, params object[] args)
        {
            Alarm(DEFAULT_HANDLE_NUMBER, null, format, args);
        }

        public void Alarm(int handle, Exception ee, string format, params object[] args)
        {
            Alarm(handle, (object) null, ee, format, args);
        }

        /// <summary>
        /// Worker that every Alarm overload reaches: it flags the handle, builds the text, logs it
        /// and raises AlarmSent with the text and the data.
        /// </summary>
        public void Alarm(int handle, object data, Exception ee, string format, params object[] args)
        {
            _hasAlarm[handle] = true;
            bool addAlarmToMailBody;
            if (_addAlarmToMailBody.TryGetValue(handle, out addAlarmToMailBody) && addAlarmToMailBody)
            {
                _hasEmail[handle] = true;
            }
            // When args is null, format is used literally; otherwise its placeholders are filled,
            // so format "x {0}" with args {5} gives "x 5". A params call with no extra arguments
            // passes an empty array, not null, so braces in format are still parsed.
            StringBuilder messageBuilder = null != args ? new StringBuilder().AppendFormat(format, args) : new StringBuilder(format);
            string message;

            if (ee != null)
            {
                // The exception's Message is appended, e.g. "x 5 Exception: boom", and the whole
                // exception object goes to the log as a second argument.
                messageBuilder.AppendFormat(" Exception: {0}", ee.Message);
                message = messageBuilder.ToString();
                Log.Error("ALARM: {0} Exception: {1}", message, ee);
            }
            else
            {
                message = messageBuilder.ToString();
                Log.Error("ALARM: {0}", message);
            }
            // Raised only if a test has subscribed; alarms never change Message.
            if (AlarmSent != null)
            {
                AlarmSent(this, new AlarmEventArgs(message, data));
            }
        }

        /// <summary>
        /// The logging level is not consulted, so this overload reports like the others.
        /// </summary>
        public void Report(int handle, LoggingLevel l, string format, params object[] args)
        {
            doReport(handle, null, format, args);
        }

        public void Report(int handle, string format, params object[] args)
        {
            doReport(handle, null, format, args);
        }
        
        public void Report(int handle, Exception exception, string format, params object[] args)
        {
            doReport(handle, exception, format, args);
        }

        /// <summary>
        /// Logs a fixed text, raises EmailSent with the priority, recipient and subject, then
        /// clears both flags of the handle and Message. Header and footer are not used.
        /// </summary>
        public void SendEmail(int handle, MailPriority priority, string messageTo, string subject, string header,
                              string footer)
        {
            Log.Error("email sent");

            if (EmailSent != null)
            {
                EmailSent(this, new EmailSentEventArgs("email sent", priority, messageTo, subject));
            }

            ClearErrors(handle);
        }

        /// <summary>
        /// Behaves the same as SendEmail and finishes before returning.
        /// </summary>
        public void SendEmailAsync(int handle, MailPriority priority, string messageTo, string subject, string header,
                              string footer)
        {
            Log.Error("email sent");

            if (EmailSent != null)
            {
                EmailSent(this, new EmailSentEventArgs("email sent", priority, messageTo, subject));
            }

            ClearErrors(handle);
        }
        /// <summary>
        /// Takes no handle, so no flags are cleared. The body is added both to the logged text and
        /// to the event text.
        /// </summary>
        public void SendEmail(MailPriority priority, string messageTo, string subject, string mailBody)
        {
            Log.Error("email sent: " + mailBody);

            if (EmailSent != null)
            {
                EmailSent(this, new EmailSentEventArgs("email sent: " + mailBody, priority, messageTo, subject));
            }
        }

        /// <summary>
        /// Sets the flags to false rather than removing the keys. Message is cleared no matter
        /// which handle is passed, because all handles share it.
        /// </summary>
        public void ClearErrors(int handle)
        {
            _hasEmail[handle] = false;
            _hasAlarm[handle] = false;

            Message = string.Empty;
        }

        /// <summary>
        /// Drops the flags of all handles; the alarm-to-mail-body settings are kept.
        /// </summary>
        public void ClearErrors()
        {
            _hasEmail.Clear();
            _hasAlarm.Clear();
            Message = string.Empty;
        }

        public int CreateHandle()
        {
            // Pre-increment: the first call returns 1 and the second returns 2.
            return ++_handlesCount;
        }

        /// <summary>
        /// Removes both flags, so HasEmail and HasAlarm return false for this handle afterwards.
        /// </summary>
        public void CloseHandle(int handle)
        {
            _hasEmail.Remove(handle);
            _hasAlarm.Remove(handle);
        }

        public bool HasEmail(int handle)
        {
            bool hasEmail;
            return _hasEmail.TryGetValue(handle, out hasEmail) && hasEmail;
        }

        public bool HasAlarm(int handle)
        {
            bool hasAlarm;
            return _hasAlarm.TryGetValue(handle, out hasAlarm) ? hasAlarm : false;
        }

        public int AgeInMinutesOfOldestEmail(int handle)
        {
            throw new NotImplementedException();
        }

        public bool IsSingleSpacedOutput(int handle)
        {
            throw new NotImplementedException();
        }

        public void SetIsSingleSpacedOutput(int handle, bool isSingleSpaced)
        {
        }

        public bool IsCollectingMailBody(int handle)
        {
            throw new NotImplementedException();
        }

        public void SetIsCollectingMailBody(int handle, bool collectMailBody)
        {
        }

        public bool IsAlarmAddedToMailBody(int handle)
        {
            return true;
        }

        public void SetIsAlarmAddedToMailBody(int handle, bool collectMailBody)
        {
            _addAlarmToMailBody[handle] = collectMailBody;
        }

        #endregion

        /// <summary>
        /// Shared by every Report overload. It builds the text the same way Alarm does, marks an
        /// email as pending for the handle, stores the text in Message and logs it. Unlike Alarm,
        /// it raises no event.
        /// </summary>
        private void doReport(int handle, Exception ee, string format, params object[] args)
        {
            StringBuilder messageBuilder = null != args ? new StringBuilder().AppendFormat(format, args) : new StringBuilder(format);
            if (ee != null)
            {
                messageBuilder.AppendFormat(" Exception: {0}", ee.Message);
            }
            _hasEmail[handle] = true;
            Message = messageBuilder.ToString();
            Log.Error(Message);
        }
    }
}
