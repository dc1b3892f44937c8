namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Selects the text form produced by ISpreadMatrixModel.CreateDescription. NativeSpread,
    /// NativeSuffix and MixedDescription name the same forms as NativeSpreadName,
    /// NativeSpreadNameSuffix and MixedSyntheticSpreadFormula.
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
        SymbolLabel,
        ShortCommonNotation,
        NativeOrSpreadFormula,
        SpreadExpression,
        DotNetSpreadExpression,
        ShortCalendarSpreadDescription,
        Custom,
        Breadcrumb,
        Best,
        ShortName,
        Full,
        Native,
        NativeSpread = NativeSpreadName,
        NativeSuffix = NativeSpreadNameSuffix,
        MixedDescription = MixedSyntheticSpreadFormula,
        /// <summary>
        /// A spread cell's name (133's nugget factory): the native strategy name, else the spread formula.
        /// </summary>
        ExpressionDisplayWithStrategyName = NativeOrSpreadFormula
    }
}
