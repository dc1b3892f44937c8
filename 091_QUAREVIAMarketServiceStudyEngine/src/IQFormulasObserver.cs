using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Represents the observer of the q-formulas.
	/// </summary>
	public interface IQFormulasObserver : IDisposable
	{
		/// <summary>
		/// Occurs when the q-formula is changed.
		/// <c>Data</c>: contains q-formula id ('Element1') and change type ('Element2').
		/// </summary>
		event DataEventHandler<TypedPair<Guid, QFormulaChangeTypes>> QFormulaChanged;
	}
}
