#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// An interface of study.
	/// </summary>
	public interface IStudy
	{
		/// <summary>
		/// Gets the study type ID.
		/// </summary>
		/// <value>The type ID.</value>
		Guid TypeId { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is custom study.
		/// </summary>
		bool IsCustomStudy { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is custom trading system .
		/// </summary>
		bool IsCustomTradingSystem { get; }

		/// <summary>
		/// Gets the study instance ID.
		/// </summary>
		/// <value>The study instance ID.</value>
		Guid InstanceId { get; }

		/// <summary>
		/// Gets the study name.
		/// </summary>
		/// <value>The study name.</value>
		string Name { get; }

		/// <summary>
		/// Gets the study abbreviation of fixed length.
		/// Can be used to display study in user interface where only abbreviation fits.
		/// </summary>
		string Abbreviation { get; }

		/// <summary>
		/// Gets or sets the label number.
		/// </summary>
		int LabelNumber { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is hidden or shown.
		/// </summary>
		bool IsHidden { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is root study.
		/// </summary>
		/// <value><c>true</c> if this instance is root study; otherwise, <c>false</c>.</value>
		bool IsRootStudy { get; }

		/// <summary>
		/// Gets or sets a study tag.
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// Gets the underlying study.
		/// If this study doesn't depend on other studies then <c>null</c> is returned.
		/// </summary>
		IStudy UnderlyingStudy { get; }

		/// <summary>
		/// Gets collection of the derived studies.
		/// If there are no derived studies returns empty collection.
		/// </summary>
		ReadOnlyCollection<IStudy> DerivedStudies { get; }

		/// <summary>
		/// Gets collection of the study curves.
		/// </summary>
		IStudyCurves Curves { get; }

		/// <summary>
		/// Gets types ids of the owned custom objects.
		/// </summary>
		/// <returns>Type ids of the owned custom objects.</returns>
		IEnumerable<Guid> GetCustomObjectsTypeIds();

		/// <summary>
		/// Gets parameters snapshot for underlying study and all the owned curve conditions.
		/// </summary>
		/// <returns>Study parameters and all the condition parameters.</returns>
		/// <remarks>Parameters that can be obtained from this snapshot will be used for call to <see cref="ApplyParameters"/>.</remarks>
		Parameters GetParametersSnapshot();

		/// <summary>
		/// Applies parameters to study and all the owned curve conditions.
		/// </summary>
		/// <param name="parameters">New parameters.</param>
		/// <remarks>Parameters that can be applied must be obtained with a call to <see cref="GetParametersSnapshot"/>.</remarks>
		void ApplyParameters(Parameters parameters);

		/// <summary>
		/// Updates the study, but not the derived studies.
		/// </summary>
		void UpdateSelf();

		/// <summary>
		/// Updates the study and all the derived studies.
		/// </summary>
		void UpdateSelfAndDerived();
	}
}
