using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Control of the application's UI thread.</summary>
    public static class ApplicationDirector
    {
        private const int POLL_INTERVAL_MILLISECONDS = 50;

        /// <summary>
        /// Waits on the UI thread until <paramref name="condition"/> becomes true or
        /// <paramref name="timeoutSeconds"/> pass, processing window messages meanwhile so that
        /// asynchronous work (a BackgroundWorker finishing, for example) can complete. Returns
        /// whether the condition became true.
        /// </summary>
        public static bool WaitForAsyncChangeToTrue(MethodUtil.Func<bool> condition, int timeoutSeconds)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(condition, "condition");

            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                if (stopwatch.Elapsed.TotalSeconds >= timeoutSeconds)
                {
                    Log.Warn("[ApplicationDirector.WaitForAsyncChangeToTrue] The condition did not become true within {0} s.", timeoutSeconds);
                    return false;
                }

                Application.DoEvents();
                Thread.Sleep(POLL_INTERVAL_MILLISECONDS);
            }
            return true;
        }
    }
}
