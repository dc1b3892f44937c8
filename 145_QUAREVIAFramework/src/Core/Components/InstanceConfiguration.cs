namespace QUAREVIA.Framework.Core.Components
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;

    using QUAREVIA.Framework.Core.ComponentsContract;

    /// <summary>
    /// Configuration of one component, read from its <c>component</c> element: every child
    /// <c>&lt;argument name="..." value="..."/&gt;</c> becomes a named argument (the first one wins
    /// when a name repeats).
    /// </summary>
    internal sealed class InstanceConfiguration : IInstanceConfiguration
    {
        private const string ARGUMENT_ELEMENT = "argument";

        private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>();
        private readonly XmlElement _configuration;

        /// <summary>
        /// Reads the arguments of a component element.
        /// </summary>
        public InstanceConfiguration(XmlElement configuration)
        {
            _configuration = configuration;

            foreach (XmlNode node in configuration.ChildNodes)
            {
                XmlElement argument = node as XmlElement;
                if (argument == null || argument.LocalName != ARGUMENT_ELEMENT)
                {
                    continue;
                }

                string name = argument.GetAttribute("name");
                if (!_arguments.ContainsKey(name))
                {
                    _arguments.Add(name, argument.GetAttribute("value"));
                }
            }
        }

        /// <summary>
        /// A configuration without arguments, for objects created outside the configuration file.
        /// </summary>
        public static InstanceConfiguration CreateEmpty()
        {
            XmlDocument document = new XmlDocument();
            return new InstanceConfiguration(document.CreateElement("component", ComponentManager.NamespaceUri));
        }

        public IDictionary<string, string> Arguments
        {
            get { return _arguments; }
        }

        public XmlElement Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// Enumerations are parsed by name (case ignored) or number; other types go through their
        /// type converter with the invariant culture, e.g. "00:00:10" for a TimeSpan.
        /// </summary>
        public T GetOptionalArgument<T>(string name, T defaultValue)
        {
            string value;
            if (!_arguments.TryGetValue(name, out value))
            {
                return defaultValue;
            }

            try
            {
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), value, true);
                }

                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
            catch (Exception ex)
            {
                throw new ComponentConfigurationException(
                    string.Format("Value '{0}' of argument '{1}' is not a valid {2}.", value, name, typeof(T).Name), ex);
            }
        }

        public bool GetOptionalArgument(string name, out string value)
        {
            return _arguments.TryGetValue(name, out value);
        }
    }
}
