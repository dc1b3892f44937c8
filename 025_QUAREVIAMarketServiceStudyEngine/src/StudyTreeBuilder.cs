/*
 * Keeps a parent-child tree of Study wrappers that mirrors the studies in the hosted study
 * manager, indexed by hosted instance id. Rebuild reads the manager's studies, reuses wrappers
 * from the previous tree by instance id, detaches wrappers whose study is gone, then links each
 * wrapper to the one its base study names; exactly one study without a base may become the root.
 * ReplaceRootStudy instead clones a new root into the manager, detaches derived subtrees that fail
 * the compatibility check, re-clones the remaining derived studies against their new parents and
 * re-indexes from the root. Rebuild, ReplaceRootStudy and the root-study constructor all end by
 * handing the map to the tweaker's ReleaseRemovedStudyTreeLeaves.
 */
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    internal  sealed class StudyTreeBuilder
    {
        private readonly StudyManager _studyManager;
        /// <summary>
        /// Keyed by hosted instance id; Rebuild, ReplaceRootStudy and Reset assign a new dictionary
        /// instead of clearing this one, so a dictionary obtained earlier through StudiesFromTree
        /// keeps its old contents.
        /// </summary>
        private IDictionary<long, Study> _studiesFromTree;
        private Study _rootStudy;
        private readonly NativeStudyManagerBehaviorTweaker _nativeStudyManagerBehaviorTweaker;

        /// <summary>
        /// Builds the tree from the hosted manager, then copies instance ids and tags from the
        /// extended data onto the wrappers whose hosted ids match.
        /// </summary>
        public StudyTreeBuilder(StudyManager studyManager, IEnumerable<StudyExtendedData> studiesExtendedData): this(studyManager)
        {
            Rebuild();
            updateStudiesExtendedData(studiesExtendedData);
        }

        /// <summary>
        /// Indexes an already linked tree by walking down from rootStudy, without reading the
        /// manager's study list.
        /// </summary>
        public StudyTreeBuilder(StudyManager studyManager, Study rootStudy): this(studyManager)
        {
            _rootStudy = rootStudy;
            fillStudyTreeCollection(_rootStudy);
            _nativeStudyManagerBehaviorTweaker.ReleaseRemovedStudyTreeLeaves(_studiesFromTree);
        }

        /// <summary>
        /// Both public constructors chain here, so the map and the tweaker exist before any tree
        /// work starts.
        /// </summary>
        private StudyTreeBuilder(StudyManager studyManager)
        {
            _studyManager = studyManager;
            _studiesFromTree = new Dictionary<long, Study>();
            _nativeStudyManagerBehaviorTweaker = new NativeStudyManagerBehaviorTweaker(_studyManager);
        }
     
        public IDictionary<long, Study> StudiesFromTree
        {
            get { return _studiesFromTree; }
        }

        public Study RootStudy
        {
            get { return _rootStudy; }
        }

         /// <summary>
        /// Gets <see cref="_nativeStudyManagerBehaviorTweaker"/>.
        /// </summary>
        public NativeStudyManagerBehaviorTweaker NativeStudyManagerBehaviorTweaker
        {
            get { return _nativeStudyManagerBehaviorTweaker; }
        }

        public void Rebuild()
        {
            // A copy keeps the old wrappers reachable after rebuildStudyCollection replaces
            // _studiesFromTree.
            IDictionary<long, Study> studiesFromOldTree = new Dictionary<long, Study>(_studiesFromTree);
            rebuildStudyCollection(studiesFromOldTree);
            // Must follow the new collection, since a wrapper counts as stale only when its id is
            // absent from it.
            releaseStaleStudies(studiesFromOldTree);
            // Linking needs the complete new collection, because each base-study id is looked up
            // in it.
            rebuildStudyTree();
            _nativeStudyManagerBehaviorTweaker.ReleaseRemovedStudyTreeLeaves(_studiesFromTree);
        }

        public void AddStudyToTree(Study study, Study underlyingStudy)
        {
            // The study must not yet have a parent, and linking it must not form a loop; a hosted
            // id already in the map makes Add throw.
            QUAREVIAUtils.VerifyArgument(study.UnderlyingStudy == null, "The study has already belonged to some tree.");
            QUAREVIAUtils.VerifyArgument(study.InitializeUnderlyingStudy(underlyingStudy), "The study reference loop is detected.");
            _studiesFromTree.Add(study.HostedInstanceId, study);
        }

        public void ReplaceRootStudy(ICQGStudy rootStudy)
        {
            // A new map is started here and refilled from the root only after the cloning steps
            // below.
            _studiesFromTree = new Dictionary<long, Study>();
            replaceQuareviaRootStudy(rootStudy);
            // Incompatible subtrees are reset and detached before the derived studies are
            // re-cloned against the new root.
            removeQuareviaStudiesIncompatibleWithRoot();
            replaceQuareviaDerivedStudies(_rootStudy);
            fillStudyTreeCollection(_rootStudy);
            _nativeStudyManagerBehaviorTweaker.ReleaseRemovedStudyTreeLeaves(_studiesFromTree);
        }

        public void Reset()
        {
            // Every wrapper is unlinked and detached; afterwards the builder has no root until a
            // later Rebuild or root-study construction.
            foreach (Study study in _studiesFromTree.Values)
            {
                study.ResetUnderlyingStudy();
                study.DetachFromStudyManager();
            }
            _rootStudy = null;
            _studiesFromTree = new Dictionary<long, Study>();
        }

        private void fillStudyTreeCollection(Study study)
        {
            // Pre-order walk that assumes DerivedStudies form a tree; a hosted id reached twice
            // makes Add throw.
            _studiesFromTree.Add(study.HostedInstanceId, study);
            foreach (Study derivedStudie in study.DerivedStudies)
            {
                fillStudyTreeCollection(derivedStudie);
            }
        }

        /// <summary>
        /// First of all, it is necessary to rebuild the collection of studies.
        /// We don't know exactly which studies will be included in the new study graph. We use
        /// regular QUAREVIA Framework studies in order to create the study graph, although this graph can include fewer elements.
        /// Therefore we'll create the same studies at this point and compare both of them (the regular and created ones).
        /// This is necessary for more accurate recovery of the study graph, as Study objects can contain
        /// other property values or links to the object that are absent inside regular
        /// QUAREVIA Framework studies.
        /// </summary>
        private void rebuildStudyCollection(IDictionary<long, Study> studiesFromOldTree)
        {
            _studiesFromTree = new Dictionary<long, Study>();
            ICQGCollection quareviaStudies = (ICQGCollection)_studyManager.HostedQuareviaStudyManager.Studies;
            int count = quareviaStudies.Count;
            for (int studyIndex = 0; studyIndex < count; studyIndex++)
            {
                ICQGStudy quareviaStudy = (ICQGStudy)quareviaStudies[studyIndex];
                // Studies the tweaker rejects are treated as absent, so their old wrappers become
                // stale and are detached.
                if (_nativeStudyManagerBehaviorTweaker.ShallStudyPresentInStudyManager(quareviaStudy, _studyManager.HostedQuareviaStudyManager))
                {
                    addStudyToCollection(quareviaStudy, studiesFromOldTree);
                }
            }
        }

        private void addStudyToCollection(ICQGStudy quareviaStudy, IDictionary<long, Study> studiesFromOldTree)
        {
            Study study;
            // A reused wrapper only gets UpdateHidden, so the state it already carries is kept.
            if (!studiesFromOldTree.TryGetValue(quareviaStudy.InstanceID, out study))
            {
                study = new Study(quareviaStudy, _studyManager.HostedQuareviaStudyManager, _studyManager.ScaleProvider, _studyManager.ExpressionProvider, 
                    _studyManager.TimeSeriesSpecification,_studyManager.StudyCurveObserverRegister, _studyManager.StudyOutputDefinitionCache);
            }
            else
            {
                study.UpdateHidden();
            }
            _studiesFromTree.Add(quareviaStudy.InstanceID, study);
        }

        private void releaseStaleStudies(IDictionary<long, Study> studiesFromOldTree)
        {
            foreach (Study study in studiesFromOldTree.Values)
            {
                // Example: an old tree with ids 1, 2 and 3 and a new collection with 1 and 3
                // detaches only wrapper 2.
                if (!_studiesFromTree.ContainsKey(study.HostedInstanceId))
                {
                    study.ResetUnderlyingStudy();
                    study.DetachFromStudyManager();
                }
            }
        }

        private void rebuildStudyTree()
        {
            // Cleared first so initializeRootStudy can detect a second study without a base.
            _rootStudy = null;
            IDictionary<long, long?> studyIdTree = buildStudyIdTree();
            convertStudyIdTreeToStudyTree(studyIdTree);
        }

        private IDictionary<long, long?> buildStudyIdTree()
        {
            Dictionary<long, long?> studyIdTree = new Dictionary<long, long?>();
            foreach (Study quareviaStudyWrapper in _studiesFromTree.Values)
            {
                // A study with no base study maps to null and becomes the root.
                long? underlyingStudyId = quareviaStudyWrapper.HostedQuareviaStudy.GetBaseStudy()?.InstanceID;
                studyIdTree.Add(quareviaStudyWrapper.HostedInstanceId, underlyingStudyId);
            }
            return studyIdTree;
        }

        private void convertStudyIdTreeToStudyTree(IDictionary<long, long?> studyIdTree)
        {
            // Iteration order does not matter, because the id map is complete before any link is
            // made.
            foreach (Study study in _studiesFromTree.Values)
            {
                long? underlyingStudyId = studyIdTree[study.HostedInstanceId];
                if (underlyingStudyId == null)
                {
                    initializeRootStudy(study);
                }
                else
                {
                    initializeUnderlyingStudy(study, underlyingStudyId);
                }
            }
        }

        private void initializeRootStudy(Study study)
        {
            // Example: with two studies whose base ids are null, the second one logs a dump of the
            // manager's studies and throws.
            if (_rootStudy != null)
            {
                Log.Error("[{0}] : {1} {2}", $"{nameof(StudyTreeBuilder)}.{nameof(convertStudyIdTreeToStudyTree)}", "Failed to build the study tree. Several root studies are detected.", LogUtility.CreateStudiesDump(_studyManager.HostedQuareviaStudyManager));
                throw new StudyEngineException("Failed to build the study tree. Several root studies are detected.");
            }
            _rootStudy = study;
        }

        private void initializeUnderlyingStudy(Study study, long? underlyingStudyId)
        {
            Study underlyingStudy = _studiesFromTree[underlyingStudyId.Value];
            // A wrapper already linked to the right parent is left as it is, so unchanged links
            // are never reset.
            if(study.UnderlyingStudy != underlyingStudy)
            {
                study.ResetUnderlyingStudy();
                // A false result means the link would close a loop, and the rebuild aborts with an
                // exception.
                if (!study.InitializeUnderlyingStudy(underlyingStudy))
                {
                    Log.Error($"[{nameof(StudyTreeBuilder)}.{nameof(initializeUnderlyingStudy)}] : {"Failed to the build study tree. The study reference loop is detected."}");
                    throw new StudyEngineException("Failed to the build study tree. The study reference loop is detected.");
                }
            }
        }

        private void updateStudiesExtendedData(IEnumerable<StudyExtendedData> studiesExtendedData)
        {
            foreach (StudyExtendedData studyExtendedData in studiesExtendedData)
            {
                Study studyToUpdate;
                // Entries whose hosted id is not in the tree are skipped with a warning instead of
                // failing the constructor.
                if(_studiesFromTree.TryGetValue(studyExtendedData.HostedStudyInstanceId, out studyToUpdate))
                {
                    studyToUpdate.InstanceId = studyExtendedData.StudyInstanceId;
                    studyToUpdate.Tag = studyExtendedData.StudyTag;
                }
                else
                {
                    Log.Warn($"[{nameof(StudyTreeBuilder)}.{nameof(updateStudiesExtendedData)}] : {"Failed to update study. The study definition may have been deleted."}");
                }
            }
        }

        private void replaceQuareviaRootStudy(ICQGStudy newQuareviaRootStudy)
        {
            ICQGStudyManager quareviaStudyManager = _studyManager.HostedQuareviaStudyManager;
            // The new root is cloned into the hosted manager with no pattern study, and the
            // manager's base symbol is then set again.
            ICQGStudy hostedQuareviaStudy = (ICQGStudy)quareviaStudyManager.AddStudyCloneAndTuneParameters(newQuareviaRootStudy, null);
            quareviaStudyManager.SetBaseSymbol(_studyManager.Symbol);
            // Conditions are copied while _rootStudy still holds the old hosted study, before the
            // wrapper switches to the clone.
            AOUtils.CloneConditions(_rootStudy.HostedQuareviaStudy, hostedQuareviaStudy, true);
            _rootStudy.ReplaceHostedQuareviaStudy(hostedQuareviaStudy, quareviaStudyManager, _studyManager.TimeSeriesSpecification);
        }

        private void removeQuareviaStudiesIncompatibleWithRoot()
        {
            // Only direct children of the root are checked; each one that fails is removed
            // together with its whole subtree.
            IStudy newRootStudy = _studyManager.RootStudy;
            // Studies are collected first and removed afterwards, so removal cannot change the
            // collection being enumerated.
            IList<Study> studiesToRemove = new List<Study>();
            foreach (Study study in newRootStudy.DerivedStudies)
            {
                if (!_studyManager.CheckUnderlyingStudyCompatibilityIfNecessary(study, newRootStudy))
                {
                    studiesToRemove.Add(study);
                }
            }
            foreach (Study study in studiesToRemove)
            {
                removeStudySubtree(study);
            }
        }

        private static void removeStudySubtree(Study study)
        {
            // Children are removed first, iterating over a copy of the list, and only then is the
            // study itself unlinked and detached.
            foreach (IStudy derivedStudy in new List<IStudy>(study.DerivedStudies))
            {
                removeStudySubtree((Study)derivedStudy);
            }
            study.ResetUnderlyingStudy();
            study.DetachFromStudyManager();
        }

        private void replaceQuareviaDerivedStudies(Study study)
        {
            ICQGStudy pattern = study.HostedQuareviaStudy;
            ICQGStudyManager derivedQuareviaStudyManager = _studyManager.HostedQuareviaStudyManager;
            // Color signal parameters are captured from the parent before its children are
            // re-cloned, then passed with it to ApplyConditions once all children are done.
            IList<TypedPair<string, string>> signalParameterColors = AOUtils.CollectColorSignalParameters(pattern);
            foreach (Study derivedStudy in study.DerivedStudies)
            {
                ICQGStudy derivedQuareviaStudy = derivedStudy.HostedQuareviaStudy;
                // Each child is cloned with its parent's hosted study as the pattern; the
                // recursion then uses the child's new hosted study as the pattern for its own
                // children.
                derivedQuareviaStudy = (ICQGStudy)derivedQuareviaStudyManager.AddStudyCloneAndTuneParameters(derivedQuareviaStudy, pattern);
                derivedStudy.ReplaceHostedQuareviaStudy(derivedQuareviaStudy, derivedQuareviaStudyManager,
                    _studyManager.TimeSeriesSpecification);
                replaceQuareviaDerivedStudies(derivedStudy);
            }
            AOUtils.ApplyConditions(pattern, signalParameterColors, study.IsRootStudy);
        }
    }
}
