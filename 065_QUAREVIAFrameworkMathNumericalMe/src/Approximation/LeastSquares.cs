/*
 * Solves the linear system prepared by the fitting code. The row arrays become a Mapack matrix and
 * the right-hand side becomes a one-column matrix. Matrix.Solve returns a coefficient column,
 * which is copied into a flat array. If the solve throws InvalidOperationException, it is rethrown
 * as an ArithmeticException whose message prints both matrices.
 */
using Mapack;
using System;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal sealed class LeastSquares : IRegression
    {
        public double[] Calculate(double[][] x, double[] y)
        {
            int rows = y.Length;
            Matrix solution;
            // matrixA and arrayB are declared outside the try and start as null so the catch block
            // can still print them.
            Matrix matrixA = null;
            Matrix arrayB = null;
            double[] result;
            try
            {
                matrixA = new Matrix(x);
                arrayB = new Matrix(rows, 1);
                for (int i = 0; i < y.Length; ++i)
                {
                    arrayB[i, 0] = y[i];
                }
                // Solving matrixA·X = arrayB gives X one row per column of matrixA, so the result
                // has one value per basis function.
                solution = matrixA.Solve(arrayB);
            }
            catch (InvalidOperationException ex)
            {
                // The original exception is kept as the inner exception; the message only adds the
                // text of both matrices.
                throw new ArithmeticException
                    ("matrix Of system is:" + Environment.NewLine +
                     matrixA + Environment.NewLine +
                     "right hand side is:" + Environment.NewLine + arrayB, ex);
            }

            result = new double[solution.Rows];
            for (int i = 0; i < solution.Rows; ++i)
            {
                result[i] = solution[i, 0];
            }
            return result;
        }
    }
}
