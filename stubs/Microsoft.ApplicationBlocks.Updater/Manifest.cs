// Stand-in for the Updater Application Block's Manifest (Microsoft.ApplicationBlocks.Updater): one
// update, read from a manifest document of this form:
//
//   <manifest manifestId="{guid}">
//     <application applicationId="...">
//       <location>folder of the application</location>
//     </application>
//     <files base="folder of the files, relative to the manifest">
//       <file source="name relative to the base" />
//     </files>
//     <activation>
//       <tasks>
//         <task type="assembly-qualified IActivationProcessor type">settings of the step</task>
//       </tasks>
//     </activation>
//   </manifest>

using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// An update: the application it is for, its files and its activation steps.
    /// </summary>
    public class Manifest
    {
        private readonly List<Uri> _files = new List<Uri>();
        private readonly List<ActivationProcessorProviderData> _activationProcessors =
            new List<ActivationProcessorProviderData>();

        /// <summary>
        /// Reads a manifest element found at <paramref name="location"/>.
        /// </summary>
        /// <exception cref="FormatException">A required element or attribute is missing.</exception>
        internal Manifest(XmlElement element, Uri location)
        {
            if (element.LocalName != "manifest")
            {
                throw new FormatException("The document at " + location + " is not an update manifest.");
            }
            ManifestId = new Guid(requiredAttribute(element, "manifestId"));
            var application = element["application"];
            if (application == null)
            {
                throw new FormatException("The manifest " + ManifestId + " names no application.");
            }
            var applicationLocation = application["location"];
            Application = new ApplicationManifest(application.GetAttribute("applicationId"),
                applicationLocation != null ? applicationLocation.InnerText.Trim() : ".");

            var files = element["files"];
            FilesBase = location;
            if (files != null)
            {
                FilesBase = new Uri(location, files.GetAttribute("base"));
                if (!FilesBase.AbsoluteUri.EndsWith("/"))
                {
                    FilesBase = new Uri(FilesBase.AbsoluteUri + "/");
                }
                foreach (XmlElement file in files.GetElementsByTagName("file"))
                {
                    _files.Add(new Uri(FilesBase, requiredAttribute(file, "source")));
                }
            }
            var activation = element["activation"];
            var tasks = activation != null ? activation["tasks"] : null;
            if (tasks != null)
            {
                foreach (XmlElement task in tasks.GetElementsByTagName("task"))
                {
                    _activationProcessors.Add(new ActivationProcessorProviderData(task));
                }
            }
        }

        /// <summary>
        /// Whether the update is to be applied.
        /// </summary>
        public bool Apply { get; set; }

        /// <summary>
        /// The application the update is for.
        /// </summary>
        public ApplicationManifest Application { get; private set; }

        /// <summary>
        /// The id of the manifest.
        /// </summary>
        internal Guid ManifestId { get; private set; }

        /// <summary>
        /// The folder the file sources are relative to.
        /// </summary>
        internal Uri FilesBase { get; private set; }

        /// <summary>
        /// Where each file of the update is.
        /// </summary>
        internal IList<Uri> Files => _files;

        /// <summary>
        /// The activation steps, in order.
        /// </summary>
        internal IList<ActivationProcessorProviderData> ActivationProcessors => _activationProcessors;

        private static string requiredAttribute(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            if (value.Length == 0)
            {
                throw new FormatException("The manifest element <" + element.LocalName + "> has no " + name + " attribute.");
            }
            return value;
        }
    }
}
