#region Using Directives

using System.Diagnostics.CodeAnalysis;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Q-formula change type
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Copied from the ActiveX study engine.")]
	public enum QFormulaChangeTypes
	{
		/// <summary>
		/// Q-formula name was changed.
		/// </summary>
		QNameChange = 0,
        /// <summary>
        /// Another q-formula attribute was changed.
        /// </summary>
		QOtherChange,
		/// <summary>
		/// Plot options of a q-formula were changed.
		/// </summary>
		PlotOptions,
		/// <summary>
		/// An output evaluation of a q-formula was changed.
		/// </summary>
		OutputEvaluation,
		/// <summary>
		/// A q-formula was created.
		/// </summary>
		QFormulaCreated,
	}
}
