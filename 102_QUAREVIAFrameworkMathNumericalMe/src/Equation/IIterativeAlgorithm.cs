/*
 * Shared settings for iterative routines: an iteration cap and an accuracy target, both readable
 * and writable by callers.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Equation
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Issue with PCL libraries")]
    public interface IIterativeAlgorithm
    {
        uint MaxIterationsCount { get; set; }

        double Accuracy { get; set; }
    }
}
