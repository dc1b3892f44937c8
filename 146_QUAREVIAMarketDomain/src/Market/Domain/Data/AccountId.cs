using System;
using System.Globalization;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Identifies a trading account by its gateway account id. Compared by value, so it serves as
    /// a dictionary key; 0 stands for no account.
    /// </summary>
    [Serializable]
    public sealed class AccountId : IEquatable<AccountId>
    {
        private readonly int _gatewayAccountId;

        /// <summary>
        /// Creates the identifier of the account with the given gateway account id.
        /// </summary>
        public AccountId(int gatewayAccountId)
        {
            _gatewayAccountId = gatewayAccountId;
        }

        /// <summary>Gets the gateway account id.</summary>
        public int GatewayAccountId
        {
            get { return _gatewayAccountId; }
        }

        /// <summary>
        /// Tells whether the identifier names an account, i.e. its gateway account id is not 0.
        /// </summary>
        public bool IsValid()
        {
            return _gatewayAccountId != 0;
        }

        /// <inheritdoc/>
        public bool Equals(AccountId other)
        {
            return other != null && other._gatewayAccountId == _gatewayAccountId;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as AccountId);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return _gatewayAccountId;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _gatewayAccountId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
