/*
 * Byte-backed application kinds; Undefined is zero, so it is the default value.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public enum ApplicationType : byte
    {
        Undefined = 0,
        Remoting = 1,
        WebService = 2,
    }
}
