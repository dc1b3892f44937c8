/*
 * Returns a spread formula in a given notation, optionally applying an operator function.
 */
using System;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    public interface ISpreadFormulaConvention
    {
        string GetFormula(SpreadFormulaType formulaType, Func<string, string> applyOperatorFunction = null);
    }
}
