/*
 * Provides a fixed set of root-finding methods as a class-based enumeration. Four static instances
 * each pair a name with a factory delegate that builds an IEquationSolver from an accuracy, an
 * iteration cap and a volatility range. The static constructor indexes the instances by name in a
 * SortedList, which GetValues, GetNames and FindByName read. Brent, NewtonSafe and Bisection wrap
 * a MonotonicBracketingStrategy over the range, while Newton ignores the range.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Options.Service.PricingCalculators
{
    public sealed class ImpliedVolatilitySolverType
    {
        #region Types
        /// <summary>
        /// All four private create methods share this signature, so any of them can back an
        /// instance.
        /// </summary>
        private delegate IEquationSolver SolverFactoryMethod(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility);
        #endregion

        #region Fields
        private readonly SolverFactoryMethod _factoryMethod;
        private readonly string _name;

        public static readonly ImpliedVolatilitySolverType BRENT = new ImpliedVolatilitySolverType(createBrentSolver, "Brent");
        public static readonly ImpliedVolatilitySolverType NEWTON_SAFE = new ImpliedVolatilitySolverType(createNewtonSafeSolver, "NewtonSafe");
        public static readonly ImpliedVolatilitySolverType NEWTON = new ImpliedVolatilitySolverType(createNewtonSolver, "Newton");
        public static readonly ImpliedVolatilitySolverType BISECTION = new ImpliedVolatilitySolverType(createBisectionSolver, "Bisection");
        #endregion

        #region Public Methods
        public static IList<ImpliedVolatilitySolverType> GetValues()
        {
            // SortedList orders by name, so the values come back as Bisection, Brent, Newton,
            // NewtonSafe rather than in declaration order.
            return _solverTypeByNameMap.Values;
        }

        public static IList<string> GetNames()
        {
            return _solverTypeByNameMap.Keys;
        }

        public static ImpliedVolatilitySolverType FindByName(string solverTypeName)
        {
            ImpliedVolatilitySolverType solverType;
            // A name outside the four registered ones, such as "Secant", yields found == false,
            // which VerifyArgument receives with the name inserted into the message.
            bool found = _solverTypeByNameMap.TryGetValue(solverTypeName, out solverType);
            ArgumentVerifier.VerifyArgument(found, "Incorrect solver type ({0}) came.", solverTypeName);
            return solverType;
        }
        #endregion

        #region Class Constructors

        /// <summary>
        /// Static field initializers run before this body, so the four instances already exist when
        /// they are listed here.
        /// </summary>
        static ImpliedVolatilitySolverType()
        {
            var allSolvers = new [] { BRENT, NEWTON_SAFE, NEWTON, BISECTION };
            _solverTypeByNameMap = new SortedList<string, ImpliedVolatilitySolverType>(allSolvers.Length);
            foreach (var solver in allSolvers)
            {
                // Add rejects a duplicate key, so every instance must keep a distinct name.
                _solverTypeByNameMap.Add(solver.Name, solver);
            }
        }

        private ImpliedVolatilitySolverType(SolverFactoryMethod factoryMethod, string name)
        {
            _factoryMethod = factoryMethod;
            _name = name;
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Forwards all four settings unchanged to the factory delegate chosen at construction.
        /// </summary>
        internal IEquationSolver Create(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility)
        {
            return _factoryMethod(accuracy, maxIterationsCount, minVolatility, maxVolatility);
        }
        #endregion

        public string Name { get { return _name; } }

        #region Private
        /// <summary>
        /// These constants set the first bracketing step and the factor by which it grows, shared
        /// by the three bracketing solvers.
        /// </summary>
        private const double DEFAULT_INITIAL_BRACKETING_STEP = 0.1;
        private const double DEFAULT_GROWTH_FACTOR = 1.6;

        private static readonly SortedList<string, ImpliedVolatilitySolverType> _solverTypeByNameMap;

        private static IEquationSolver createBrentSolver(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility)
        {
            return new BrentSolver(new MonotonicBracketingStrategy(DEFAULT_INITIAL_BRACKETING_STEP, DEFAULT_GROWTH_FACTOR, minVolatility, maxVolatility),
                                   accuracy, maxIterationsCount);
        }

        private static IEquationSolver createNewtonSafeSolver(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility)
        {
            return new NewtonSafeSolver(new MonotonicBracketingStrategy(DEFAULT_INITIAL_BRACKETING_STEP, DEFAULT_GROWTH_FACTOR, minVolatility, maxVolatility),
                                        accuracy, maxIterationsCount);
        }

        private static IEquationSolver createNewtonSolver(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility)
        {
            // Plain Newton iteration gets no bracket, so minVolatility and maxVolatility are
            // unused here.
            return new NewtonSolver(accuracy, maxIterationsCount);
        }

        private static IEquationSolver createBisectionSolver(double accuracy, uint maxIterationsCount, double minVolatility, double maxVolatility)
        {
            return new BisectionSolver(new MonotonicBracketingStrategy(DEFAULT_INITIAL_BRACKETING_STEP, DEFAULT_GROWTH_FACTOR, minVolatility, maxVolatility),
                                       accuracy, maxIterationsCount);
        }
        #endregion
    }
}
