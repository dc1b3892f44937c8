/*
 * Notations in which a spread formula can be produced.
 */
namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    public enum SpreadFormulaType
    {
        ExtendedNotation,
        ShortCommonNotation
    }
}
