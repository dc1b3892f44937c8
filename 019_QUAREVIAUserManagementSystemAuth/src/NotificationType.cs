/*
 * Byte enum tagging what a notification is about: LAN, server and client changes, client command
 * changes, database endpoint and switch events, and location settings. Values are explicit and
 * skip 9, 20 and 24, so members must keep their numbers and are not renumbered to close the gaps.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public enum NotificationType : byte
    {
        LanInserted = 0,
        LanUpdated = 1,
        LanDeleted = 2,
        ServerInserted = 3,
        ServerUpdated = 4,
        ServerDeleted = 5,
        ClientInserted = 6,
        ClientUpdated = 7,
        ClientLoggedIn = 8,
        ClientDeleted = 10,
        ClientCmdInserted = 11,
        ClientCmdUpdated = 12,
        ClientCmdDeleted = 13,
        DBEndPointsErased = 14,
        DBEndPointAdded = 15,
        TraceIPLocation = 16,
        SwitchDataline = 17,
        MetricsAreReady = 18,
        SwitchToPrimaryDatabase = 19,
        ClientLoggedOut2 = 21,
        LocationExchangesChanged = 22,
        LocationPreSubscriptionsChanged = 23,
        SwitchToBackupDatabase = 25,
    }
}
