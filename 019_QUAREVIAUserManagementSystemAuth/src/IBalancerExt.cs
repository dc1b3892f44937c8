/*
 * Adds balancing over the wider ServiceTypeExt set, with a flag requesting another location.
 */
namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IBalancerExt : IBalancer
    {
        BalancingResultExt BalanceClientExt(uint clientRomNumber, byte[] sessionInfo, ServiceTypeExt what, bool anotherLocation);
    }
}
