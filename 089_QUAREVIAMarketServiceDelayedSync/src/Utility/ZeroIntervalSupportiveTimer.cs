/*
 * Wraps a Windows Forms timer and handles an interval of zero, which that timer does not accept,
 * by raising Tick synchronously in a loop inside Start. The loop ends when a handler calls Stop or
 * no handler is attached. For non-zero intervals the Windows Forms timer raises Tick repeatedly
 * until Stop. The _started flag makes a repeated Start a no-op.
 */
using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility
{
   internal sealed class ZeroIntervalSupportiveTimer : IDisposable
   {
      #region Public Events
      public event EventHandler Tick ;
      #endregion

      #region Private Attributes
      private readonly System.Windows.Forms.Timer _timer ;
      private readonly int                        _interval ;
      private          bool                       _started ;
      #endregion

      #region Constructor
      public ZeroIntervalSupportiveTimer(
         int interval)
      {
         _interval = interval ;
         _timer    = new System.Windows.Forms.Timer() ;
         _timer.Tick +=
            onTimerTick ;
      }
      #endregion

      #region Public Methods
      public void Start()
      {
         if (_started)
         {
            return ;
         }
         _started = true ;

         if (_interval == 0)
         {
            // A handler must call Stop for this loop to end, as the queue's tick handler does.
            while (_started &&
                   Tick != null)
            {
               onTimerTick(this, EventArgs.Empty) ;
            }
         }
         else
         {
            _timer.Interval = _interval ;
            _timer.Start() ;
         }
      }

      public void Stop()
      {
         _started = false ;

         _timer.Stop() ;
      }
      #endregion

      #region IDisposable Invocation
      public void Dispose()
      {
         _timer.Dispose() ;
      }
      #endregion

      #region Private Auxiliary Methods
      private void onTimerTick(
         object   sender,
         EventArgs e) 
      {
         EventsHelper.InvokeEventHandler(Tick, sender, e) ;
      }
      #endregion
   }
}
