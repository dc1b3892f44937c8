/*
 * Value object for an order size, its iceberg visible size and a default flag. Equality compares
 * all three, and the hash chains the same three.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
    internal sealed class OrderSizeData : IEquatable<OrderSizeData>
    {
        #region Construction

        public OrderSizeData(decimal orderSize, decimal icebergVisibleOrderSize, bool isDefault)
        {                    
            OrderSize = orderSize;
            IcebergVisibleOrderSize = icebergVisibleOrderSize;
            IsDefault = isDefault;
        }
        
        #endregion
        
        public decimal OrderSize { get; private set; }
        public decimal IcebergVisibleOrderSize { get; private set; }
        public bool IsDefault { get; private set; }

        #region IEquatable

        public bool Equals(OrderSizeData other)
        {
            // No == overload exists here, so this is a plain null reference check.
            if(other == null)
            {
                return false;
            }

            // Decimal == compares numeric value, so 1.0m and 1.00m count as equal sizes.
            return OrderSize == other.OrderSize && 
                   IcebergVisibleOrderSize == other.IcebergVisibleOrderSize &&
                   IsDefault == other.IsDefault;
        }
        
        #endregion

        #region Object
               
        public override bool Equals(object obj)
        {
            // The reference shortcut skips the field comparison when the object is compared with
            // itself.
            if(ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.Equals(obj as OrderSizeData);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares.
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, OrderSize);
            
            hash = HashCodeUtility.hash(hash, IcebergVisibleOrderSize);

            hash = HashCodeUtility.hash(hash, IsDefault);

            return hash;
        }
        
        #endregion
    }
}
