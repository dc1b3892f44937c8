/*
 * Base for background steps driven by a BackgroundWorker. Execute reports 0, logs the call, runs
 * the derived ExecuteInternal, and reports 100 unless cancellation was requested; derived code
 * uses IsStopRequested, WaitWhilePaused and OnProgress. Each instance maps its own 0–100 progress
 * into a sub-range of the worker's bar, so several operations can share one worker and fill
 * separate parts of it.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Performs a long operation. May run as a background task. Supports progress reports, interrupting, pausing and
  ///   resuming work.
  /// </summary>
  public abstract class LongOperation
  {
    #region Construction

    /// <summary>
    /// Uses the whole progress bar.
    /// </summary>
    protected LongOperation(BackgroundWorker worker) : this(worker, new Range<int>(0, 100))
    {
    }

    protected LongOperation(BackgroundWorker worker, Range<int> progressRange)
    {
      _worker = worker.EnsureArgumentNotNull("worker");
      _progressRange = progressRange.EnsureArgumentNotNull("progressRange");
      // Both ends must lie within 0–100.
      QUAREVIAUtils.VerifyArgument(
        progressRange.Start >= 0 &&
        progressRange.End <= 100,
        "progressRange is out of range [0,100].");
    }

    #endregion

    #region Operations
    /// <summary>
    ///   Executes the object.
    /// </summary>
    /// <param name="parameters">Parameters.</param>
    /// <param name="doWorkEventArgs">Arguments.</param>
    public void Execute(object parameters, DoWorkEventArgs doWorkEventArgs)
    {
      OnProgress(0);
      Log.Info("Calling '{0}.ExecuteInternal'\nparameters:{1}", GetType().Name, parameters.ToDisplayString());

      // An exception from ExecuteInternal propagates and skips the final 100 report.
      ExecuteInternal(parameters, doWorkEventArgs);

      if (!IsStopRequested)
        OnProgress(100);
    }

    /// <summary>
    ///   Executes the object.
    /// </summary>
    /// <param name="parameters">Parameters.</param>
    /// <param name="doWorkEventArgs">Arguments.</param>
    protected abstract void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs);

    #endregion

    #region Properties

    public virtual bool IsPaused
    {
      [DebuggerStepThrough]
      get { return _isPaused; }
      [DebuggerStepThrough]
      set { _isPaused = value; }
    }

    #region Utils

    /// <summary>
    /// Blocks the calling thread, checking every 50 ms, and returns at once when not paused;
    /// cancellation is not checked while waiting.
    /// </summary>
    protected void WaitWhilePaused()
    {
      while (IsPaused)
      {
        Thread.Sleep(50);
      }
    }

    protected bool IsStopRequested
    {
      [DebuggerStepThrough]
      get { return _worker.CancellationPending; }
    }

    protected void OnProgress(int progress)
    {
      // Reporting is skipped when the worker is not running, so an operation can also run directly
      // on the caller's thread.
      if (_worker.IsBusy)
      {
        // Integer math: with range 70–100 and progress 50, 70 + 30*50/100 = 85.
        var result = _progressRange.Start + (_progressRange.End - _progressRange.Start)*progress/100;
        _worker.ReportProgress(result);
      }
    }

    #endregion

    #endregion
    #region Data members

    private readonly BackgroundWorker _worker;
    private bool _isPaused;
    private readonly Range<int> _progressRange;

    #endregion
  }
}
