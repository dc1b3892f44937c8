/*
 * Returns the text of one node of a strategy naming convention.
 */
namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    public interface IStrategiesNamingConvention
    {
        string GetNode(SNCNode node);
    }
}
