namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    /// <summary>
    /// The login session of this client and the validation of the sessions of its peers.
    /// </summary>
    public interface ISessionManager
    {
        /// <summary>
        /// ROM (system id) of this client.
        /// </summary>
        int ClientROM { get; }

        /// <summary>
        /// Token of this client's login session.
        /// </summary>
        Guid LoginSessionToken { get; }

        /// <summary>
        /// Validates a client's login session.
        /// </summary>
        ValidationResult ValidateClientLoginSession(int clientLoginSessionKey, int clientROM, Guid clientLoginSessionToken, bool channelChanged);

        /// <summary>
        /// Invalidates a client's login session.
        /// </summary>
        void InvalidateClientLoginSession(int clientLoginSessionKey);
    }
}
