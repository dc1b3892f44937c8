/*
 * Adds a signed trade ratio to an already parsed contract, forming one leg of a spread formula.
 * Create returns null instead of an instance when the contract is null or the ratio is zero.
 */
namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription
{
    internal class SFCNodeData : NativeContractData
    {
        private SFCNodeData(NativeContractData nativeContractData, int tradeRatio)
            : base(nativeContractData)
        {
            TradeRatio = tradeRatio;
        }

        public static SFCNodeData Create(NativeContractData nativeContractData, int tradeRatio)
        {
            if (nativeContractData == null ||
                tradeRatio == 0)
            {
                return null;
            }

            return new SFCNodeData(nativeContractData, tradeRatio);
        }

        public readonly int TradeRatio;
    }
}
