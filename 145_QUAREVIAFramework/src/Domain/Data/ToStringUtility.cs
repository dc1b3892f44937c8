using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Builds the text of an object for logs, in the form
    /// <c>TypeName { Name1 = Value1, Name2 = Value2 }</c>. Collections are written as their items
    /// in brackets and null as <c>null</c>.
    /// </summary>
    public class ToStringUtility
    {
        private const string NULL_TEXT = "null";

        private readonly Type _type;
        private readonly StringBuilder _members = new StringBuilder();

        /// <summary>
        /// Starts the text of an object of the given type.
        /// </summary>
        /// <param name="type">Type of the object.</param>
        public ToStringUtility(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Appends a named value.
        /// </summary>
        /// <param name="name">Name of the value.</param>
        /// <param name="value">The value.</param>
        public ToStringUtility Append(string name, object value)
        {
            appendSeparator();
            _members.Append(name).Append(" = ");
            appendValue(value);
            return this;
        }

        /// <summary>
        /// Appends the text of the base class.
        /// </summary>
        /// <param name="baseText">Text returned by the base class.</param>
        public ToStringUtility AppendBase(string baseText)
        {
            return Append("base", baseText);
        }

        /// <summary>
        /// Appends values without names.
        /// </summary>
        /// <param name="values">The values.</param>
        public ToStringUtility AppendValues(IEnumerable values)
        {
            foreach (object value in values)
            {
                appendSeparator();
                appendValue(value);
            }
            return this;
        }

        /// <summary>
        /// Returns the text built so far.
        /// </summary>
        public override string ToString()
        {
            string typeName = _type != null ? _type.Name : NULL_TEXT;
            return _members.Length == 0
                ? typeName + " { }"
                : typeName + " { " + _members + " }";
        }

        private void appendSeparator()
        {
            if (_members.Length > 0)
                _members.Append(", ");
        }

        private void appendValue(object value)
        {
            if (value == null)
            {
                _members.Append(NULL_TEXT);
                return;
            }

            if (value is IEnumerable && !(value is string))
            {
                _members.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                        _members.Append(", ");
                    first = false;
                    _members.Append(item == null ? NULL_TEXT : Convert.ToString(item, CultureInfo.InvariantCulture));
                }
                _members.Append(']');
                return;
            }

            _members.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
