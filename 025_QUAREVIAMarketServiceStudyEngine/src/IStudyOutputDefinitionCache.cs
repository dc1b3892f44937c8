using System;

namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Provides maintenance of cached definitions.
	/// </summary>
	internal interface IStudyOutputDefinitionCache
	{
		/// <summary>
		/// Gets the definition for the study output. If the definition can not be found directly in the cahce the AO API is called,
		/// the definition is inserted into the cache and retrieved.
		/// </summary>
		/// <param name="studyTypeId">The study identifier.</param>
		/// <param name="outputName">The study output name.</param>
  		/// <returns>The study output definition or <c>null</c> if this is not possible.</returns>
		IStudyOutputDefinition GetStudyOutputDefinition(Guid studyTypeId, string outputName);

		/// <summary>
		/// Deletes the definitions and retrieves them from the AO API.
		/// </summary>
		/// <param name="studyTypeId">Id of the study for which the definitions shall be refreshed</param>
		void Refresh(Guid studyTypeId);
	}
}
