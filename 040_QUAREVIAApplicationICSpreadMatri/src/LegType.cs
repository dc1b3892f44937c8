namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    /// <summary>
    /// Legs count handed to a quote dispatcher of one symbol: a native instrument quotes one leg;
    /// a leg-built (synthetic) symbol quoted as a whole counts as more than one.
    /// </summary>
    internal static class LegType
    {
        public const int Native = 1;
        public const int Synthetic = 2;
    }
}
