/*
 * Extends IServerHandler with mobile calls: per-client enablements, recording a client's mobile
 * server rom, and entry points per LAN.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IMobileServerHandler : IServerHandler
    {
        Enablement[] RequestEnablements(uint clientRomNumber);
        void ReportMobileServerMapping(uint clientRomNumber, byte[] sessionInfo, uint mobileServerRom);
        ServerInfo[] RequestEntryPoints(uint lanRom);
    }
}
