/*
 * Finds the input at which a differentiable function reaches a target value, through an
 * IEquationSolver built by an ImpliedVolatilitySolverType over a definition interval. Setting the
 * interval or the solver type rebuilds the solver and carries over its current accuracy. Setting
 * Accuracy changes the existing solver in place. Calculate starts Solve from an initial guess and
 * throws ArithmeticException when the accuracy is not reached or the root is NaN or infinite.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Options.Service.PricingCalculators
{
    internal sealed class ImpliedVariableCalculator
    {
        #region Class Constructors

        /// <summary>
        /// Uses the given solver as is, with interval [0, 1] and a 10-iteration cap; _variableName
        /// stays null and _defaultInitialGuess stays 0.
        /// </summary>
        internal ImpliedVariableCalculator(IEquationSolver solver)
        {
            _variableInterval = new Interval(0, 1);
            _defaultMaxIterations = 10;
            _solver = solver;
        }

        public ImpliedVariableCalculator(string variableName, double defaultAccuracy, uint defaultMaxIterations,
                                         Interval variableInterval, double defaultInitialGuess, ImpliedVolatilitySolverType solverType)
        {
            _variableName = ArgumentVerifier.IsNotNull(variableName, nameof(variableName));
            _variableInterval = ArgumentVerifier.IsNotNull(variableInterval, nameof(variableInterval));
            _defaultMaxIterations = defaultMaxIterations;
            _defaultInitialGuess = defaultInitialGuess;

            // Must run last, because building the solver reads _variableInterval and
            // _defaultMaxIterations.
            setSolverType(solverType, defaultAccuracy);
        }

        #endregion

        private readonly uint _defaultMaxIterations;
        private Interval _variableInterval;
        private readonly double _defaultInitialGuess;
        private readonly string _variableName;
        private IEquationSolver _solver;
        private ImpliedVolatilitySolverType _solverType;

        #region Properties

        public double Accuracy
        {
            get { return _solver.Accuracy; }
            // Accuracy must be strictly positive, so 0 is rejected.
            set { _solver.Accuracy = ArgumentVerifier.IsGreater(value, 0, nameof(Accuracy) + " of the implied variable calculation"); }
        }

        public Interval VariableDefinitionInterval
        {
            get { return _variableInterval; }
            set
            {
                _variableInterval = ArgumentVerifier.IsNotNull(value, nameof(VariableDefinitionInterval));
                // The replacement solver keeps the old solver's accuracy and the stored iteration
                // cap but uses the new bounds.
                _solver = _solverType.Create(_solver.Accuracy, _defaultMaxIterations, value.LeftBound, value.RightBound);
            }
        }

        public ImpliedVolatilitySolverType SolverType
        {
            get { return _solverType; }
            set
            {
                // ImpliedVolatilitySolverType is a class, so null is possible and is rejected
                // before any rebuild.
                ArgumentVerifier.IsNotNull(value, nameof(SolverType));
                setSolverType(value, _solver.Accuracy);
            }
        }

        #endregion

        #region Other Methods

        public double Calculate(IDifferentiableFunction1D function, double targetValue)
        {
            return Calculate(function, targetValue, _defaultInitialGuess);
        }

        public double Calculate(IDifferentiableFunction1D function, double targetValue, double initialGuess)
        {
            // The solver searches for the input whose function value equals targetValue, starting
            // from initialGuess.
            EquationSolvingResult solvingResult = _solver.Solve(function, initialGuess, targetValue);
            if (!solvingResult.IsAccuracyReached)
            {
                ArgumentVerifier.ThrowValueCannotBeCalculated($"Unable to find { _variableName } with the requested accuracy.");
            }
            return ArgumentVerifier.IsValidOutput(solvingResult.Root, "Implied Volatility");
        }

        private void setSolverType(ImpliedVolatilitySolverType solverType, double accuracy)
        {
            // The solver is created before the type is recorded, so a throwing factory leaves both
            // the old solver and the old type in place.
            _solver = solverType.Create(accuracy, _defaultMaxIterations, _variableInterval.LeftBound, _variableInterval.RightBound);
            _solverType = solverType;
        }
        #endregion
    }
}
