/*
 * Shared protocol values: the subject prefix that ClientRequest parses for a CSP number, a
 * customer-contact timeout, a broadcast resource name and a request-list change name.
 */
namespace QUAREVIA.IM.Domain.Data.Protocol
{
    public class Constants
    {
        public static readonly string CREATE_CSP_REQUEST_SUBJ = "UserCreateRequestToCsp";
        public static readonly int CONTACT_CUSTOMER_TIMEOUT = 20000; // 20 sec (20,000 ms)
        public static readonly string BROADCAST_RESOURCE_NAME = "QUAREVIAMessageCenterClient";
        public const string REQUESTS_LIST_CHANGED = "RequestsListChanged";
    }
}
