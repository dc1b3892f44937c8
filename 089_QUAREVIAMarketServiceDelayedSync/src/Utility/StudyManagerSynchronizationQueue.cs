/*
 * Queues delayed-synchronization study managers and brings each one's subjacent study manager into
 * line with its superjacent source, one per timer tick, in the order they were added. A tick takes
 * the head of the list, synchronizes it, and restarts the timer only while entries remain. Remove,
 * Clear and ProcessAll stop the timer when they empty the list, so it runs only while the list
 * holds entries. A manager with pending deserialization data gets its subjacent manager rebuilt
 * from that data and only its structure aligned. Any other manager has its subjacent manager
 * cloned or updated and its structure, parameters and conditions aligned. Both paths end by
 * switching the manager to its subjacent one.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility
{
   public sealed class StudyManagerSynchronizationQueue : System.IDisposable
   {
      #region Private Attributes
      /// <summary>
      /// Drives the one-at-a-time processing. With interval zero it raises ticks synchronously
      /// inside Start, so an Add made while the timer is idle processes the whole list before
      /// returning.
      /// </summary>
      private readonly ZeroIntervalSupportiveTimer _timer ;
      /// <summary>
      /// Pending managers in FIFO order, without duplicates; index 0 is the next one a tick
      /// processes. Entries are cast to the delayed interface on the way in, and membership tests
      /// compare those references.
      /// </summary>
      private readonly IList<IDelayedSynchronizationStudyManager> _studyManagersToProcess ;
      /// <summary>
      /// Used only for managers that carry deserialization data, to rebuild their subjacent manager
      /// from that data.
      /// </summary>
      private readonly IDelayedSynchronizationStudyManagerFactory _delayedSynchronizationStudyManagerFactory ;
      #endregion

      #region Constructor
      /// <summary>
      /// interval goes to the timer in milliseconds, as System.Windows.Forms.Timer uses them; zero
      /// switches it to synchronous ticking.
      /// </summary>
      public StudyManagerSynchronizationQueue(
         int                                     interval, 
         IDelayedSynchronizationStudyManagerFactory delayedSynchronizationStudyManagerFactory)
      {
         _timer = new ZeroIntervalSupportiveTimer(interval) ;
         _timer.Tick +=
            onTimerTick ;

         _delayedSynchronizationStudyManagerFactory = delayedSynchronizationStudyManagerFactory ;

         _studyManagersToProcess = new List<IDelayedSynchronizationStudyManager>() ;
      }
      #endregion

      #region Public Properties
      public bool IsEmpty
      {
         get
         {
            return (_studyManagersToProcess.Count == 0) ;
         }
      }

      public int Count
      {
         get
         {
            return _studyManagersToProcess.Count ;
         }
      }
      #endregion

      #region Public Methods
      public void Add(
         IStudyManager studyManager)
      {
         // The log line is written even when the manager is already queued. A duplicate leaves its
         // position and the timer untouched, and starting a running timer has no effect, so the
         // wait for the head item is not reset.
         Log.Debug("[StudyManagerSynchronizationQueue.Add] : Study manager {0}, {1} added in synchronization queue.", studyManager.RootStudy.Name, studyManager.Symbol) ;

         var delayedSynchronizationStudyManager = cast(studyManager) ;
         if (_studyManagersToProcess.Contains(delayedSynchronizationStudyManager))
         {
            return ;
         }

         _studyManagersToProcess.Add(delayedSynchronizationStudyManager) ;
         _timer.Start() ;
      }

      public void Remove(
         IStudyManager studyManager)
      {
         Log.Debug("[StudyManagerSynchronizationQueue.Remove] : Study manager {0}, {1} removed from synchronization queue.", studyManager.RootStudy.Name, studyManager.Symbol) ;

         var delayedSynchronizationStudyManager = cast(studyManager) ;
         // The timer is stopped only when this call actually removed an entry and left the list
         // empty, which keeps a tick from finding nothing to process.
         if (_studyManagersToProcess.Remove(delayedSynchronizationStudyManager) &&
             _studyManagersToProcess.Count == 0)
         {
            _timer.Stop() ;
         }
      }

      public bool Contains(
         IStudyManager studyManager)
      {
         var delayedSynchronizationStudyManager = 
            cast(studyManager) ;

         return _studyManagersToProcess.Contains(delayedSynchronizationStudyManager) ;
      }

      public void Clear()
      {
         Log.Debug("[StudyManagerSynchronizationQueue.Clear] : Synchronization queue cleared.") ;

         _studyManagersToProcess.Clear() ;
         _timer.Stop() ;
      }

      /// <summary>
      /// Synchronizes a queued manager at once instead of waiting for its turn; a manager not in
      /// the list is ignored. Remove afterwards drops it and stops the timer if it was the last
      /// entry; the other entries keep their order.
      /// </summary>
      public void Process(
         IStudyManager studyManager)
      {
         var delayedSynchronizationStudyManager = cast(studyManager) ;
         if (_studyManagersToProcess.Contains(delayedSynchronizationStudyManager))
         {
            Log.Debug("[StudyManagerSynchronizationQueue.Process] : Processing study manager {0}, {1} out of turn.", studyManager.RootStudy.Name, studyManager.Symbol) ;

            synchronizeSubjacentStudyManager(delayedSynchronizationStudyManager) ;
            Remove(delayedSynchronizationStudyManager) ;
         }
      }

      public void ProcessAll()
      {
         Log.Debug("[StudyManagerSynchronizationQueue.ProcessAll] : Going to process study managers without timeout.") ;

         // Stopping first keeps a tick from taking items while the list is walked. Every entry is
         // synchronized in order, and the list is emptied at the end rather than item by item.
         _timer.Stop() ;
         foreach (IDelayedSynchronizationStudyManager studyManager in _studyManagersToProcess)
         {
            synchronizeSubjacentStudyManager(studyManager) ;
         }
         _studyManagersToProcess.Clear() ;
      }

      /// <summary>
      /// True as soon as any queued manager still holds deserialization data, meaning it would take
      /// the deserialization path when processed; an empty list yields false.
      /// </summary>
      public bool HasDeserializationPendingStudyManagers()
      {
         foreach (IDelayedSynchronizationStudyManager studyManager in _studyManagersToProcess)
         {
            if (isDeserializationPending(studyManager))
            {
               return true ;
            }
         }
         return false ;
      }
      #endregion

      #region IDisposable Invocation
      /// <summary>
      /// The list is emptied and the timer stopped before the timer is released.
      /// </summary>
      public void Dispose()
      {
         Clear() ;
         _timer.Dispose() ;
      }
      #endregion

      #region Private Auxiliary Methods
      private void onTimerTick(
         object   sender,
         System.EventArgs e) 
      {
         // Stopping before the work makes the next item wait a full interval after this one
         // finishes. With interval zero, the restart below re-enters Start and raises the next
         // tick synchronously, so draining n entries nests n Start calls.
         _timer.Stop() ;

         // Relies on the timer being stopped whenever the list becomes empty.
         QUAREVIAUtils.Verify(_studyManagersToProcess.Count >= 1, "Queue shall be stopped in case it is empty.") ;
         var delayedSynchronizationStudyManager = _studyManagersToProcess[0] ;
         _studyManagersToProcess.RemoveAt(0) ;

         synchronizeSubjacentStudyManager(delayedSynchronizationStudyManager) ;
         if (_studyManagersToProcess.Count != 0)
         {
            _timer.Start() ;
         } 
      }

      /// <summary>
      /// The path is chosen per manager when it is processed: non-null DeserializationData selects
      /// the deserialization path, and anything else selects the full one. Either way, the switch
      /// to the subjacent manager happens only after that manager has been assigned and aligned.
      /// </summary>
      private void synchronizeSubjacentStudyManager(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager)
      {
         Log.Debug("[StudyManagerSynchronizationQueue.synchronizeSubjacentStudyManager] : Synchronizing study manager {0}, {1}.", delayedSynchronizationStudyManager.RootStudy.Name, delayedSynchronizationStudyManager.Symbol) ;

         if (isDeserializationPending(delayedSynchronizationStudyManager))
         {
            // force subjacent study manager check deserialization data.
            synchronizeSubjacentStudyManagerOnDeserialization(delayedSynchronizationStudyManager) ;
         } 
         else
         {
            synchronizeSubjacentStudyManagerFull(delayedSynchronizationStudyManager) ;
         }
         delayedSynchronizationStudyManager.SwitchToSubjacentStudyManager() ;
      }

      private static bool isDeserializationPending(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager)
      {
         return (delayedSynchronizationStudyManager.DeserializationData != null) ;
      }

      /// <summary>
      /// Replaces any existing subjacent manager with one the factory builds from the data, and
      /// assigns it before aligning. It then aligns symbol, chart specification and study
      /// structure; study parameters and conditions are left as deserialized.
      /// </summary>
      private void synchronizeSubjacentStudyManagerOnDeserialization(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager)
      {
         var deserializationData =
            delayedSynchronizationStudyManager.DeserializationData ;

         var subjacentStudyManager = 
            _delayedSynchronizationStudyManagerFactory.DeserializeSubjacentStudyManager(deserializationData) ;
         delayedSynchronizationStudyManager.SubjacentStudyManager = subjacentStudyManager ;

         synchronizeSubjacentChartSpecificationAndSymbol(
            delayedSynchronizationStudyManager, 
            subjacentStudyManager) ;
         synchronizeStudyManagerStructureOnDeserialization(
            delayedSynchronizationStudyManager, 
            subjacentStudyManager) ;
      }

      /// <summary>
      /// The symbol is replaced first, and then studies without a subjacent counterpart are
      /// repointed. The chart specification built from the delayed manager replaces the subjacent
      /// one only when Equals reports a difference, so an unchanged specification causes no
      /// replacement.
      /// </summary>
      private void synchronizeSubjacentChartSpecificationAndSymbol(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager, 
         IStudyManager                       subjacentStudyManager)
      {
         var chartSpecification = 
            delayedSynchronizationStudyManager.BuildChartSpecification() ;
         var symbol              = 
            delayedSynchronizationStudyManager.Symbol ;

         if (subjacentStudyManager.Symbol != symbol)
         {
            // do not use IStudyManager.Clone(,true) because of transitive symbol synchronization on creating study.
            subjacentStudyManager.ReplaceSymbol(symbol) ;
            switchMissingStudiesOnSymbolChange(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         }
         if (subjacentStudyManager.BuildChartSpecification().Equals(chartSpecification) == false)
         {
            subjacentStudyManager.ReplaceChartSpecification(chartSpecification) ;
         }
      }

      /// <summary>
      /// Structure only, in the order deletions, additions, then hidden studies.
      /// </summary>
      private static void synchronizeStudyManagerStructureOnDeserialization(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         removeDeletedStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         addNewStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         removeHiddenStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
      }

      /// <summary>
      /// With no subjacent manager yet, one is cloned from the superjacent manager using the
      /// delayed manager's chart specification and symbol, so the separate symbol and chart step is
      /// skipped. An existing one is updated in place. Both then get the full structural, parameter
      /// and condition alignment.
      /// </summary>
      private void synchronizeSubjacentStudyManagerFull(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager)
      {
         var subjacentStudyManager = delayedSynchronizationStudyManager.SubjacentStudyManager ;
         if (subjacentStudyManager == null)
         {
            // synchronize subjacent study manager chart specification like 
            // it shall be on deserialization case
            var chartSpecification = 
               delayedSynchronizationStudyManager.BuildChartSpecification() ;
            var symbol              = 
               delayedSynchronizationStudyManager.Symbol ;
            subjacentStudyManager =
               delayedSynchronizationStudyManager.SuperjacentStudyManager.Clone(
                  chartSpecification, 
                  symbol, 
                  true) ;

            // synchronize subjacent study manager data source like if it was loaded.
            delayedSynchronizationStudyManager.SubjacentStudyManager = subjacentStudyManager ;
         } 
         else
         {
            synchronizeSubjacentChartSpecificationAndSymbol(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         }

         // synchronize structure and studies parameters according to superjacent.
         synchronizeStudyManager(delayedSynchronizationStudyManager, subjacentStudyManager) ;
      }

      /// <summary>
      /// For each study of the delayed manager whose tag has no study in the subjacent manager,
      /// points that study at the superjacent study with the same tag, passing true to
      /// SetSuperjacentStudy. Studies that do have a subjacent counterpart are left as they are.
      /// </summary>
      private void switchMissingStudiesOnSymbolChange(
         IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager,
         IStudyManager                       subjacentStudyManager)
      {
         foreach (IDelayedSynchronizationStudy delayedSynchronizationStudy in delayedSynchronizationStudyManager.Studies)
         {
            if (subjacentStudyManager.GetStudyByTag(delayedSynchronizationStudy.Tag) == null)
            {
               var superjacentStudy = delayedSynchronizationStudyManager.SuperjacentStudyManager.GetStudyByTag(delayedSynchronizationStudy.Tag) ;
               delayedSynchronizationStudy.SetSuperjacentStudy(superjacentStudy, true) ;
            }
         }
      }

      /// <summary>
      /// Removals and additions run first so that the tag sets match before the parameter and
      /// condition passes look up each study's counterpart by tag.
      /// </summary>
      private static void synchronizeStudyManager(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         removeDeletedStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         addNewStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         removeHiddenStudies(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         modifyChangedStudyParameters(delayedSynchronizationStudyManager, subjacentStudyManager) ;
         replaceConditions(delayedSynchronizationStudyManager, subjacentStudyManager) ;
      }

      /// <summary>
      /// Here and below, the first manager is the source and the subjacent one is the target. A
      /// subjacent study is marked deleted when the source has no study with its tag, unless it is
      /// hidden. Example: subjacent tags A, B (hidden) and C against source A removes only C.
      /// </summary>
      private static void removeDeletedStudies(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         var deletedStudyTags = new List<object>() ;
         foreach (IStudy subjacentStudy in subjacentStudyManager.Studies)
         {
            IStudy superjacentStudy = delayedSynchronizationStudyManager.GetStudyByTag(subjacentStudy.Tag) ;
            if ((superjacentStudy == null) && (subjacentStudy.IsHidden == false))
            {
               deletedStudyTags.Add(subjacentStudy.Tag) ;
            }
         }
         StudyManagersEqualizer.EqualizeStructureOnRemoving(new[] { subjacentStudyManager }, 
                                                            delayedSynchronizationStudyManager, 
                                                            deletedStudyTags) ;
      }

      private static void addNewStudies(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         StudyManagersEqualizer.EqualizeStructureOnAdding(
            delayedSynchronizationStudyManager,
            new[] { subjacentStudyManager }) ;
      }

      /// <summary>
      /// Removes subjacent studies that are visible while their source counterpart is hidden; for
      /// example, source A hidden and subjacent A visible removes A. The Verify expects every
      /// subjacent study to have a source counterpart once the removal and addition steps have run.
      /// </summary>
      private static void removeHiddenStudies(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         var hiddenStudyTags = new List<object>() ;
         foreach (IStudy subjacentStudy in subjacentStudyManager.Studies)
         {
            IStudy superjacentStudy = delayedSynchronizationStudyManager.GetStudyByTag(subjacentStudy.Tag) ;
            QUAREVIAUtils.Verify(superjacentStudy != null, "Study manager should contain study with specified tag.") ;
            if (superjacentStudy.IsHidden && subjacentStudy.IsHidden == false)
            {
               hiddenStudyTags.Add(subjacentStudy.Tag) ;
            }
         }
         StudyManagersEqualizer.EqualizeStructureOnRemoving(new[] { subjacentStudyManager }, 
                                                            delayedSynchronizationStudyManager, 
                                                            hiddenStudyTags) ;
      }

      /// <summary>
      /// Applies a snapshot of the source study's parameters only when AreParametersEquals reports
      /// a difference; a missing subjacent study is skipped after CheckStructure.
      /// </summary>
      private static void modifyChangedStudyParameters(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         foreach (IStudy superjacentStudy in delayedSynchronizationStudyManager.Studies)
         {
            var subjacentStudy = subjacentStudyManager.GetStudyByTag(superjacentStudy.Tag) ;
            StudyManagersEqualizer.CheckStructure(subjacentStudy, 
                                                  subjacentStudyManager, 
                                                  superjacentStudy) ;

            if (subjacentStudy != null &&
                !CompareUtility.AreParametersEquals(subjacentStudy, superjacentStudy))
            {
               subjacentStudy.ApplyParameters(superjacentStudy.GetParametersSnapshot()) ;
            }
         }
      }

      /// <summary>
      /// Conditions are replaced for every matched study without comparing them first; false is
      /// passed as ReplaceConditions' third argument.
      /// </summary>
      private static void replaceConditions(
         IStudyManager delayedSynchronizationStudyManager, 
         IStudyManager subjacentStudyManager)
      {
         foreach (IStudy superjacentStudy in delayedSynchronizationStudyManager.Studies)
         {
            var subjacentStudy = subjacentStudyManager.GetStudyByTag(superjacentStudy.Tag) ;
            StudyManagersEqualizer.CheckStructure(subjacentStudy, 
                                                  subjacentStudyManager, 
                                                  superjacentStudy) ;

            if (subjacentStudy != null)
            {
               ConditionOperators.ReplaceConditions(
                  subjacentStudy, 
                  superjacentStudy, 
                  false) ;
            }
         }
      }

      /// <summary>
      /// Add, Remove, Contains and Process all go through this. A null or a non-delayed
      /// IStudyManager is handed to the verification helpers before the cast is made.
      /// </summary>
      private static IDelayedSynchronizationStudyManager cast(
         IStudyManager instance)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(instance, "instance") ;
         QUAREVIAUtils.VerifyArgument(
            instance is IDelayedSynchronizationStudyManager, 
            "Instance is of unexpected type.") ;

         return (IDelayedSynchronizationStudyManager) instance ;
      }
      #endregion
   }
}
