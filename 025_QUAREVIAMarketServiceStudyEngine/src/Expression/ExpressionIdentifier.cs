using System;
using System.Text.RegularExpressions;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal abstract class ExpressionIdentifier
    {
        private const string COMMENTS_PATTERN = @"/\*.*?\*/";
        private static readonly Regex _commentsCleaner = new Regex(COMMENTS_PATTERN, RegexOptions.Compiled | RegexOptions.Singleline);

        private ICQGExpression _quareviaExpression;
        private string _expressionId;
        private string _expressionString;

        public string Id
        {
            get
            {
                initializeIfNeeded();
                return _expressionId;
            }
        }

        public override string ToString()
        {
            initializeIfNeeded();
            return string.Format("Expression id - {0}, expression string - {1}.", _expressionId, _expressionString);
        }

        private void initializeIfNeeded()
        {
            // A null expression from GetQuareviaExpression makes the next line throw, and the
            // lookup is retried on every call.
            if (_quareviaExpression == null)
            {
                _quareviaExpression = GetQuareviaExpression();
                _expressionId = _quareviaExpression.ID;
                _expressionString = _commentsCleaner.Replace(_quareviaExpression.GetDisplayString(), String.Empty);
            }
        }

        /// <summary>
        /// Called only from initializeIfNeeded, before the cached id and display string exist.
        /// </summary>
        protected abstract ICQGExpression GetQuareviaExpression();
    }
}
