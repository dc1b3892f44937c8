/*
 * Tracks a set of custom-object type ids over a COM custom-object subscription and turns its
 * notifications into .NET events. Callers pass the wanted ids to
 * SynchronizeSubscribedCustomObjects, which diffs them against the tracked list and adds or
 * removes each id on the subscription. Every id uses one shared events handler, whose change and
 * delete callbacks raise CustomObjectChanged and CustomObjectDeleted. A second handler is
 * registered for creations only while NewCustomObjectAdded has subscribers. Subclasses supply the
 * concrete subscription. It is built lazily from a lazily created subscription manager and cached
 * until the subscription reports its destruction or the object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.Accessories;
using QUAREVIA.Market.Service.StudyEngineContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal abstract class CustomObjectsObserverBase : ICustomObjectsObserver, IDisposable
    {
        #region Fields

        /// <summary>
        /// Type ids currently added to the subscription, kept in step with it so synchronization
        /// can diff against it and Dispose knows whether a RemoveAll is needed.
        /// </summary>
        private readonly List<Guid> _customObjectsTypeIds = new List<Guid>();

        private readonly IAoObjectsFactory _aoObjectsFactory;

        /// <summary>
        /// The single handler passed with every per-id Add and Remove; it routes change and delete
        /// notifications to OnCustomObjectChanged and destruction to subscriptionDestroyed.
        /// </summary>
        private readonly QuareviaObjectEventsHandler _customObjectsEventsHandler;

        private ICQGSubscriptionManager _subscriptionManager;

        private ICQGCustomObjectSubscription _objectsSubscription;

        private DataEventHandler<Guid> _newCustomObjectAdded;

        /// <summary>
        /// A separate handler registered through AddForCreated, so creation notifications are
        /// switched on and off as a whole without touching per-id registrations;
        /// releaseNewCustomObjectSubscription sets it to null.
        /// </summary>
        private QuareviaObjectEventsHandler _newCustomObjectEventsHandler;

        #endregion

        #region Provider

        /// <summary>
        /// Called by getCustomObjectSubscription whenever no subscription is cached; a COMException
        /// thrown here reaches callers as InvalidOperationException.
        /// </summary>
        protected abstract ICQGCustomObjectSubscription CreateCustomObjectSubscription();
        #endregion

        #region Constructors

        protected CustomObjectsObserverBase(IAoObjectsFactory factory)
        {
            _aoObjectsFactory = factory.EnsureArgumentNotNull("factory");
            _customObjectsEventsHandler = new QuareviaObjectEventsHandler();
            _customObjectsEventsHandler.ObjectChanged += OnCustomObjectChanged;
            _customObjectsEventsHandler.SubscriptionDestroyed += subscriptionDestroyed;
            _newCustomObjectEventsHandler = new QuareviaObjectEventsHandler();
            _newCustomObjectEventsHandler.ObjectChanged += onNewCustomObjectAdded;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Created through the factory on first read and reused afterwards; subclasses read it
        /// inside CreateCustomObjectSubscription.
        /// </summary>
        protected ICQGSubscriptionManager SubscriptionManager => getSubscriptionManager();

        #endregion

        #region ICustomObjectsObserver Members

        public event DataEventHandler<Guid> NewCustomObjectAdded
        {
            add
            {
                var handler = value.EnsureArgumentNotNull("value");
                // The combined delegate goes to updateNewCustomObjectSubscription, which registers
                // the creation handler with the COM subscription only when the first subscriber
                // arrives.
                var newValue = (DataEventHandler<Guid>)EventsHelper.AddUniqueSubscriber(_newCustomObjectAdded, handler);
                updateNewCustomObjectSubscription(newValue);
            }

            remove
            {
                var handler = value.EnsureArgumentNotNull("value");
                // Removing the last subscriber leaves null, which makes
                // updateNewCustomObjectSubscription call RemoveAll for the creation handler.
                var newValue = (DataEventHandler<Guid>)Delegate.Remove(_newCustomObjectAdded, handler);
                updateNewCustomObjectSubscription(newValue);
            }
        }

        public event DataEventHandler<Guid> CustomObjectDeleted;

        public event DataEventHandler<Guid> CustomObjectChanged;

        void ICustomObjectsObserver.SynchronizeSubscribedCustomObjects(IEnumerable<Guid> customObjectTypeIds)
        {
            // A null sequence fails verification before any diff is done.
            customObjectTypeIds.VerifyArgumentNotNull("customObjectTypeIds");
            synchronizeSubscribedCustomObjects(customObjectTypeIds);
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Log.Info("[CustomObjectsObserverBase] Dispose started.");
            try
            {
                // Runs first, so any remaining NewCustomObjectAdded subscribers are dropped, with
                // an error logged, before the per-id handler is detached.
                releaseNewCustomObjectSubscription();
                _customObjectsEventsHandler.ObjectChanged -= OnCustomObjectChanged;
                _customObjectsEventsHandler.SubscriptionDestroyed -= subscriptionDestroyed;
                // RemoveAll is issued only when ids were subscribed. Any failure in this block is
                // logged rather than thrown out of Dispose.
                if (_customObjectsTypeIds.Count != 0)
                    getCustomObjectSubscription().RemoveAll(_customObjectsEventsHandler);
                // Clears the cached COM references; the lazy getters would create new ones if
                // called again.
                _subscriptionManager = null;
                _objectsSubscription = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[CustomObjectsObserverBase.Dispose] Failed to unsunscribe from subscription managers.");
            }
            finally
            {
                Log.Info("[CustomObjectsObserverBase] Dispose Finished.");
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual so subclasses can claim extra operation codes first and pass the rest here; only
        /// change and delete codes are handled.
        /// </summary>
        protected virtual void OnCustomObjectChanged(object sender, ObjectChangedEventArgs eventArgs)
        {
            Guid objectTypeId = eventArgs.ObjectTypeId;
            switch (eventArgs.EventType)
            {
                case EOperationCode.CustomObjectChanged:
                    onCustomObjectChanged(objectTypeId);
                    break;

                case EOperationCode.CustomObjectDeleted:
                    onCustomObjectDeleted(objectTypeId);
                    break;

                default:
                    // Any other operation code is reported through a failed verification.
                    QUAREVIAUtils.Verify(false, "Not supported event type {0}.", eventArgs.EventType);
                    break;
            }
        }

        #endregion

        #region Private Methods

        private void releaseNewCustomObjectSubscription()
        {
            // With no subscribers nothing is registered for creations, so the handler is left in
            // place.
            if (_newCustomObjectAdded == null)
                return;

            Log.Error("[CustomObjectsObserverBase.releaseNewCustomObjectSubscription] Customers of the class should unsubscribe from all events before disposing!");
            // Passing null unregisters the creation handler. The handler is then cleared, so any
            // later add or remove on NewCustomObjectAdded fails the "Object is disposed!"
            // verification.
            updateNewCustomObjectSubscription(null);
            _newCustomObjectEventsHandler = null;
        }

        /// <summary>
        /// Stores the new delegate and touches the COM subscription only on a null/non-null
        /// transition. For example, going from no handler to one calls AddForCreated, going from
        /// two handlers to one does nothing, and going from one to none calls RemoveAll.
        /// </summary>
        private void updateNewCustomObjectSubscription(DataEventHandler<Guid> newValue)
        {
            QUAREVIAUtils.Verify(_newCustomObjectEventsHandler != null, "Object is disposed!");
            DataEventHandler<Guid> oldValue = _newCustomObjectAdded;
            _newCustomObjectAdded = newValue;
            if (oldValue == null && newValue != null)
                modifyNewCustomObjectSubscription(true);
            else if (oldValue != null && newValue == null)
                modifyNewCustomObjectSubscription(false);
        }

        private void modifyNewCustomObjectSubscription(bool toAddSubscription)
        {
            string operationName = toAddSubscription ? "Subscription" : "Unsubscription";
            Log.Debug("[CustomObjectsObserverBase.modifyNewCustomObjectSubscription] {0} is started.", operationName);
            try
            {
                // Getting the subscription may create it and the manager lazily; COM failures from
                // creation or registration are rethrown as InvalidOperationException with the
                // original as inner exception.
                ICQGCustomObjectSubscription subscription = getCustomObjectSubscription();
                if (toAddSubscription)
                    subscription.AddForCreated(_newCustomObjectEventsHandler);
                else
                    subscription.RemoveAll(_newCustomObjectEventsHandler);
            }
            catch (COMException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
            finally
            {
                Log.Debug("[CustomObjectsObserverBase.modifyNewCustomObjectSubscription] {0} is finished.", operationName);
            }
        }

        private void onNewCustomObjectAdded(object sender, ObjectChangedEventArgs eventArgs)
        {
            // Subscribers receive only the type id of the created object.
            _newCustomObjectAdded.SafeInvoke(this, new DataEventArgs<Guid>(eventArgs.ObjectTypeId));
        }

        private void synchronizeSubscribedCustomObjects(IEnumerable<Guid> newTypeIds)
        {
            // Copy of the requested ids. Each id already tracked is removed from it, so what
            // remains are the ids to add. For example, tracked {A, B} and requested {B, C} leave C
            // to subscribe and put A in removedIds. A request id given twice loses one copy per
            // match, so the extra copy is subscribed again.
            var newIds = new List<Guid>(newTypeIds);
            // Removals are collected first and applied after the loop, because
            // unsubscribeFromTypeId removes from _customObjectsTypeIds, which is being enumerated
            // here.
            var removedIds = new List<Guid>();
            foreach (Guid current in _customObjectsTypeIds)
            {
                if (!newIds.Remove(current))
                    removedIds.Add(current);
            }

            foreach (Guid removedId in removedIds)
            {
                unsubscribeFromTypeId(removedId);
            }

            foreach (Guid addedId in newIds)
            {
                subscribeForTypeId(addedId);
            }
        }

        /// <summary>
        /// On destruction the tracked ids are forgotten and both cached references dropped, so the
        /// next subscribe builds a new subscription and manager from the factory.
        /// </summary>
        private void subscriptionDestroyed(object sender, EventArgs e)
        {
            Log.Error("[CustomObjectsObserverBase.subscriptionManagerDestroyed] Clearing collection of subscribed objects.");
            _customObjectsTypeIds.Clear();
            _objectsSubscription = null;
            _subscriptionManager = null;
        }

        private void onCustomObjectChanged(Guid objectTypeId)
        {
            CustomObjectChanged.SafeInvoke(this, new DataEventArgs<Guid>(objectTypeId));
        }

        private void onCustomObjectDeleted(Guid objectTypeId)
        {
            // The id is removed from tracking and from the subscription before the deletion event
            // is raised, so handlers see the observer already detached from that object.
            unsubscribeFromTypeId(objectTypeId);
            CustomObjectDeleted.SafeInvoke(this, new DataEventArgs<Guid>(objectTypeId));
        }

        private void unsubscribeFromTypeId(Guid objectTypeId)
        {
            Log.Debug("[CustomObjectsObserverBase.unsubscribeFromTypeId {0}] Start.", objectTypeId);
            try
            {
                // The id leaves the tracked list before the COM call is made.
                _customObjectsTypeIds.Remove(objectTypeId);
                getCustomObjectSubscription().Remove(objectTypeId.ToString(), _customObjectsEventsHandler);
            }
            catch (COMException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
            finally
            {
                Log.Debug("[CustomObjectsObserverBase.unsubscribeFromTypeId {0}] Finish.", objectTypeId);
            }
        }

        private void subscribeForTypeId(Guid objectTypeId)
        {
            Log.Debug("[CustomObjectsObserverBase.subscribeForTypeId] Start.");
            try
            {
                _customObjectsTypeIds.Add(objectTypeId);
                getCustomObjectSubscription().Add(objectTypeId.ToString(), _customObjectsEventsHandler);
            }
            catch (COMException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
            finally
            {
                Log.Debug("[CustomObjectsObserverBase.subscribeForTypeId] Finish.");
            }
        }

        /// <summary>
        /// Creates the subscription through the subclass on first use and returns the cached one
        /// afterwards, until subscriptionDestroyed or Dispose clears it.
        /// </summary>
        private ICQGCustomObjectSubscription getCustomObjectSubscription()
        {
            if (_objectsSubscription == null)
            {
                Log.Debug("[CustomObjectsObserverBase.getCustomObjectSubscription] Start.");
                try
                {
                    _objectsSubscription = CreateCustomObjectSubscription();
                    return _objectsSubscription;
                }
                catch (COMException e)
                {
                    throw new InvalidOperationException(e.Message, e);
                }
                finally
                {
                    Log.Debug("[CustomObjectsObserverBase.getCustomObjectSubscription] Finish.");
                }
            }
            return _objectsSubscription;
        }

        private ICQGSubscriptionManager getSubscriptionManager()
        {
            if (_subscriptionManager == null)
                _subscriptionManager = _aoObjectsFactory.CreateQuareviaSubscriptionManager();
            return _subscriptionManager;
        }

        #endregion

    }
}
