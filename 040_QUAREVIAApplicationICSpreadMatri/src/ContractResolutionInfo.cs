using System;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    /// <summary>
    /// Implementation of the <see cref="IContractInfo"/> interface
    /// to provide contract information of a particular contract in the grid.
    /// </summary>
    internal class ContractResolutionInfo : IContractInfo
    {
        /// <summary>
        /// Exposed so callers can read the native data directly; the reference cannot be replaced
        /// after construction.
        /// </summary>
        public readonly NativeContractData ContractData;
        private readonly int _contractNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContractResolutionInfo"/> class.
        /// </summary>
        /// <param name="contractData">The contract data native structure (for particular maturity).</param>
        /// <param name="contractNumber">The number of the contract.</param>
        public ContractResolutionInfo(NativeContractData contractData, int contractNumber)
        {
            // Null is rejected here, so every property below can read ContractData without a null
            // check.
            QUAREVIAUtils.VerifyArgumentNotNull(contractData, "contractData");

            ContractData = contractData;
            _contractNumber = contractNumber;
        }

        #region IContractInfo members

        /// <summary>
        /// Gets the row contract of this contract.
        /// </summary>
        public string RowContract
        {
            get { return ContractData.RowContract; }
        }

        /// <summary>
        /// Gets the Name that should be used to display as side description.
        /// </summary>
        public string ContractDisplayName
        {
            get { return ContractData.ContractDisplayName; }
        }

        /// <summary>
        /// Gets the contract suffix that is used to display the period in the grid header.
        /// </summary>
        public string ContractSuffix
        {
            // Month text and year text are joined with no separator, e.g. "Mar" and "24" give
            // "Mar24".
            get { return ContractData.MonthAsText + ContractData.YearAsText; }
        }

        /// <summary>
        /// Gets the contract type for this contract.
        /// </summary>
        public ContractTypes ContractType
        {
            get { return ContractData.ContractType; }
        }

        /// <summary>
        /// Gets the contract number of this contract.
        /// </summary>
        public int ContractNumber
        {
            get { return _contractNumber; }
        }

        /// <summary>
        /// Gets the underlying commodity name.
        /// </summary>
        public string Commodity
        {
            get { return ContractData.UnderlyingCommodity; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alias.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is alias; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlias
        {
            get { return ContractData.IsAlias; }
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals(IContractInfo other)
        {
            // Two contracts match when their row contracts are equal ignoring case and their
            // contract numbers are equal; a null argument never matches.
            return other != null && string.Compare(RowContract, other.RowContract, true) == 0 && other.ContractNumber == _contractNumber;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with the current instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance;
        ///   otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an IContractInfo becomes null here and so compares unequal.
            return Equals(obj as IContractInfo);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Seeds with the contract number, then mixes in the row contract, the two fields
            // Equals compares.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _contractNumber),
                RowContract == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(RowContract));
        }
        #endregion
    }
}
