/*
 * Int-backed client login kinds, with None as zero and default.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public enum ClientLoginType
    {
        None = 0,
        ZallaBex = 1,
        Cqgt = 2,
        Mobile = 3,
        MobileServer = 4,
    }
}
