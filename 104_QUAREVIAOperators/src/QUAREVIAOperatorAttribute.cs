/*
 * Tags an operator class with an expression string, at most once per class, and the tag does not
 * pass to subclasses. FillInvalids defaults to true and can be changed as a named attribute
 * argument.
 */
using System;

namespace QUAREVIA.Operators
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class QUAREVIAOperatorAttribute: Attribute
    {
        private readonly string _expression;
        private bool            _fillInvalids = true;

        public QUAREVIAOperatorAttribute(string expression)
        {
            _expression = expression;
        }

        public string Expression
        {
            get { return _expression; }
        }

        public bool FillInvalids
        {
            get { return _fillInvalids; }
            set { _fillInvalids = value; }
        }
    }
}
