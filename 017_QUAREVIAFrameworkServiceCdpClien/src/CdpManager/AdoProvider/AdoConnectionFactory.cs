/*
 * Creates a new AdoConnectionAdapter on each call and passes it the system message sender, which
 * the constructor checked for null.
 */
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed class AdoConnectionFactory : ICdpConnectionFactory
    {
        public AdoConnectionFactory(ISystemMessageSender systemMessageSender)
        {
            _systemMessageSender = systemMessageSender.EnsureArgumentNotNull();
        }

        public ICdpConnection Create()
        {
            return new AdoConnectionAdapter(_systemMessageSender);
        }

        readonly ISystemMessageSender _systemMessageSender;
    }
}
