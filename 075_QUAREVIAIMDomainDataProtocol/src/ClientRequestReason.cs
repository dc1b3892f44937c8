/*
 * Serializable enum of two request reasons, valued 0 and 1 in declaration order.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [Serializable]
    public enum ClientRequestReason
    {
        LiveChat,
        WelcomeLiveChat
    }
}
