namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Selects the text form produced by ISpreadMatrixModel.CreateDescription.
    /// </summary>
    public enum InstrumentDescriptionType
    {
        NativeSpreadName,
        NativeSpreadNameSuffix,
        ShortSpreadFormula,
        FullSpreadFormula,
        ShortExtendedNotation,
        QFormulaDescription,
        MixedSyntheticSpreadFormula,
        SymbolLabel
    }
}
