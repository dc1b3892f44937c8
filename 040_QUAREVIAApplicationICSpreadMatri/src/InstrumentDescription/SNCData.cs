/*
 * Extends a parsed contract with a native strategy code and number used to build strategy names.
 * Create translates the SpreadStrategyType into its one-letter code through StrategyTypes. It
 * returns null when the contract is null, the number is zero or the type has no code.
 */
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription
{
    internal class SNCData : NativeContractData
    {
        /// <summary>
        /// This map is built once at type initialization. Only the five types added in
        /// createStrategyTypes have a code, so any other SpreadStrategyType makes Create return
        /// null.
        /// </summary>
        public static readonly IReadOnlyDualMap<SpreadStrategyType, string> StrategyTypes = createStrategyTypes();

        private SNCData(NativeContractData nativeContractData, string strategyType, ushort strategyNumber)
            : base(nativeContractData)
        {
            StrategyType = strategyType;
            StrategyNumber = strategyNumber;
        }

        public static SNCData Create(NativeContractData nativeContractData, SpreadStrategyType strategyType, ushort strategyNumber)
        {
            if (nativeContractData == null || strategyNumber == 0)
            {
                return null;
            }

            if (!StrategyTypes.TryGetValue(strategyType, out string nativeStrategyType))
            {
                return null;
            }

            return new SNCData(nativeContractData, nativeStrategyType, strategyNumber);
        }

        /// <summary>
        /// Holds the one-letter code, for example "S" for Calendar, not the enum value.
        /// </summary>
        public readonly string StrategyType;
        public readonly ushort StrategyNumber;

        private static IReadOnlyDualMap<SpreadStrategyType, string> createStrategyTypes()
        {
            DualMap<SpreadStrategyType, string> strategyTypes = new DualMap<SpreadStrategyType, string>();
            strategyTypes.Add(SpreadStrategyType.Calendar, "S");
            strategyTypes.Add(SpreadStrategyType.ReducedTick, "R");
            strategyTypes.Add(SpreadStrategyType.ReversedCalendar, "W");
            strategyTypes.Add(SpreadStrategyType.Butterfly, "L");
            strategyTypes.Add(SpreadStrategyType.Condor, "C");
            return strategyTypes;
        }
    }
}
