using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Equality is part of this contract. SpreadIdentity compares its legs through it, leg by leg.
    /// </summary>
    public interface IContractInfo : IEquatable<IContractInfo>
    {
        /// <summary>
        /// Cached symbol is used to prefetch the latest market market data (quotes, order matrix data).
        /// </summary>
        string RowContract { get; }

        string Commodity { get; }

        /// <summary>
        /// Contract name displayed in symbol row button.
        /// </summary>
        string ContractDisplayName { get; }

        string ContractSuffix { get; }
        
        ContractTypes ContractType { get; }

        int ContractNumber { get; }

        bool IsAlias { get; }
    }
}
