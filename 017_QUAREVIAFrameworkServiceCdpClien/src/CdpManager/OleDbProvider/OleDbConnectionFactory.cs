/*
 * Creates a new OleDbConnectionAdapter on each call with the system message sender, which the
 * constructor checks for null.
 */
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.OleDbProvider
{
    sealed class OleDbConnectionFactory : ICdpConnectionFactory
    {
        public OleDbConnectionFactory(ISystemMessageSender systemMessageSender)
        {
            _systemMessageSender = systemMessageSender.EnsureArgumentNotNull("systemMessageSender");
        }

        public ICdpConnection Create()
        {
            return new OleDbConnectionAdapter(_systemMessageSender);
        }

        readonly ISystemMessageSender _systemMessageSender;
    }
}
