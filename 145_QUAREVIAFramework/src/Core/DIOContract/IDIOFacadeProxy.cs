namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The application's export/import of components as PAC files.
    /// </summary>
    public interface IDIOFacadeProxy
    {
        /// <summary>Saves the given pages.</summary>
        void SaveSelectedPages(Guid[] components);

        /// <summary>Saves all pages.</summary>
        void SaveAllPages();

        /// <summary>Ids of the components of a type.</summary>
        IList<Guid> GetComponents(DIOComponentType componentType);

        /// <summary>Names of the page folders.</summary>
        IList<string> GetFolderNames();

        /// <summary>Ids of the components in a page folder.</summary>
        IList<Guid> GetFolderContent(string folderName);

        /// <summary>Whether a component exists.</summary>
        bool DoesComponentExist(Guid componentId);

        /// <summary>Whether a component is locked by its password.</summary>
        bool IsComponentLocked(Guid componentId);

        /// <summary>Unlocks the components protected by a password.</summary>
        void UnlockPassword(string password);

        /// <summary>General information on a component.</summary>
        DIOComponentGeneralInfo GetGeneralInfo(Guid componentId);

        /// <summary>Exports components to a PAC file.</summary>
        DIOPacExportResult ExportPac(IList<DIOComponentSecurityInfo> components, string creator, string password, string notes, string pacName, string targetPacFullFileName);

        /// <summary>Information on an exported PAC, for exporting it again.</summary>
        DIOPacGeneralInfo GetReExportPacInfo(Guid pacGuid);

        /// <summary>Ids of the components of an exported PAC.</summary>
        IList<Guid> GetPacComponentIds(Guid pacGuid);

        /// <summary>Information on a PAC file to import.</summary>
        DIOPacGeneralInfo GetImportPacGeneralInfo(string pacFilePath);

        /// <summary>Whether a password opens a PAC file.</summary>
        bool VerifyImportPacPassword(string pacFilePath, Guid pacId, string password);

        /// <summary>The components of a PAC file.</summary>
        IList<DIOPacComponentInfo> GetImportPacComponents(string pacFilePath);

        /// <summary>The components a PAC file depends on that are missing.</summary>
        IList<DIOPacMissingComponentInfo> GetImportPacMissingDependentComponents(string pacFilePath);

        /// <summary>The components of a PAC file that already exist.</summary>
        IList<DIOPacDuplicateComponentInfo> GetImportPacDuplicateComponents(string pacFilePath);

        /// <summary>Imports a PAC file.</summary>
        DIOPacImportResult ImportPac(DIOPacGeneralInfo pacInfo, string password);

        /// <summary>Whether a file is a valid PAC file.</summary>
        bool VerifyPac(string pacFilePath);

        /// <summary>The given components that are in use.</summary>
        IList<DIORunningComponentInfo> GetRunningComponents(IList<Guid> componentIds);

        /// <summary>Removes the older imported versions of a PAC.</summary>
        void RemoveOldPacVersions(string pacName);

        /// <summary>Opens a page (a saved page component) in the application.</summary>
        void OpenPage(Guid pageId);
    }
}
