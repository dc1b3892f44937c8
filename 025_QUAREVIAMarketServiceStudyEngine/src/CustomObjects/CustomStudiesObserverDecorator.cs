/*
 * Wraps another custom-objects observer so that each change notification first refreshes the study
 * output definition cache for that id and is then raised again. Creation and deletion
 * subscriptions, synchronization and disposal go straight to the wrapped observer. Only
 * CustomObjectChanged is intercepted, through a handler attached in Create and detached in
 * Dispose.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngineContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class CustomStudiesObserverDecorator : ICustomObjectsObserver, IDisposable
    {
        #region Fields

        private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;

        private readonly ICustomObjectsObserver _customObjectsObserver;

        #endregion

        #region Constructors

        /// <summary>
        /// Private so instances come only from Create, which also attaches the change handler.
        /// </summary>
        private CustomStudiesObserverDecorator(ICustomObjectsObserver customObjectsObserver, IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            _studyOutputDefinitionCache = studyOutputDefinitionCache.EnsureArgumentNotNull("studyOutputDefinitionCache");
            _customObjectsObserver = customObjectsObserver.EnsureArgumentNotNull("customObjectsObserver");
        }

        #endregion

        #region Public Event Handlers

        /// <summary>
        /// Handlers are attached to the wrapped observer itself, so the sender they receive is that
        /// observer, not this decorator.
        /// </summary>
        public event DataEventHandler<Guid> NewCustomObjectAdded
        {
            add
            {
                _customObjectsObserver.NewCustomObjectAdded += value;
            }

            remove
            {
                _customObjectsObserver.NewCustomObjectAdded -= value;
            }
        }

        public event DataEventHandler<Guid> CustomObjectDeleted
        {
            add
            {
                _customObjectsObserver.CustomObjectDeleted += value;
            }

            remove
            {
                _customObjectsObserver.CustomObjectDeleted -= value;
            }
        }

        /// <summary>
        /// Raised by onCustomStudyChanged after the cache refresh, with the wrapped observer's
        /// event args passed through unchanged.
        /// </summary>
        public event DataEventHandler<Guid> CustomObjectChanged;

        #endregion

        #region Public Methods

        public void SynchronizeSubscribedCustomObjects(System.Collections.Generic.IEnumerable<Guid> customObjectTypeIds)
        {
            _customObjectsObserver.SynchronizeSubscribedCustomObjects(customObjectTypeIds);
        }

        public void Dispose()
        {
            // The change handler is detached before the wrapped observer is disposed.
            _customObjectsObserver.CustomObjectChanged -= onCustomStudyChanged;
            _customObjectsObserver.Dispose();
        }

        #endregion

        #region Provider

        public static CustomStudiesObserverDecorator Create(
            ICustomObjectsObserver customObjectsObserver,
            IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            var observer = new CustomStudiesObserverDecorator(customObjectsObserver, studyOutputDefinitionCache);
            observer._customObjectsObserver.CustomObjectChanged += observer.onCustomStudyChanged;
            return observer;
        }

        #endregion

        #region Private Methods

        private void onCustomStudyChanged(object sender, DataEventArgs<Guid> e)
        {
            // Refreshing before raising the event means handlers already see the cache updated for
            // the changed id.
            _studyOutputDefinitionCache.Refresh(e.Data);

            CustomObjectChanged.SafeInvoke(this, e);
        }

        #endregion
    }
}
