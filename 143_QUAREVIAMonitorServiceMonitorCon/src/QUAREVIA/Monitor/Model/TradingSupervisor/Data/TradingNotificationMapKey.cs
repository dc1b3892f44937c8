using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;


namespace QUAREVIA.Monitor.Model.TradingSupervisor.Data
{
    /// <summary>
    /// Monitored fill notification map key.
    /// </summary>
    internal sealed class TradingNotificationMapKey
    {
        /// <summary>
        /// Hash rounding precision; keeps prices that compare equal in the same hash bucket in most
        /// cases.
        /// </summary>
        private const int NUMBER_OF_SIGNIFICANT_DIGITS = 8;
        /// <summary>
        /// Symbol instrument name (symbol).
        /// </summary>
        public readonly string Symbol;

        /// <summary>
        /// Filled order price.
        /// </summary>
        public readonly double Price;

        /// <summary>
        /// Buy or sell order side.
        /// </summary>
        public readonly OrderSide? FilledOrderSide;

        public TradingNotificationMapKey(string symbol, double price, OrderSide? filedOrderSide)
        {
            Symbol = symbol;
            Price = price;
            FilledOrderSide = filedOrderSide;
        }

        #region Overriden methods

        /// <summary>
        /// Compares object with other one.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="Object"/>. </param>
        /// <returns>True if the specified <see cref="object"/> is equal to the current <see cref="object"/>; otherwise, false. </returns>
        public override bool Equals(object obj)
        {
            TradingNotificationMapKey other = obj as TradingNotificationMapKey;
            if (other == null)
            {
                return false;
            }
            // Price uses tolerant comparison, so equal keys may hold slightly different doubles;
            // GetHashCode rounds to match.
            return Symbol == other.Symbol
                && DoubleUtility.Compare(Price, other.Price) == 0
                && FilledOrderSide.Equals(other.FilledOrderSide);
        }

        /// <summary>
        /// Calculates hash code.
        /// </summary>
        /// <returns><see cref="System.Int32"/> hash code.</returns>
        public override int GetHashCode()
        {
            var res = HashCodeUtility.SEED;
            // Rounded to 8 decimal places, e.g. 1.234567891 and 1.234567894 both hash as
            // 1.23456789. Values near a rounding boundary can still differ.
            double roundedPrice = Math.Round(Price, NUMBER_OF_SIGNIFICANT_DIGITS);
            // Combines symbol, rounded price and side in that order; the null side is hashed as a
            // value too.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(res, Symbol), roundedPrice), FilledOrderSide);
        }

        public override string ToString()
        {
            return String.Format(
                "Symbol = {0}, Price = {1}, OrderSide = {2}.",
                Symbol,
                Price,
                FilledOrderSide);
        }
        #endregion
    }
}
