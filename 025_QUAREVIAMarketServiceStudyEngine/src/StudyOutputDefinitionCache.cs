/*
 * Caches output definitions per study type, keeping one name-keyed map for each study type GUID,
 * built from that type's study definition in the definition manager. Looking up an unknown type
 * fills its map on first use; Refresh rebuilds a type's map on demand so later lookups see current
 * definitions. After a type's first miss, lookups for it are served from the map until Refresh is
 * called.
 */
using System;
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.StudyEngine
{
    internal sealed class StudyOutputDefinitionCache: IStudyOutputDefinitionCache
    {
        /// <summary>
        /// The outer key is the study type id; the inner key is the output name, taken from
        /// StudyOutputDefinition.Name.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<string, IStudyOutputDefinition>> _studyOutputDefinitions;
        private readonly ICQGStudyDefinitionManager _quareviaStudyDefinitionManager;

        public StudyOutputDefinitionCache(ICQGStudyDefinitionManager quareviaStudyDefinitionManager)
        {
            _quareviaStudyDefinitionManager = quareviaStudyDefinitionManager.EnsureArgumentNotNull("quareviaStudyDefinitionManager");
            _studyOutputDefinitions = new Dictionary<Guid, Dictionary<string, IStudyOutputDefinition>>();
        }

        public IStudyOutputDefinition GetStudyOutputDefinition(Guid studyTypeId, string outputName)
        {
            Dictionary<string, IStudyOutputDefinition> studyOutputDefinitions;
            if (!_studyOutputDefinitions.TryGetValue(studyTypeId, out studyOutputDefinitions))
            {
                studyOutputDefinitions = refreshCache(studyTypeId);
            }
            // A name missing from an already cached map does not trigger a reload; only Refresh
            // rebuilds the map for that type.
            QUAREVIAUtils.Verify(studyOutputDefinitions.ContainsKey(outputName), "Output definition with name '{0}' is not found.", outputName);
            return studyOutputDefinitions[outputName];
        }

        public void Refresh(Guid studyTypeId)
        {
            refreshCache(studyTypeId);
        }

        private Dictionary<string, IStudyOutputDefinition> refreshCache(Guid studyTypeId)
        {
            // The manager is queried with the GUID in its default hyphenated string form.
            var quareviaStudyDefinition = (ICQGStudyDefinition)_quareviaStudyDefinitionManager.GetStudyDefinitionByGUID(studyTypeId.ToString());
            var quareviaOutputDefinitions = (ICQGCollection)quareviaStudyDefinition.GetOutputDefinitions();
            var studyOutputDefinitions = convertOutputDefinitions(quareviaOutputDefinitions);
            // Overwrites any earlier map for this type, so Refresh replaces the map rather than
            // merging into it.
            _studyOutputDefinitions[studyTypeId] = studyOutputDefinitions;
            return studyOutputDefinitions;
        }

        private static Dictionary<string, IStudyOutputDefinition> convertOutputDefinitions(ICQGCollection quareviaOutputDefinitions)
        {
            Dictionary<string, IStudyOutputDefinition> studyOutputDefinitions = new Dictionary<string, IStudyOutputDefinition>();
            int outputDefinitionCount = quareviaOutputDefinitions.Count;
            for (int outputDefinitionIndex = 0; outputDefinitionIndex < outputDefinitionCount; outputDefinitionIndex++)
            {
                StudyOutputDefinition studyOutputDefinition = new StudyOutputDefinition((ICQGOutputDefinition)quareviaOutputDefinitions[outputDefinitionIndex]);
                // Dictionary.Add throws on a duplicate key, so the output definitions of one study
                // type must have distinct names.
                studyOutputDefinitions.Add(studyOutputDefinition.Name, studyOutputDefinition);
            }
            return studyOutputDefinitions;
        }
    }
}
