namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract
{
    /// <summary>
    /// Notations a spread formula can be written in.
    /// </summary>
    public enum SpreadFormulaType
    {
        ExtendedNotation,
        ShortCommonNotation,
        /// <summary>
        /// Common notation with every contract in full (SpreadMatrixModel).
        /// </summary>
        FullCommonNotation
    }
}
