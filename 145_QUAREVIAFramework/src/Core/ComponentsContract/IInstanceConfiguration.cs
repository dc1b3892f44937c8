namespace QUAREVIA.Framework.Core.ComponentsContract
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Configuration of one component instance, taken from its element in the component
    /// configuration file: the named arguments (<c>&lt;argument name="..." value="..."/&gt;</c>) and the
    /// element itself for components that read their own child elements.
    /// </summary>
    public interface IInstanceConfiguration
    {
        /// <summary>
        /// All arguments of the component, by name.
        /// </summary>
        IDictionary<string, string> Arguments { get; }

        /// <summary>
        /// The component's element in the configuration file.
        /// </summary>
        XmlElement Configuration { get; }

        /// <summary>
        /// Returns the argument converted to <typeparamref name="T"/>, or <paramref name="defaultValue"/>
        /// when the argument is absent.
        /// </summary>
        T GetOptionalArgument<T>(string name, T defaultValue);

        /// <summary>
        /// Gets the argument text; returns false (and null) when the argument is absent.
        /// </summary>
        bool GetOptionalArgument(string name, out string value);
    }
}
