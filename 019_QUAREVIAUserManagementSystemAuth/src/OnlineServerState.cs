/*
 * Serializable online states passed to IServerHandler.ReportServerOnlineState; PermanentOffline
 * carries a display Description.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum OnlineServerState
    {
        Online = 0,
        Offline = 1,
        [Description("Permanent Offline")]
        PermanentOffline = 2,
    }
}
