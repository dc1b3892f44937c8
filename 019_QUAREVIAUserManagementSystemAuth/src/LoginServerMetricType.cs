/*
 * Serializable byte enum naming the metrics passed to IServerHandler.ReportMetric, each alongside
 * one uint value. Undefined is zero, and the other values run 1 to 9 without gaps. Most members
 * carry a display Description; Undefined and CPU do not.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum LoginServerMetricType : byte
    {
        Undefined = 0,
        CPU = 1,
        [Description("Memory used")]
        MemoryUsed = 2,
        [Description("Client login time")]
        ClientLoginTime = 3,
        [Description("Verification time")]
        VerificationTime = 4,
        [Description("Query execution time")]
        QueryExecutionTime = 5,
        [Description("Move request")]
        MoveRequest = 6,
        [Description("SQL server DB deadlock")]
        Deadlock = 7,
        [Description("Notification serving time")]
        NotificationServingTime = 8,
        [Description("Client balancing time")]
        BalancingTime = 9,
    }
}
