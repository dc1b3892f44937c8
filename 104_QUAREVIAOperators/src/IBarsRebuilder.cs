/*
 * Asks for bars to be rebuilt by time range, entirely, or between two indexes.
 */
using System;

namespace QUAREVIA.Operators
{
    public interface IBarsRebuilder
    {
        void RebuildRange(DateTime startTime, DateTime endTime);
        void RebuildAll();
        void RebuildFromCurrent(int start, int end);
    }
}
