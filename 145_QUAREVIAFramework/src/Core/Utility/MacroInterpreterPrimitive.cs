namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Supplies the values of the macros of one section: <c>$(SectionName.ValueName)</c> stands
    /// for the values <see cref="GetMacroValues"/> returns for <c>ValueName</c> (see
    /// <see cref="MacroInterpreter"/>).
    /// </summary>
    public abstract class MacroInterpreterPrimitive
    {
        /// <summary>The section name that selects this primitive in a macro (compared case-insensitively).</summary>
        public abstract string SectionName { get; }

        /// <summary>The values of the macro <paramref name="valueName"/>; none, one or several.</summary>
        public abstract string[] GetMacroValues(string valueName);
    }
}
