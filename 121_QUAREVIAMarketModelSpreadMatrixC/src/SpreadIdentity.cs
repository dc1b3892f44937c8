using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    #region SpreadIdentity class

    /// <summary>
    /// Weak identification of spread in combination contract matrix.
    /// </summary>
    public sealed class SpreadIdentity : System.IEquatable<SpreadIdentity>
    {
        #region Constructor

        /// <summary>
        /// Needs at least two legs, none of them null. The array is stored as passed, not copied.
        /// </summary>
        public SpreadIdentity(params IContractInfo[] legs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(legs, "legs");
            QUAREVIAUtils.VerifyArgument(legs.Length > 1, "At least two legs shall make up the spread.");

            foreach(var item in legs)
            {
                QUAREVIAUtils.VerifyArgumentNotNull(item, "Null reference elements in legs array.");
            }

            _legs = legs;
        }

        #endregion
        #region Properties

        public IContractInfo[] Legs
        {
            get
            {
                return _legs;
            }
        }

        #endregion
        #region Implementation of IEquatable<T>

        /// <summary>
        /// Legs are compared by position, so the same legs in a different order are not equal. Each
        /// leg is compared with IContractInfo.Equals.
        /// </summary>
        public bool Equals(SpreadIdentity other)
        {
            if(other == null || other.Legs.Length != this.Legs.Length)
                return false;
            for(int i = 0; i < _legs.Length; i++)
            {
                IContractInfo leg1, leg2;
                leg1 = _legs[i];
                leg2 = other.Legs[i];

                if(leg1.Equals(leg2) == false)
                    return false;
            }

            return true;
        }

        #endregion
        #region System.Object members override

        /// <summary>
        /// Indicates whether this instance and a specified other object are equal.
        /// </summary>
        /// <param name="obj">Another object to equate.</param>
        /// <returns><b>true</b> if obj and this instance are the same type and represent the same value; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            SpreadIdentity other = obj as SpreadIdentity;
            return this.Equals (other);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Folds the legs, which Equals compares, so equal identities find each other.
            int hash = HashCodeUtility.SEED;
            foreach (IContractInfo leg in _legs)
            {
                hash = HashCodeUtility.hash(hash, leg);
            }
            return hash;
        }

        /// <summary>
        /// Lists each leg as "RowContract(ContractNumber); ", for example "SpreadIdentity: A(1);
        /// B(2); ".
        /// </summary>
        public override string ToString()
        {
            string ls = "SpreadIdentity: ";
            foreach(IContractInfo leg in this.Legs)
            {
                ls += string.Format("{0}({1}); ", leg.RowContract, leg.ContractNumber);
            }
            return ls;
        }

        #endregion
        #region Private section

        #region Fields

        private readonly IContractInfo[] _legs;

        #endregion

        #endregion
    }

    #endregion
}
