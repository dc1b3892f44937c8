using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace WindowManagement.Tests
{
    /// <summary>
    /// Runs the message loop of the test thread, so that window events and Windows Forms timers
    /// are handled as in a running program.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Handles messages until <paramref name="condition"/> holds or <paramref name="timeoutMs"/>
        /// has passed; returns whether it holds.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// Handles messages for <paramref name="milliseconds"/>.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            PumpUntil(() => false, milliseconds);
        }
    }
}
