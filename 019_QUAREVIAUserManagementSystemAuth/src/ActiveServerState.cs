/*
 * Serializable enum of Active, Passive and AlwaysPassive server states, with a display Description
 * on AlwaysPassive.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum ActiveServerState
    {
        Active = 0,
        Passive = 1,
        [Description("Always Passive")]
        AlwaysPassive = 2,
    }
}
