/*
 * Contract for placing a client on servers, listing data servers and reporting client activity,
 * keyed by client rom number and session bytes.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public interface IBalancer
    {
        /// <summary>
        /// Obsolete, so calls raise a compile warning pointing to the extended balancer.
        /// </summary>
        [Obsolete("Use IBalancerExt.BalanceExt")]
        BalancingResult BalanceClient(uint clientRomNumber, ServiceType what, BalancingRequestType type, byte[] sessionInfo);
        string[] RequestListOfDataServers(uint clientRomNumber, byte[] sessionData);
        void ReportClientActivity(uint clientRomNumber, byte[] sessionData);
    }
}
