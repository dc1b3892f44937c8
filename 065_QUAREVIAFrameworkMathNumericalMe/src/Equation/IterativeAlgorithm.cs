using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Represents iterative algorithm with properties common for all iterative algorithms:
    /// accuracy and maximum iterations count.
    /// </summary>
    public abstract class IterativeAlgorithm: IIterativeAlgorithm
    {
        private double _accuracy;
        private uint _maxIterationsCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="IterativeAlgorithm"/> class.
        /// </summary>
        /// <param name="accuracy">Desired accuracy.</param>
        /// <param name="maxIterationsCount">Maximum number of allowed search iterations.</param>
        public IterativeAlgorithm(double accuracy, uint maxIterationsCount)
        {
            // Both assignments go through the property setters, so invalid values throw
            // ArgumentException when the object is constructed.
            Accuracy = accuracy;
            MaxIterationsCount = maxIterationsCount;
        }

        /// <summary>
        /// Gets or sets desired accuracy.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="value"/> must be positive.</exception>
        public double Accuracy
        {
            get
            {
                return _accuracy;
            }

            set
            {
                // A zero accuracy would make the stopping tests in the solvers unreachable.
                QUAREVIAUtils.VerifyArgument(value > 0, "Accuracy should be greater than zero");
                _accuracy = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum number of allowed iterations.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="value"/> must be positive.</exception>
        public uint MaxIterationsCount
        {
            get
            {
                return _maxIterationsCount;
            }

            set
            {
                // Zero is rejected so that every solver performs at least one iteration.
                QUAREVIAUtils.VerifyArgument(value != 0, "MaxIterationsCount should be greater than zero");
                _maxIterationsCount = value;
            }
        }
    }
}
