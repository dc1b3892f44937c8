// Stand-in for the native host application (not part of this code and not rebuilt): the host's store
// of the user's pages and components (its DIO facade), which exports them to PAC files and imports
// PAC files. The store is an ini file in the user's folder (Private/Workspace.ini); a PAC file is a
// zip archive of a manifest (Pac.ini) and one file per component (<id>.ini).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's pages and components (section "{id}" of Workspace.ini: Name, Type, Creator,
    /// Folder of a page, Password, ReadOnly, CopyingDenied, ExportingDenied, UseEnablement,
    /// Enablement, References, Modified) and the PAC files exported from and imported into it
    /// (sections "Pac {id}"). The pages the components ask the host to open are kept in
    /// <see cref="OpenedPages"/> and announced by <see cref="PageOpened"/>.
    /// </summary>
    public sealed class HostDIOFacade : IDIOFacadeProxy
    {
        private const string PAC_SECTION_PREFIX = "Pac ";
        private const string MANIFEST_ENTRY = "Pac.ini";
        private const string MANIFEST_SECTION = "Pac";
        private const string DEPENDENCY_SECTION_PREFIX = "Dependency ";
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private readonly string _fileName;
        private readonly object _syncRoot = new object();
        private readonly HashSet<string> _unlockPasswords = new HashSet<string>(StringComparer.Ordinal);
        private readonly List<Guid> _openedPages = new List<Guid>();

        /// <summary>
        /// Creates the store of the workspace file <paramref name="fileName"/> (created when saved).
        /// </summary>
        public HostDIOFacade(string fileName)
        {
            _fileName = Path.GetFullPath(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName"));
        }

        /// <summary>
        /// Raised (on the caller's thread) when a component asks the host to open a page.
        /// </summary>
        public event EventHandler<PageOpenedEventArgs> PageOpened;

        /// <summary>
        /// The pages opened so far, oldest first.
        /// </summary>
        public IList<Guid> OpenedPages
        {
            get
            {
                lock (_syncRoot)
                {
                    return _openedPages.ToArray();
                }
            }
        }

        /// <summary>
        /// Ids of all the components of the store.
        /// </summary>
        public IList<Guid> GetAllComponents()
        {
            return readWorkspace().Keys.Select(parseId).Where(id => id != Guid.Empty).ToList();
        }

        /// <summary>
        /// Stores changed general information of a component (name, creator, permissions).
        /// </summary>
        public void SetGeneralInfo(DIOComponentGeneralInfo info)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(info, "info");
            lock (_syncRoot)
            {
                Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
                Dictionary<string, string> component;
                QUAREVIAUtils.Verify(workspace.TryGetValue(sectionOf(info.Id), out component), "Component {0} doesn't exist.", info.Id);
                component["Name"] = info.Name;
                component["Type"] = info.Type.ToString();
                component["Creator"] = info.Creator;
                component["ReadOnly"] = flag(info.IsReadOnly);
                component["CopyingDenied"] = flag(info.IsCopyingDenied);
                component["ExportingDenied"] = flag(info.IsExportingDenied);
                component["UseEnablement"] = flag(info.UseEnablement);
                component["Enablement"] = info.Enablement.HasValue ? info.Enablement.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                component["Modified"] = DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
                writeSections(_fileName, workspace);
            }

            Log.Info("[HostDIOFacade.SetGeneralInfo] Information of '{0}' ({1}) changed.", info.Name, info.Id);
        }

        /// <inheritdoc />
        public void SaveSelectedPages(Guid[] components)
        {
            savePages(components ?? new Guid[0]);
        }

        /// <inheritdoc />
        public void SaveAllPages()
        {
            savePages(GetComponents(DIOComponentType.Page).ToArray());
        }

        /// <inheritdoc />
        public IList<Guid> GetComponents(DIOComponentType componentType)
        {
            return readWorkspace()
                .Where(section => parseId(section.Key) != Guid.Empty && typeOf(section.Value) == componentType)
                .Select(section => parseId(section.Key))
                .ToList();
        }

        /// <inheritdoc />
        public IList<string> GetFolderNames()
        {
            return readWorkspace().Values
                .Select(component => value(component, "Folder"))
                .Where(folder => !string.IsNullOrEmpty(folder))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(folder => folder, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <inheritdoc />
        public IList<Guid> GetFolderContent(string folderName)
        {
            return readWorkspace()
                .Where(section => parseId(section.Key) != Guid.Empty
                    && string.Equals(value(section.Value, "Folder"), folderName, StringComparison.OrdinalIgnoreCase))
                .Select(section => parseId(section.Key))
                .ToList();
        }

        /// <inheritdoc />
        public bool DoesComponentExist(Guid componentId)
        {
            return readWorkspace().ContainsKey(sectionOf(componentId));
        }

        /// <inheritdoc />
        public bool IsComponentLocked(Guid componentId)
        {
            Dictionary<string, string> component;
            if (!readWorkspace().TryGetValue(sectionOf(componentId), out component))
            {
                return false;
            }

            string password = value(component, "Password");
            lock (_syncRoot)
            {
                return !string.IsNullOrEmpty(password) && !_unlockPasswords.Contains(password);
            }
        }

        /// <inheritdoc />
        public void UnlockPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            lock (_syncRoot)
            {
                _unlockPasswords.Add(password);
            }
        }

        /// <inheritdoc />
        public DIOComponentGeneralInfo GetGeneralInfo(Guid componentId)
        {
            Dictionary<string, string> component;
            if (!readWorkspace().TryGetValue(sectionOf(componentId), out component))
            {
                // A reference to a component that is gone: only its id is known.
                return new DIOComponentGeneralInfo { Id = componentId, Name = componentId.ToString("B"), References = new List<Guid>() };
            }

            return generalInfo(componentId, component);
        }

        /// <inheritdoc />
        public DIOPacExportResult ExportPac(IList<DIOComponentSecurityInfo> components, string creator, string password, string notes, string pacName, string targetPacFullFileName)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetPacFullFileName, "targetPacFullFileName");
                Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
                var exported = new List<Guid>();
                var entries = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
                var dependencies = new Dictionary<string, Dictionary<string, string>>();

                foreach (DIOComponentSecurityInfo security in components ?? new DIOComponentSecurityInfo[0])
                {
                    Dictionary<string, string> stored;
                    if (!workspace.TryGetValue(sectionOf(security.Id), out stored))
                    {
                        return new DIOPacExportResult { Success = false, ErrorMessage = string.Format("Component {0} doesn't exist.", security.Id) };
                    }

                    // The component goes with the permissions set in the wizard, and without the
                    // store's password.
                    var component = new Dictionary<string, string>(stored, StringComparer.OrdinalIgnoreCase);
                    component.Remove("Password");
                    DIOComponentGeneralInfo info = security.Info ?? generalInfo(security.Id, stored);
                    component["ReadOnly"] = flag(info.IsReadOnly);
                    component["CopyingDenied"] = flag(info.IsCopyingDenied);
                    component["ExportingDenied"] = flag(info.IsExportingDenied);
                    component["UseEnablement"] = flag(info.UseEnablement);
                    component["Enablement"] = info.Enablement.HasValue ? info.Enablement.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                    entries.Add(security.Id.ToString("D") + ".ini", new Dictionary<string, Dictionary<string, string>> { { sectionOf(security.Id), component } });
                    exported.Add(security.Id);
                }

                // The references left out are named in the manifest, so the importing side can
                // tell which are missing.
                foreach (Dictionary<string, Dictionary<string, string>> entry in entries.Values)
                {
                    foreach (Guid reference in references(entry.Values.First()).Where(id => !exported.Contains(id)))
                    {
                        Dictionary<string, string> referenced;
                        if (workspace.TryGetValue(sectionOf(reference), out referenced))
                        {
                            dependencies[DEPENDENCY_SECTION_PREFIX + sectionOf(reference)] = new Dictionary<string, string>
                            {
                                { "Name", value(referenced, "Name") }, { "Type", value(referenced, "Type") }, { "Creator", value(referenced, "Creator") },
                            };
                        }
                    }
                }

                Guid pacId = Guid.NewGuid();
                var manifest = new Dictionary<string, Dictionary<string, string>>
                {
                    {
                        MANIFEST_SECTION, new Dictionary<string, string>
                        {
                            { "Id", pacId.ToString("B") }, { "Name", pacName }, { "Creator", creator }, { "Notes", (notes ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n") },
                            { "Created", DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) },
                            { "PasswordHash", hash(password) }, { "Components", string.Join(",", exported.Select(id => id.ToString("B"))) },
                        }
                    },
                };
                foreach (KeyValuePair<string, Dictionary<string, string>> dependency in dependencies)
                {
                    manifest.Add(dependency.Key, dependency.Value);
                }

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(targetPacFullFileName)));
                using (var archive = new ZipArchive(File.Create(targetPacFullFileName), ZipArchiveMode.Create))
                {
                    writeEntry(archive, MANIFEST_ENTRY, manifest);
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> entry in entries)
                    {
                        writeEntry(archive, entry.Key, entry.Value);
                    }
                }

                // The host remembers what it exported, to export it again.
                lock (_syncRoot)
                {
                    workspace = readWorkspace();
                    workspace[PAC_SECTION_PREFIX + pacId.ToString("B")] = new Dictionary<string, string>
                    {
                        { "Name", pacName }, { "FilePath", Path.GetFullPath(targetPacFullFileName) }, { "Creator", creator }, { "Exported", "1" },
                        { "Passworded", flag(!string.IsNullOrEmpty(password)) }, { "Components", string.Join(",", exported.Select(id => id.ToString("B"))) },
                        { "Date", DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) },
                    };
                    writeSections(_fileName, workspace);
                }

                Log.Info("[HostDIOFacade.ExportPac] {0} component(s) exported to '{1}'.", exported.Count, targetPacFullFileName);
                return new DIOPacExportResult { Success = true };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is InvalidOperationException)
            {
                Log.Error(ex, "[HostDIOFacade.ExportPac] '{0}' can't be written.", targetPacFullFileName);
                return new DIOPacExportResult { Success = false, ErrorMessage = ex.Message };
            }
        }

        /// <inheritdoc />
        public DIOPacGeneralInfo GetReExportPacInfo(Guid pacGuid)
        {
            Dictionary<string, string> pac;
            if (!readWorkspace().TryGetValue(PAC_SECTION_PREFIX + pacGuid.ToString("B"), out pac))
            {
                return new DIOPacGeneralInfo { Id = pacGuid, IsValid = false };
            }

            string filePath = value(pac, "FilePath");
            return new DIOPacGeneralInfo
            {
                Id = pacGuid,
                Name = value(pac, "Name"),
                FilePath = filePath,
                Creator = value(pac, "Creator"),
                IsValid = true,
                IsPassworded = value(pac, "Passworded") == "1",
                IsAlreadyLoaded = value(pac, "Imported") == "1",
            };
        }

        /// <inheritdoc />
        public IList<Guid> GetPacComponentIds(Guid pacGuid)
        {
            Dictionary<string, string> pac;
            return readWorkspace().TryGetValue(PAC_SECTION_PREFIX + pacGuid.ToString("B"), out pac)
                ? parseIds(value(pac, "Components"))
                : new List<Guid>();
        }

        /// <inheritdoc />
        public DIOPacGeneralInfo GetImportPacGeneralInfo(string pacFilePath)
        {
            Dictionary<string, Dictionary<string, string>> manifest = tryReadManifest(pacFilePath);
            if (manifest == null)
            {
                return new DIOPacGeneralInfo { FilePath = pacFilePath, Name = Path.GetFileNameWithoutExtension(pacFilePath), IsValid = false };
            }

            Dictionary<string, string> pac = manifest[MANIFEST_SECTION];
            Guid pacId = parseId(value(pac, "Id"));
            Dictionary<string, string> known;
            return new DIOPacGeneralInfo
            {
                Id = pacId,
                Name = value(pac, "Name"),
                FilePath = pacFilePath,
                Creator = value(pac, "Creator"),
                IsValid = true,
                IsPassworded = !string.IsNullOrEmpty(value(pac, "PasswordHash")),
                IsAlreadyLoaded = readWorkspace().TryGetValue(PAC_SECTION_PREFIX + pacId.ToString("B"), out known) && value(known, "Imported") == "1",
            };
        }

        /// <inheritdoc />
        public bool VerifyImportPacPassword(string pacFilePath, Guid pacId, string password)
        {
            Dictionary<string, Dictionary<string, string>> manifest = readManifest(pacFilePath);
            Dictionary<string, string> pac = manifest[MANIFEST_SECTION];
            return parseId(value(pac, "Id")) == pacId && string.Equals(value(pac, "PasswordHash"), hash(password), StringComparison.Ordinal);
        }

        /// <inheritdoc />
        public IList<DIOPacComponentInfo> GetImportPacComponents(string pacFilePath)
        {
            return readPacComponents(pacFilePath).Select(component => new DIOPacComponentInfo
            {
                Id = component.Key,
                Name = value(component.Value, "Name"),
                Type = typeOf(component.Value),
                Creator = value(component.Value, "Creator"),
                UsageKind = typeOf(component.Value) == DIOComponentType.AeroqTrigger ? DIOComponentUsageKind.TradingSystem : DIOComponentUsageKind.Other,
            }).ToList();
        }

        /// <inheritdoc />
        public IList<DIOPacMissingComponentInfo> GetImportPacMissingDependentComponents(string pacFilePath)
        {
            Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
            return readManifest(pacFilePath)
                .Where(section => section.Key.StartsWith(DEPENDENCY_SECTION_PREFIX, StringComparison.Ordinal)
                    && !workspace.ContainsKey(section.Key.Substring(DEPENDENCY_SECTION_PREFIX.Length)))
                .Select(section => new DIOPacMissingComponentInfo { Name = value(section.Value, "Name"), Type = typeOf(section.Value), Creator = value(section.Value, "Creator") })
                .ToList();
        }

        /// <inheritdoc />
        public IList<DIOPacDuplicateComponentInfo> GetImportPacDuplicateComponents(string pacFilePath)
        {
            Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
            var result = new List<DIOPacDuplicateComponentInfo>();
            foreach (KeyValuePair<Guid, Dictionary<string, string>> component in readPacComponents(pacFilePath))
            {
                Dictionary<string, string> existing;
                if (workspace.TryGetValue(sectionOf(component.Key), out existing))
                {
                    result.Add(new DIOPacDuplicateComponentInfo
                    {
                        Name = value(component.Value, "Name"),
                        Type = typeOf(component.Value),
                        Creator = value(component.Value, "Creator"),
                        ModificationDateInPac = date(value(component.Value, "Modified")),
                        LastUpdated = date(value(existing, "Modified")),
                    });
                }
            }

            return result;
        }

        /// <inheritdoc />
        public DIOPacImportResult ImportPac(DIOPacGeneralInfo pacInfo, string password)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pacInfo, "pacInfo");
            try
            {
                Dictionary<string, string> pac = readManifest(pacInfo.FilePath)[MANIFEST_SECTION];
                if (!string.IsNullOrEmpty(value(pac, "PasswordHash")) && !VerifyImportPacPassword(pacInfo.FilePath, pacInfo.Id, password))
                {
                    return new DIOPacImportResult { Success = false, ErrorMessage = "The password of the package is wrong." };
                }

                Dictionary<Guid, Dictionary<string, string>> components = readPacComponents(pacInfo.FilePath);
                lock (_syncRoot)
                {
                    Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
                    foreach (KeyValuePair<Guid, Dictionary<string, string>> component in components)
                    {
                        workspace[sectionOf(component.Key)] = component.Value;
                    }

                    workspace[PAC_SECTION_PREFIX + pacInfo.Id.ToString("B")] = new Dictionary<string, string>
                    {
                        { "Name", value(pac, "Name") }, { "FilePath", pacInfo.FilePath }, { "Creator", value(pac, "Creator") }, { "Imported", "1" },
                        { "Passworded", flag(!string.IsNullOrEmpty(value(pac, "PasswordHash"))) }, { "Components", value(pac, "Components") },
                        { "Date", DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) },
                    };
                    writeSections(_fileName, workspace);
                }

                Log.Info("[HostDIOFacade.ImportPac] {0} component(s) imported from '{1}'.", components.Count, pacInfo.FilePath);
                return new DIOPacImportResult { Success = true };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidPacFileException)
            {
                Log.Error(ex, "[HostDIOFacade.ImportPac] '{0}' can't be imported.", pacInfo.FilePath);
                return new DIOPacImportResult { Success = false, ErrorMessage = ex.Message };
            }
        }

        /// <inheritdoc />
        public bool VerifyPac(string pacFilePath)
        {
            return tryReadManifest(pacFilePath) != null;
        }

        /// <inheritdoc />
        public IList<DIORunningComponentInfo> GetRunningComponents(IList<Guid> componentIds)
        {
            // The components in use are the pages open in the host.
            IList<Guid> opened = OpenedPages;
            Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
            return (componentIds ?? new Guid[0]).Where(opened.Contains).Select(id =>
            {
                Dictionary<string, string> component;
                workspace.TryGetValue(sectionOf(id), out component);
                return new DIORunningComponentInfo
                {
                    Id = id,
                    Name = component == null ? id.ToString("B") : value(component, "Name"),
                    UsageKind = DIOComponentUsageKind.Other,
                    UsedByComponents = new List<DIORunningComponentConsumerInfo>(),
                };
            }).ToList();
        }

        /// <inheritdoc />
        public void RemoveOldPacVersions(string pacName)
        {
            lock (_syncRoot)
            {
                Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
                List<string> versions = workspace
                    .Where(section => section.Key.StartsWith(PAC_SECTION_PREFIX, StringComparison.Ordinal)
                        && value(section.Value, "Imported") == "1"
                        && string.Equals(value(section.Value, "Name"), pacName, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(section => date(value(section.Value, "Date")))
                    .Select(section => section.Key)
                    .ToList();

                // The newest import stays.
                foreach (string old in versions.Take(versions.Count - 1))
                {
                    workspace.Remove(old);
                }

                writeSections(_fileName, workspace);
            }
        }

        /// <inheritdoc />
        public void OpenPage(Guid pageId)
        {
            lock (_syncRoot)
            {
                _openedPages.Add(pageId);
            }

            DIOComponentGeneralInfo info = GetGeneralInfo(pageId);
            Log.Info("[HostDIOFacade.OpenPage] Page '{0}' ({1}) opened.", info.Name, pageId);
            EventHandler<PageOpenedEventArgs> handler = PageOpened;
            if (handler != null)
            {
                handler(this, new PageOpenedEventArgs(pageId, info.Name));
            }
        }

        private void savePages(IEnumerable<Guid> pages)
        {
            lock (_syncRoot)
            {
                Dictionary<string, Dictionary<string, string>> workspace = readWorkspace();
                string now = DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
                foreach (Guid page in pages)
                {
                    Dictionary<string, string> component;
                    if (workspace.TryGetValue(sectionOf(page), out component))
                    {
                        component["Modified"] = now;
                    }
                }

                writeSections(_fileName, workspace);
            }
        }

        private Dictionary<string, Dictionary<string, string>> readWorkspace()
        {
            lock (_syncRoot)
            {
                return File.Exists(_fileName)
                    ? readSections(File.ReadAllLines(_fileName))
                    : new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            }
        }

        private static Dictionary<string, Dictionary<string, string>> tryReadManifest(string pacFilePath)
        {
            try
            {
                return readManifest(pacFilePath);
            }
            catch (InvalidPacFileException ex)
            {
                Log.Warn("[HostDIOFacade.tryReadManifest] {0}", ex.Message);
                return null;
            }
        }

        private static Dictionary<string, Dictionary<string, string>> readManifest(string pacFilePath)
        {
            Dictionary<string, Dictionary<string, string>> manifest = readArchive(pacFilePath, MANIFEST_ENTRY);
            if (manifest == null || !manifest.ContainsKey(MANIFEST_SECTION))
            {
                throw new InvalidPacFileException(string.Format("'{0}' is not a package file.", pacFilePath));
            }

            return manifest;
        }

        private static Dictionary<Guid, Dictionary<string, string>> readPacComponents(string pacFilePath)
        {
            var result = new Dictionary<Guid, Dictionary<string, string>>();
            foreach (Guid id in parseIds(value(readManifest(pacFilePath)[MANIFEST_SECTION], "Components")))
            {
                Dictionary<string, Dictionary<string, string>> entry = readArchive(pacFilePath, id.ToString("D") + ".ini");
                Dictionary<string, string> component;
                if (entry == null || !entry.TryGetValue(sectionOf(id), out component))
                {
                    throw new InvalidPacFileException(string.Format("Component {0} is missing from '{1}'.", id, pacFilePath));
                }

                result.Add(id, component);
            }

            return result;
        }

        /// <summary>
        /// The sections of an entry of a PAC file; null when the entry isn't there.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> readArchive(string pacFilePath, string entryName)
        {
            try
            {
                using (var archive = new ZipArchive(File.OpenRead(pacFilePath), ZipArchiveMode.Read))
                {
                    ZipArchiveEntry entry = archive.GetEntry(entryName);
                    if (entry == null)
                    {
                        return null;
                    }

                    var lines = new List<string>();
                    using (var reader = new StreamReader(entry.Open(), Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            lines.Add(line);
                        }
                    }

                    return readSections(lines);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                throw new InvalidPacFileException(string.Format("'{0}' can't be read: {1}", pacFilePath, ex.Message));
            }
        }

        private static void writeEntry(ZipArchive archive, string entryName, Dictionary<string, Dictionary<string, string>> sections)
        {
            using (var writer = new StreamWriter(archive.CreateEntry(entryName).Open(), new UTF8Encoding(false)))
            {
                writer.Write(sectionsText(sections));
            }
        }

        private static Dictionary<string, Dictionary<string, string>> readSections(IEnumerable<string> lines)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> current = null;
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';')
                {
                    continue;
                }

                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!sections.TryGetValue(name, out current))
                    {
                        current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        sections.Add(name, current);
                    }

                    continue;
                }

                int separator = line.IndexOf('=');
                if (current != null && separator > 0)
                {
                    current[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }

            return sections;
        }

        private static void writeSections(string fileName, Dictionary<string, Dictionary<string, string>> sections)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, sectionsText(sections));
        }

        private static string sectionsText(Dictionary<string, Dictionary<string, string>> sections)
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
            {
                text.Append('[').Append(section.Key).Append(']').AppendLine();
                foreach (KeyValuePair<string, string> entry in section.Value)
                {
                    text.Append(entry.Key).Append('=').Append(entry.Value).AppendLine();
                }

                text.AppendLine();
            }

            return text.ToString();
        }

        private static DIOComponentGeneralInfo generalInfo(Guid id, Dictionary<string, string> component)
        {
            int enablement;
            return new DIOComponentGeneralInfo
            {
                Id = id,
                Name = value(component, "Name"),
                Type = typeOf(component),
                Creator = value(component, "Creator"),
                IsPassworded = !string.IsNullOrEmpty(value(component, "Password")),
                IsReadOnly = value(component, "ReadOnly") == "1",
                IsCopyingDenied = value(component, "CopyingDenied") == "1",
                IsExportingDenied = value(component, "ExportingDenied") == "1",
                UseEnablement = value(component, "UseEnablement") == "1",
                Enablement = int.TryParse(value(component, "Enablement"), NumberStyles.Integer, CultureInfo.InvariantCulture, out enablement) ? enablement : (int?)null,
                References = references(component),
            };
        }

        private static IList<Guid> references(Dictionary<string, string> component)
        {
            return parseIds(value(component, "References"));
        }

        private static DIOComponentType typeOf(Dictionary<string, string> component)
        {
            DIOComponentType type;
            return Enum.TryParse(value(component, "Type"), true, out type) ? type : DIOComponentType.Page;
        }

        private static string value(Dictionary<string, string> section, string key)
        {
            string result;
            return section.TryGetValue(key, out result) ? result : null;
        }

        private static IList<Guid> parseIds(string ids)
        {
            return (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => parseId(id.Trim()))
                .Where(id => id != Guid.Empty)
                .ToList();
        }

        private static Guid parseId(string text)
        {
            Guid id;
            return Guid.TryParse(text, out id) ? id : Guid.Empty;
        }

        private static string sectionOf(Guid id)
        {
            return id.ToString("B");
        }

        private static string flag(bool value)
        {
            return value ? "1" : "0";
        }

        private static DateTime date(string text)
        {
            DateTime result;
            return DateTime.TryParseExact(text, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }

        private static string hash(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }

            using (SHA256 sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }
    }
}
