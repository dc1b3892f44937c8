using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.Accessories;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// Provides ability to track specified study curve changes.
    /// </summary>
    internal sealed class StudyCurveObserver : IStudyEngineObjectObserver, IDisposable
    {
        private ICQGCurve _quareviaCurve;
        private readonly QuareviaObjectEventsHandler _quareviaObjectEventsHandler;

        /// <summary>
        /// Nesting depth of Suspend calls. Each Resume must match a Suspend; onObjectChanged raises
        /// no event while it is above zero.
        /// </summary>
        private int _suspendUpdateCallsCount;

        #region StudyCurveObserver - IStudyEngineObjectObserver related implementation
        /// <summary>
        /// Suspends notification about study curve modifications.
        /// </summary>
        public void SuspendUpdateNotification()
        {
            _suspendUpdateCallsCount++;
        }

        /// <summary>
        /// Resumes notification about study curve modifications.
        /// </summary>
        public void ResumeUpdateNotification()
        {
            // Decrements first and then checks, so an unmatched Resume fails verification with the
            // count already at -1.
            QUAREVIAUtils.Verify(--_suspendUpdateCallsCount >= 0, "Unmatched IStudyEngineObjectObserver.ResumeUpdateNotification call.");
        }

        /// <summary>
        /// Event to indicate that study curve state changed.
        /// </summary>
        public event EventHandler<EventArgs> ObjectStateChanged;

        #endregion

        /// <summary>
        /// Disposes StudyCurveObserver.
        /// </summary>
        public void Dispose()
        {
            // Detaches the .NET handler first, then clears the COM handler only while the curve is
            // still attached.
            _quareviaObjectEventsHandler.ObjectChanged -= onObjectChanged;
            unsubscribeFromQuareviaCurveChanges();
        }

        /// <summary>
        /// Event to indicate that the study output count changed.
        /// </summary>
        public event EventHandler<EventArgs> QuareviaStudyOutputCountChanged;

        /// <summary>
        /// Creates new instance of StudyCurveObserver.
        /// </summary>
        /// <param name="quareviaCurve">COM-object to track for changes.</param>
        public static StudyCurveObserver Create(ICQGCurve quareviaCurve)
        {
            StudyCurveObserver studyCurveObserver = new StudyCurveObserver(quareviaCurve);
            studyCurveObserver.subscribeToQuareviaCurveChanges();
            // The handler is registered with the curve before onObjectChanged is attached; the
            // same handler instance is reused when the curve is replaced.
            studyCurveObserver._quareviaObjectEventsHandler.ObjectChanged += studyCurveObserver.onObjectChanged;

            return studyCurveObserver;
        }

        /// <summary>
        /// Replaces underlying COM-oject.
        /// </summary>
        /// <param name="quareviaCurve">New COM-object to host.</param>
        public void ReplaceHostedQuareviaCurve(ICQGCurve quareviaCurve)
        {
            // A reference check prevents detaching and reattaching the same curve.
            if (_quareviaCurve != quareviaCurve)
            {
                unsubscribeFromQuareviaCurveChanges();
                _quareviaCurve = quareviaCurve;
                subscribeToQuareviaCurveChanges();
            }
        }

        private void onObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // Only output-count changes are forwarded; all other engine event types are ignored.
            if (_suspendUpdateCallsCount == 0 && e.EventType == (Int32)_StudyEngineEventTypes.STUDY_OUTPUT_COUNT_CHANGED)
            {
                // inform all subscribers when object has been changed
                QuareviaStudyOutputCountChanged.InvokeEventHandler(this, EventArgs.Empty);
                // QuareviaStudyOutputCountChanged is raised first, so the owning curve merges its
                // outputs before the register reports the state change.
                ObjectStateChanged.InvokeEventHandler(this, EventArgs.Empty);
            }
        }

        private void subscribeToQuareviaCurveChanges()
        {
            _quareviaCurve.SetEventsHandler(_quareviaObjectEventsHandler);
        }

        private void unsubscribeFromQuareviaCurveChanges()
        {
            // SetEventsHandler(null) is called only on a curve that is still attached.
            if (Convert.ToBoolean(_quareviaCurve.IsAttached))
            {
                _quareviaCurve.SetEventsHandler(null);
            }
        }

        private StudyCurveObserver(ICQGCurve quareviaCurve)
        {
            _quareviaCurve = QUAREVIAUtils.EnsureArgumentNotNull(quareviaCurve, "quareviaCurve");
            _quareviaObjectEventsHandler = new QuareviaObjectEventsHandler();
            _suspendUpdateCallsCount = 0;
        }
    }
}
