/*
 * Holds per-leg limit execution settings, fetched by leg index and saved to and loaded from a
 * string.
 */
namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ILimitExecutionPattern
    {
        int LegsCount { get; set; }

        ILimitExecutionPatternItem GetLegPattern(int legIndex);

        string Serialize();

        void Deserialize(string executionPattern);

        void ResetToDefault(int legsCount);
    }
}
