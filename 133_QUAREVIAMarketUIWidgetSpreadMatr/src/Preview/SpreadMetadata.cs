/*
 * Holds the data of one preview spread: an identity built from its contract symbols, a calculation
 * expression, a display name and an expiration date, all fixed at construction and exposed
 * read-only.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using System;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
    internal class SpreadMetadata
    {
        /// <summary>
        /// The three reference arguments must be non-null; the expiration date is a value type and
        /// is not checked, so a default DateTime is accepted.
        /// </summary>
        internal SpreadMetadata(string calcExpression, IContractInfo[] symbols, string displayName, DateTime expirationDate)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbols, "symbols");
            QUAREVIAUtils.VerifyArgumentNotNull(calcExpression, "calcExpression");
            QUAREVIAUtils.VerifyArgumentNotNull(displayName, "displayName");

            // The identity is derived from the symbols array alone, not from the name or the
            // expression.
            _identity = new SpreadIdentity(symbols);
            _calcExpression = calcExpression;
            _displayName = displayName;
            _expirationDate = expirationDate;
        }

        /// <summary><inheritdoc cref="SpreadIdentity" /></summary>
        public SpreadIdentity Identity => _identity;

        /// <summary>Calculation expression of the spread.</summary>
        public string CalcExpression => _calcExpression;
        /// <summary>Display name of the spread.</summary>
        public string DisplayName => _displayName;
        /// <summary>Expiration date of the spread.</summary>
        public DateTime ExpirationDate => _expirationDate;

        private readonly SpreadIdentity _identity;
        private readonly string _calcExpression;
        private readonly string _displayName;
        private readonly DateTime _expirationDate;
    }
}
