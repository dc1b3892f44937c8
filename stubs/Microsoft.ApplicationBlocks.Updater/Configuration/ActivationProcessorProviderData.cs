// Stand-in for the Updater Application Block's ActivationProcessorProviderData
// (Microsoft.ApplicationBlocks.Updater.Configuration): one activation step of a manifest, with the
// XML element that configures it.

using System.Xml;

namespace Microsoft.ApplicationBlocks.Updater.Configuration
{
    /// <summary>
    /// The configuration of an activation processor.
    /// </summary>
    public class ActivationProcessorProviderData
    {
        internal ActivationProcessorProviderData(XmlElement element)
        {
            AnyElement = element;
            TypeName = element.GetAttribute("type");
        }

        /// <summary>
        /// The manifest element of the step; its child elements are the processor's settings.
        /// </summary>
        public XmlElement AnyElement { get; private set; }

        /// <summary>
        /// The assembly-qualified name of the processor type.
        /// </summary>
        internal string TypeName { get; private set; }
    }
}
