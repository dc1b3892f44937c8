/*
 * Byte enum passed as the type argument of IBalancer.BalanceClient; Initial, zero, is the default.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum BalancingRequestType : byte
    {
        Initial = 0,
        Failover = 1,
    }
}
