/*
 * Identifies an expression as one output of a COM curve. GetQuareviaExpression indexes the curve's
 * OutputExpressionWithOffset with the stored output index, and does so on every call rather than
 * caching the result.
 */
using AutomationLib;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal sealed class OutputExpressionIdentifier : ExpressionIdentifier
    {
        #region Fields

        private readonly ICQGCurve _quareviaCurve;

        private readonly int _outputIndex;

        #endregion

        #region Constructors

        public OutputExpressionIdentifier(ICQGCurve quareviaCurve, int outputIndex)
        {
            _quareviaCurve = quareviaCurve;

            _outputIndex = outputIndex;
        }

        #endregion

        #region Protected Methods

        protected override ICQGExpression GetQuareviaExpression()
        {
            return _quareviaCurve.OutputExpressionWithOffset[_outputIndex];
        }

        #endregion

    }
}
