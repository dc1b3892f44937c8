/*
 * Serializable enum of three request states, valued 0 to 2 in declaration order.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [Serializable]
    public enum RequestState
    {
        Pending,
        Active,
        Closed
    }
}
