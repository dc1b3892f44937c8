/*
 * Turns a form function's parameter vector into a scalar objective for minimization: the weighted
 * sum of squared residuals over all nodes, divided by the fixed scale _sigma squared. The gradient
 * and the Hessian (2·JᵀJ) are built from the form's derivatives with respect to its parameters.
 * Every evaluation first pushes args into the shared form through AcceptParameters, so the form
 * always holds the parameters of the most recent call. _sigma is computed once in the constructor
 * from the form's initial parameters.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using Mapack;
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
{
    internal sealed class ChiFunction : ITwiceDifferentiableFunction
    {
        public ChiFunction(IFormFunction form, double[] x, double[] y, double[] w)
        {
            _x = x;
            _y = y;
            _w = w;
            _form = form;
            _numberOfNodes = x.Length;
            _numberOfParams = form.InitialParameters.Length;
            // _sigma squared is the mean weighted squared residual at the initial parameters. For
            // example, residuals 1 and 3 with weight 1 give (1 + 9) / 2 = 5, so _sigma = √5.
            _sigma = System.Math.Sqrt(calculateSquaredNormCoef(form.InitialParameters));
            // The Jacobian is allocated once and refilled by each Hessian call, so the same Matrix
            // instance is returned every time.
            _jacobian = new Matrix(_numberOfNodes, _numberOfParams);
        }

        public double CalculateValue(double[] args)
        {
            _form.AcceptParameters(args);

            double member;
            double sigmaSquared = 0;
            for (int i = 0; i < _numberOfNodes; ++i)
            {
                member = (_y[i] - _form.CalculateValue(_x[i])) * _w[i];
                sigmaSquared += member * member;
            }

            // Dividing by _sigma² makes the value at the initial parameters equal the number of
            // nodes. With the example above, 10 / 5 = 2.
            return sigmaSquared / (_sigma * _sigma);
        }

        public Matrix CalculateGradient(double[] args)
        {
            _form.AcceptParameters(args);

            double[] derivatives;
            double multiplier;
            Matrix result = new Matrix(_numberOfParams, 1);
            {
                for (int j = 0; j < _numberOfParams; ++j)
                {
                    result[j, 0] = 0;
                }
            }
            for (int i = 0; i < _numberOfNodes; ++i)
            {
                derivatives = _form.CalculateDerivatives(_x[i]);
                // The derivative of ((y − f)·w)² / σ² with respect to parameter j is −2·(y −
                // f)·w²·∂f/∂p_j / σ². The multiplier holds every factor except −2·∂f/∂p_j.
                multiplier = (_y[i] - _form.CalculateValue(_x[i])) * _w[i] * _w[i] / (_sigma * _sigma);
                for (int j = 0; j < _numberOfParams; ++j)
                {
                    result[j, 0] += -2 * derivatives[j] * multiplier;
                }
            }

            return result;
        }

        public Matrix CalculateHessian(double[] args)
        {
            Matrix jacobianMatrix = calculateJacobian(args);

            // Only first derivatives of the form enter here, through JᵀJ; the factor 2 matches the
            // 2 in the gradient.
            return (jacobianMatrix.Transpose() * jacobianMatrix) * 2;
        }

        public int NumberOfArgs => _numberOfParams;

        private Matrix calculateJacobian(double[] args)
        {
            _form.AcceptParameters(args);
            double[] derivatives;
            for (int i = 0; i < _jacobian.Rows; ++i)
            {
                derivatives = _form.CalculateDerivatives(_x[i]);
                for (int k = 0; k < _jacobian.Columns; ++k)
                {
                    // Each entry is the derivative of the scaled residual w·(y − f)/σ with respect
                    // to parameter k, which gives the −1.
                    _jacobian[i, k] = -1 * _w[i] * derivatives[k] / _sigma;
                }
            }
            return _jacobian;
        }

        private double calculateSquaredNormCoef(double[] args)
        {
            _form.AcceptParameters(args);
            double squaredNorm = 0;
            double member;
            for (int i = 0; i < _numberOfNodes; ++i)
            {
                member = _w[i] * (_y[i] - _form.CalculateValue(_x[i]));
                squaredNorm += member * member;
            }
            return squaredNorm / _numberOfNodes;
        }

        private IFormFunction _form;
        private double[] _x;
        private double[] _y;
        private double[] _w;
        private int _numberOfNodes;
        private int _numberOfParams;
        private readonly double _sigma;
        private Matrix _jacobian;

    }// sealed class ChiFunction

}// namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
