#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// A study manager that holds all the studies and their conditions.
	/// </summary>
	public interface IStudyManager : IDisposable
	{
		/// <summary>
		/// Gets the study manager symbol.
		/// </summary>
		/// <value>The symbol.</value>
		string Symbol { get; }
	
		/// <summary>
		/// Gets the root study.
		/// </summary>
		/// <value>The root study.</value>
		IStudy RootStudy { get; }

		/// <summary>
		/// Gets the collection of all the studies (the collection includes root study).
		/// </summary>
		/// <value>The studies list.</value>
		ReadOnlyCollection<IStudy> Studies { get; }

		/// <summary>
		/// Builds a new chart specification that can be used to recreate chart with symbol, bar build spec and all the derived studies.
		/// </summary>
		/// <remarks>The root study will be used as root study in new specification.</remarks>
		/// <returns>A brand new chart specification. </returns>
		IChartSpecification BuildChartSpecification();

		/// <summary>
		/// Gets the study by the specified tag.
		/// </summary>
		/// <param name="tag">The tag of the study to search for.</param>
		/// <returns>
		/// The study with specified tag.
		/// </returns>
		/// <remarks>If tag is <c>null</c> the root study is returned.
		/// If study with specified tag is not found <c>null</c> is returned.</remarks>
		IStudy GetStudyByTag(object tag);

		/// <summary>
		/// Replaces symbol and all the studies and underlying study with the specified one.
		/// </summary>
		/// <param name="symbol">The new symbol for study manager and all the studies.</param>
		void ReplaceSymbol(string symbol);

		/// <summary>
		/// Replaces chart specification.
		/// </summary>
		/// <param name="chartSpecification">The new chart specification to replace with.</param>
		/// <remarks>
		/// New chart specification can have another TimeSeries specification,
		/// so the ReplaceChartSpecification can also dramatically affect study manager behavior.
		/// </remarks>
		void ReplaceChartSpecification(IChartSpecification chartSpecification);

        /// <summary>
        /// Adds the study.
        /// </summary>
        /// <param name="underlyingStudy">Underlying study to add new study to.</param>
        /// <param name="studyTypeId">Type id of the study to add.</param>
        /// <returns>Added study.</returns>
        /// <exception cref="ArgumentNullException">Is thrown if <paramref name="underlyingStudy"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Is thrown if <paramref name="underlyingStudy"/> is not owned by the manager.</exception>
        /// <exception cref="ArgumentNullException">Is thrown if study specified by <paramref name="underlyingStudy"/> doesn't support derived studies.</exception>
		IStudy AddStudy(IStudy underlyingStudy, Guid studyTypeId);

		/// <summary>
		/// Adds the study clone to the specified underlying study.
		/// </summary>
		/// <param name="underlyingStudy">Underlying study to add new study to.</param>
		/// <param name="cloningStudy">Study to clone into new one.</param>
		/// <param name="keepUnderlyingConditions">Whether the underlying study conditions should be retained</param>
		/// <returns>Added study.</returns>
		/// <exception cref="ArgumentNullException">Is thrown if one of the passed parameters is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Is thrown if <paramref name="underlyingStudy"/> or <paramref name="cloningStudy"/> is not owned by the manager.</exception>
		/// <exception cref="ArgumentNullException">Is thrown if study specified by <paramref name="underlyingStudy"/> doesn't support derived studies.</exception>
		IStudy AddStudyClone(IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions);

		/// <summary>
		/// Removes the study from manager and all her curves.
		/// If study with specified Study Type ID is custom study (or trading system) also invalidates the controls and all her instances (inc. ones in the other manager).
		/// </summary>
		/// <param name="study">The study.</param>
		/// <exception cref="ArgumentNullException">Is thrown if one of the passed parameters is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Is thrown if <paramref name="study"/> is not owned by the manager.</exception>
		void RemoveStudy(IStudy study);
        /// <summary>
        /// Removes custom study with specified Study Type ID (specified by studyTypeId).
        /// If the study with specified Study Type ID is not a custom study or trading system - an exeption is generated.
        /// Invalidates the study and all her instances (inc. ones in the other manager)
        /// </summary>
        /// <param name="studyTypeId">The study type id.</param>
        /// <exception cref="ArgumentNullException">Is thrown if one of the passed parameters is null.</exception>
        /// <exception cref="StudyEngineException">Is thrown if one of the specified Studies is not a custom study or trading system.</exception>
		IList<object> RemoveCustomStudy(Guid studyTypeId);

		/// <summary>
		/// Clones the current instance of the <c>StudyManager</c>,
		/// all the studies, curves and their conditions.
		/// </summary>
		/// <returns>a copy of it's instance (with all the studies, curves and conditions).</returns>
		IStudyManager Clone();

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <param name="newChartSpecification">New chart specification.</param>
		/// <param name="newSymbol">New symbol.</param>
		/// <param name="needToCheckUnderlyingStudyCompatibility">if set to <c>true</c> underlying study compatibility will be checked.</param>
		/// <returns>a copy of it's instance checking underlying study compatibility if required.</returns>
		/// <exception cref="ArgumentNullException">Is thrown if <paramref name="newChartSpecification"/> is null.</exception>
		IStudyManager Clone(IChartSpecification newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility);

		/// <summary>
		/// Gets or sets whether compatibility of underlying study is checked during operations with studies.
		/// </summary>
		bool NeedToCheckUnderlyingStudyCompatibility { get; set; }

		/// <summary>
		/// Checks whether the underlying study compatible with the study with specified study type id.
		/// </summary>
		/// <param name="study">The study.</param>
		/// <param name="underlyingStudy">study to check.</param>
		/// <returns><c>true</c> if <paramref name="underlyingStudy"/> compatible with study with specified <paramref name="study"/>.</returns> 
		bool CheckUnderlyingStudyCompatibility(IStudy study, IStudy underlyingStudy);

		/// <summary>
		/// Checks whether the underlying study compatible with the study with specified study type id if there is requirement for that.
		/// </summary>
		/// <param name="study">The study.</param>
		/// <param name="underlyingStudy">study to check.</param>
		/// <returns><c>true</c> if compatibility checking is not required or <paramref name="underlyingStudy"/> compatible with study with specified <paramref name="study"/>.</returns> 
		bool CheckUnderlyingStudyCompatibilityIfNecessary(IStudy study, IStudy underlyingStudy);
	}
}
