/*
 * Carries the 1-based number of the part being sent and the total count of parts, which the
 * progress page uses to build its message.
 */
using System;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public sealed class StepStartedEventArgs : EventArgs
    {
        public int CurrentStep { get; private set; }

        public int TotalSteps { get; private set; }

        public StepStartedEventArgs(int currentStep, int totalSteps)
        {
            CurrentStep = currentStep;
            TotalSteps = totalSteps;
        }
    }
}
