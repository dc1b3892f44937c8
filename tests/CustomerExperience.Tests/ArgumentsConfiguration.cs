/*
 * Implements IInstanceConfiguration over a dictionary filled from alternating name and value
 * strings, and supplies no XML configuration element. The typed lookup casts the stored string to
 * T. It therefore works for string, but when the name is present and T is any other type, the cast
 * throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Xml;

using QUAREVIA.Framework.Core.ComponentsContract;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// A component's configuration with only the given arguments.
    /// </summary>
    internal sealed class ArgumentsConfiguration : IInstanceConfiguration
    {
        private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>();

        public ArgumentsConfiguration(params string[] namesAndValues)
        {
            // The strings are read two at a time. With an odd count the last name reads past the
            // end of the array and throws, and a repeated name makes Add throw.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                _arguments.Add(namesAndValues[i], namesAndValues[i + 1]);
            }
        }

        public IDictionary<string, string> Arguments
        {
            get { return _arguments; }
        }

        public XmlElement Configuration
        {
            get { return null; }
        }

        public T GetOptionalArgument<T>(string name, T defaultValue)
        {
            string value;
            // A missing name returns the default; a present one is returned as the raw string,
            // cast to T.
            return _arguments.TryGetValue(name, out value) ? (T)(object)value : defaultValue;
        }

        public bool GetOptionalArgument(string name, out string value)
        {
            return _arguments.TryGetValue(name, out value);
        }
    }
}
