/*
 * Decides when cells of a monitor fall asleep or wake, using two Windows Forms timers whose ticks
 * run on the UI thread. PostUpdateCellSleepingModel starts a short update timer. Its single tick
 * calls RefreshCellSleepingModel, which subclasses override to mark cells awake or pending to
 * sleep. The base version then starts the longer sleeping timer while the setter still holds
 * pending cells. Each tick of that timer asks the setter to sleep cells whose delay has passed,
 * and the timer stops itself once none remain. Sleep and WakeUp toggle IsEntirelyAsleep, which
 * blocks refreshes, and Dispose releases both timers.
 */
#region

using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping{
    internal abstract class CellSleepingControllerBase : IDisposable{
        #region Constants and Fields

        /// <summary>
        /// Default interval, in milliseconds, between checks of the sleeping timer, so expired
        /// cells are put to sleep at most about 10 seconds late.
        /// </summary>
        private const int UPDATE_CELL_SLEEPING_STATE_TIMEOUT = 10000;
        /// <summary>
        /// Delay before a posted refresh runs, in milliseconds; calling Start on a timer that is
        /// already running does not restart it, so several posts within 100 ms fold into one
        /// refresh.
        /// </summary>
        private const int REFRESH_STATE_CALL_TIMEOUT = 100;
        private readonly ICellSleepingModel _cellSleepingModel;
        private readonly ICellSleepingStateSetter _cellSleepingStateSetter;
        /// <summary>
        /// Stays null when invisibilitySleepingSeconds is 0 or less, so every use checks for null.
        /// </summary>
        private Timer _cellSleepingTimer;
        private Timer _updateStateTimer;
        private IDataflowTracker _dataflowTracker;

        #endregion

        #region Constructors

        protected CellSleepingControllerBase(ICellSleepingModel cellSleepingModel,
            ICellSleepingStateSetter cellSleepingStateSetter, int invisibilitySleepingSeconds,
            IDataflowTracker dataflowTracker) : this(cellSleepingModel, cellSleepingStateSetter,
            invisibilitySleepingSeconds, UPDATE_CELL_SLEEPING_STATE_TIMEOUT,
            dataflowTracker){}

        /// <summary>
        /// Lets callers choose the sleeping timer interval. The setter gets the timeout before any
        /// timer exists; with CellSleepingStateManager a negative value fails its argument check,
        /// and zero clears its pending cells.
        /// </summary>
        internal CellSleepingControllerBase(ICellSleepingModel cellSleepingModel,
            ICellSleepingStateSetter cellSleepingStateSetter, int invisibilitySleepingSeconds,
            int updateCellSleepingStateTimeout, IDataflowTracker dataflowTracker){
            _cellSleepingModel = cellSleepingModel.EnsureArgumentNotNull("cellSleepingModel");
            _cellSleepingStateSetter = cellSleepingStateSetter.EnsureArgumentNotNull("cellSleepingStateSetter");
            _dataflowTracker = dataflowTracker.EnsureArgumentNotNull("dataflowTracker");
            _updateStateTimer = createTimer(REFRESH_STATE_CALL_TIMEOUT, onUpdateStateTimerTick);
            _cellSleepingStateSetter.SetSleepingTimeout(invisibilitySleepingSeconds);

            // create sleeping timer only if we need to sleep columns as 
            // result of this call
            if (invisibilitySleepingSeconds > 0){
                _cellSleepingTimer = createTimer(updateCellSleepingStateTimeout, onCellSleepingTimerTick);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Both timers are null afterwards, so a second Dispose does nothing, but
        /// PostUpdateCellSleepingModel must not be called after Dispose because it starts
        /// _updateStateTimer without a null check.
        /// </summary>
        public void Dispose(){
            disposeTimer(ref _cellSleepingTimer, onCellSleepingTimerTick);
            disposeTimer(ref _updateStateTimer, onUpdateStateTimerTick);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by Sleep and WakeUp; while true, posted refreshes are refused and update ticks
        /// return early.
        /// </summary>
        public bool IsEntirelyAsleep{
            get; private set;
        }

        protected ICellSleepingStateSetter CellSleepingStateSetter => _cellSleepingStateSetter;

        protected ICellSleepingModel CellSleepingModel => _cellSleepingModel;

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes are deferred through the update timer rather than run inline, so bursts of
        /// calls cost one refresh.
        /// </summary>
        public void PostUpdateCellSleepingModel(){
            if (IsEntirelyAsleep){
                Log.Warn("[CellSleepingControllerBase.PostUpdateCellSleepingModel] Trying to update cell sleeping model while entirely sleeping.");
                return;
            }

            _updateStateTimer.Start();
        }

        /// <summary>
        /// Overrides set cell states first and call this last, so the pending check sees the cells
        /// they just queued.
        /// </summary>
        protected virtual void RefreshCellSleepingModel(){
            if (_cellSleepingTimer != null && _cellSleepingStateSetter.ContainsCellsPendingToSleep){
                _cellSleepingTimer.Start();
            }
        }

        public void Sleep(){
            // Stopping the update timer first keeps a queued refresh from waking cells after the
            // mass sleep below.
            _updateStateTimer.Stop();
            IsEntirelyAsleep = true;
            sleepAllCells();
        }

        private void sleepAllCells(){
            // FilterColumns with All matches every column, so each cell in the grid is queued to
            // sleep. The setter's Sleep then unsubscribes all pending cells at once without
            // waiting for their timeout; with CellSleepingStateManager cells are queued only when
            // the timeout is above zero.
            CellStateFilterResult matchedColumns = CellSleepingModel.FilterColumns(CellGroupStateFlags.All);
            CellSleepingStateSetter.SetSleepingStateInColumns(matchedColumns.MatchedIndices, true);
            CellSleepingStateSetter.Sleep();
        }

        /// <summary>
        /// Cells are not subscribed here; the posted refresh decides which ones to wake.
        /// </summary>
        public void WakeUp(){
            IsEntirelyAsleep = false;
            PostUpdateCellSleepingModel();
        }

        private void onUpdateStateTimerTick(object sender, EventArgs e){
            // Guards a tick that was already scheduled when Sleep ran.
            if (IsEntirelyAsleep){
                return;
            }

            using (new DisposableDataflowReporter(_dataflowTracker, DataflowCheckpoint.Prepare, DataflowCheckpoint.Draw)){
                RefreshCellSleepingModel();
                // Stopping after the refresh makes the update timer one-shot until the next post.
                _updateStateTimer.Stop();
            }
        }

        private void onCellSleepingTimerTick(object sender, EventArgs e){
            sleepIfTimeoutExceeded();
        }

        /// <summary>
        /// The sleeping timer stops once nothing is pending and is started again by
        /// RefreshCellSleepingModel when new cells are queued.
        /// </summary>
        private void sleepIfTimeoutExceeded(){
            _cellSleepingStateSetter.SleepIfTimeoutExceeded();

            if (!_cellSleepingStateSetter.ContainsCellsPendingToSleep){
                _cellSleepingTimer.Stop();
            }
        }

        /// <summary>
        /// Takes the field by reference so the caller's field is cleared; detaching the handler
        /// before Dispose stops further ticks from reaching this instance.
        /// </summary>
        private static void disposeTimer(ref Timer timer, EventHandler handler){
            if (timer != null){
                timer.Stop();
                timer.Tick -= handler;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The new timer is not started; callers start it with Start when needed.
        /// </summary>
        private static Timer createTimer(int interval, EventHandler handler){
            Timer newTimer = new Timer{Interval = interval};
            newTimer.Tick += handler;

            return newTimer;
        }

        #endregion
    }
}
