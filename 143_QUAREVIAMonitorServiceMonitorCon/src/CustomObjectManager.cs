/*
 * Keeps the study manager supervisor in step with three observers of custom objects: custom
 * studies, custom conditions and trading systems, all created by the study factory. The
 * constructor builds the observers and attaches handlers to their change and delete events, and
 * Dispose detaches those handlers before disposing each observer. Each event passes the object's
 * Guid to the matching supervisor method, and then DataLayoutChanged is raised. Studies and
 * trading systems share one pair of handlers, which also re-run SynchronizeCustomObjects;
 * condition events skip that step.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using System;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal sealed class CustomObjectManager : IDisposable
    {
        #region Private fields

        private readonly IStudyManagerSupervisor _studyManagerSupervisor;
        private readonly ICustomObjectsObserver _customStudiesObserver;
        private readonly ICustomObjectsObserver _customConditionsObserver;
        private readonly ICustomObjectsObserver _tradingSystemsObserver;
        #endregion

        public CustomObjectManager(IStudyFactory studyFactory, IStudyManagerSupervisor studyManagerSupervisor)
        {
            _studyManagerSupervisor    = studyManagerSupervisor;
            _customStudiesObserver     = studyFactory.CreateCustomStudiesObserver();
            _customConditionsObserver  = studyFactory.CreateCustomConditionsObserver();
            _tradingSystemsObserver    = studyFactory.CreateTradingSystemsObserver();

            // The observers are assigned just above, so subscribing here cannot reach a null
            // field.
            subscribeForCustomObjectsObservers();
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Handlers are detached before the observers are disposed, so no handler stays
            // attached to a disposed observer.
            unsubscribeFromCustomObjectsObservers();

            _customStudiesObserver.Dispose();
            _customConditionsObserver.Dispose();
            _tradingSystemsObserver.Dispose();
        }

        #endregion

        /// <summary>
        /// Raised with EventArgs.Empty through EventsHelper after every handled change or delete,
        /// once the supervisor has been updated.
        /// </summary>
        public event EventHandler<EventArgs> DataLayoutChanged;

        /// <summary>
        /// Reads the current template and passes each observer the ids of its kind that occur in
        /// template.Studies. It is public and also runs inside the study and trading-system
        /// handlers.
        /// </summary>
        public void SynchronizeCustomObjects()
        {
            // The template manager is requested with a null argument. Its Studies collection is
            // the only source for all three id lists below.
            var template = _studyManagerSupervisor.GetTemplateManager(null);

            var allCustomStudies = DioComponentsProvider.GetCustomStudiesIds(template.Studies);
            var allTradingSystems = DioComponentsProvider.GetTradingSystemsIds(template.Studies);
            var allCustomConditions = DioComponentsProvider.GetConditionsIds(template.Studies);

            _customStudiesObserver.SynchronizeSubscribedCustomObjects(allCustomStudies);
            _tradingSystemsObserver.SynchronizeSubscribedCustomObjects(allTradingSystems);
            _customConditionsObserver.SynchronizeSubscribedCustomObjects(allCustomConditions);
        }

        private void subscribeForCustomObjectsObservers()
        {
            _customStudiesObserver.CustomObjectDeleted += onCustomStudyDeleted;
            _customStudiesObserver.CustomObjectChanged += onCustomStudyChanged;

            // Trading systems are routed to the study handlers. A changed trading system therefore
            // goes through SynchronizeCustomStudies, and a deleted one through RemoveCustomStudy.
            _tradingSystemsObserver.CustomObjectDeleted += onCustomStudyDeleted;
            _tradingSystemsObserver.CustomObjectChanged += onCustomStudyChanged;

            _customConditionsObserver.CustomObjectDeleted += onCustomConditionDeleted;
            _customConditionsObserver.CustomObjectChanged += onCustomConditionChanged;
        }

        /// <summary>
        /// This must mirror subscribeForCustomObjectsObservers handler for handler, or a delegate
        /// stays attached after Dispose.
        /// </summary>
        private void unsubscribeFromCustomObjectsObservers()
        {
            _customStudiesObserver.CustomObjectDeleted -= onCustomStudyDeleted;
            _customStudiesObserver.CustomObjectChanged -= onCustomStudyChanged;

            _tradingSystemsObserver.CustomObjectDeleted -= onCustomStudyDeleted;
            _tradingSystemsObserver.CustomObjectChanged -= onCustomStudyChanged;

            _customConditionsObserver.CustomObjectDeleted -= onCustomConditionDeleted;
            _customConditionsObserver.CustomObjectChanged -= onCustomConditionChanged;
        }

        /// <summary>
        /// Condition handlers update the supervisor and raise DataLayoutChanged, but unlike the
        /// study handlers they do not resynchronize the observers' subscriptions.
        /// </summary>
        private void onCustomConditionChanged(object sender, DataEventArgs<Guid> e)
        {
            _studyManagerSupervisor.SynchronizeCustomConditions(e.Data);
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }
        private void onCustomConditionDeleted(object sender, DataEventArgs<Guid> e)
        {
            _studyManagerSupervisor.RemoveCustomCondition(e.Data);
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }
        private void onCustomStudyChanged(object sender, DataEventArgs<Guid> e)
        {
            _studyManagerSupervisor.SynchronizeCustomStudies(e.Data);
            // Runs after the supervisor update, so the template read inside
            // SynchronizeCustomObjects already reflects the change.
            SynchronizeCustomObjects();
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }
        private void onCustomStudyDeleted(object sender, DataEventArgs<Guid> e)
        {
            _studyManagerSupervisor.RemoveCustomStudy(e.Data);
            SynchronizeCustomObjects();
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }
    }
}
