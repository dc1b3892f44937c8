/*
 * Serializable byte enum of commands a client can be given, each tagged with a
 * DescriptionAttribute holding readable text for display. Values run 0 to 8 with no gaps. Because
 * the numbers are explicit, they stay fixed when members are reordered, and new members need a
 * fresh number.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum CommandType : byte
    {
        [Description("Log off")]
        LogOff = 0,
        [Description("Send message")]
        SendMessage = 1,
        [Description("Change data server")]
        ChangeDS = 2,
        [Description("Change login server")]
        ChangeLS = 3,
        [Description("Trace route")]
        TraceRtCmd = 4,
        [Description("Trace route out")]
        TraceRtOut = 5,
        [Description("Restart QUAREVIA pool")]
        RestartQUAREVIAPull = 6,
        [Description("Force upgrade")]
        ForceUpgrade = 7,
        [Description("Lock client")]
        LockClient = 8,
    }
}
