/*
 * Represents a futures contract row as a fixed value: the constructor rejects a null or empty
 * name, commodity or suffix, and the getters always report Futures and never an alias. Equality
 * and hashing use only the commodity, compared ignoring case, and the contract number. So two
 * instances with different names or suffixes but the same commodity and number are equal.
 */
using System;
using System.Diagnostics;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;
using static QUAREVIA.Framework.Core.Utility.HashCodeUtility;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    [DebuggerDisplay(
            "ContractInfo: Contract {ContractName}, ContractSuffix: {ContractSuffix}, " +
            "ContractNumber: {ContractNumber}, Commodity: {Commodity}")]
    public class ContractInfo : IContractInfo, IEquatable<IContractInfo>
    {
        private readonly string _contractName;
        private readonly string _contractSuffix;
        private readonly int _contractNumber;
        private readonly string _commodity;

        public ContractInfo(string contractName, string commodity, string contractSuffix, int contractNumber)
        {
            VerifyArgumentNotNullOrEmpty(contractName, "contractName");
            VerifyArgumentNotNullOrEmpty(commodity, "commodity");
            VerifyArgumentNotNullOrEmpty(contractSuffix, "contractSuffix");

            _contractName = contractName;
            _commodity = commodity;
            _contractSuffix = contractSuffix;
            _contractNumber = contractNumber;
        }

        public string RowContract { get { return _contractName; } }
        public string ContractDisplayName { get { return _contractName; } }
        /// <summary>
        /// ContractSuffix, ContractNumber and Commodity are explicit interface implementations, so
        /// callers can read them only through an IContractInfo reference.
        /// </summary>
        string IContractInfo.ContractSuffix { get { return _contractSuffix; } }
        public ContractTypes ContractType { get { return ContractTypes.Futures; } }
        int IContractInfo.ContractNumber { get { return _contractNumber; } }
        string IContractInfo.Commodity { get { return _commodity; } }
        public bool IsAlias { get { return false; } }

        public bool Equals(IContractInfo other)
        {
            // Name and suffix play no part here. For example, commodity "ab" with number 3 equals
            // "AB" with number 3. Any IContractInfo implementation can compare equal.
            return other != null &&
                string.Compare(_commodity, other.Commodity, ignoreCase: true) == 0 &&
                other.ContractNumber == _contractNumber;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IContractInfo);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, with a case-insensitive string
            // hash. Commodities that differ only in case therefore hash alike, so equal instances
            // land in the same bucket.
            return hash(hash(SEED, _contractNumber), StringComparer.CurrentCultureIgnoreCase.GetHashCode(_commodity));
        }
    }
}
