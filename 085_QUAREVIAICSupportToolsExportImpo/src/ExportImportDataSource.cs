/*
 * Lets a UI list, export and import settings components by forwarding most calls to a DIO facade
 * proxy and wrapping the results in data item objects. The constructor gets every collaborator
 * once from the component manager through a private holder type and keeps them in readonly fields.
 * Component listings pair each ID with its general info, an existence check and, for existing
 * components only, a lock check. Dependency queries walk each component's References recursively,
 * sharing one set of visited IDs across the walk. Mail, help, system messages and page opening go
 * to other services, and page opening is posted to another thread without waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.MailManagerContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.ExportImport.Export;
using QUAREVIA.ICSupportTools.ExportImport.Import;
using QUAREVIA.ICSupportTools.ExportImport.Properties;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.ICSupportTools.ExportImport
{
    /// <remarks>
    /// This class is not thread safe if instance methods are used.
    /// </remarks>
    public class ExportImportDataSource
    {
        #region Fields

        /// <summary>
        /// All six collaborators are set once in the constructor and never replaced, so an instance
        /// uses the same services for its whole lifetime.
        /// </summary>
        private readonly IDIOFacadeProxy _dioFacadeProxy;
        private readonly IDIODialogsUtility _dioDialogsUtility;
        private readonly IMailManager _mailManager;
        private readonly IAoObjectsFactory _aoObjectsFactory;
        private readonly ISystemMessageSender _systemMessageSender;
        private readonly System.ComponentModel.ISynchronizeInvoke _synchronizeInvoke;

        #endregion //Fields

        #region Constructor

        public ExportImportDataSource()
        {
            // The private holder type is created only through the component manager; its six
            // public fields are then copied into this instance's readonly fields.
            ExportImportDataSourceComponents components = ComponentManagerAx.ComponentManagerInstance.CreateObject<ExportImportDataSourceComponents>();

            _dioFacadeProxy = components.DioFacadeProxy;
            _dioDialogsUtility = components.DioDialogsUtility;
            _mailManager = components.MailManager;
            _aoObjectsFactory = components.AoObjectsFactory;
            _systemMessageSender = components.SystemMessageSender;
            _synchronizeInvoke = components.SynchronizeInvoke;
        }

        /// <summary>
        /// Carries the collaborators from the component manager to the outer constructor: its
        /// constructor stores each argument unchanged and nothing else reads it.
        /// </summary>
        private class ExportImportDataSourceComponents
        {
            public readonly IDIOFacadeProxy DioFacadeProxy;
            public readonly IDIODialogsUtility DioDialogsUtility;
            public readonly IMailManager MailManager;
            public readonly IAoObjectsFactory AoObjectsFactory;
            public readonly ISystemMessageSender SystemMessageSender;
            public readonly System.ComponentModel.ISynchronizeInvoke SynchronizeInvoke;

            public ExportImportDataSourceComponents(IDIOFacadeProxy dioFacadeProxy, IDIODialogsUtility dioDialogsUtility, IMailManager mailManager, IAoObjectsFactory aoObjectsFactory, ISystemMessageSender systemMessageSender, System.ComponentModel.ISynchronizeInvoke synchronizeInvoke)
            {
                DioFacadeProxy = dioFacadeProxy;
                DioDialogsUtility = dioDialogsUtility;
                MailManager = mailManager;
                AoObjectsFactory = aoObjectsFactory;
                SystemMessageSender = systemMessageSender;
                SynchronizeInvoke = synchronizeInvoke;
            }
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Saves the selected pages.
        /// </summary>
        public void SaveSelectedPages(Guid[] components)
        {
            _dioFacadeProxy.SaveSelectedPages(components);
        }

        /// <summary>
        /// Saves all pages.
        /// </summary>
        public void SaveAllPages()
        {
            _dioFacadeProxy.SaveAllPages();
        }

        /// <summary>
        /// Gets the ZALLABEX login.
        /// </summary>
        /// <returns>ZallaBex login.</returns>
        public string GetZallabexLogin()
        {
            return ICUtil.GetZallabexLogin();
        }

        /// <summary>
        /// retrieve the list of all supported component types.
        /// </summary>
        /// <returns>IEnumerable{ExportedComponentType}.</returns>
        public IEnumerable<ExportedComponentType> GetComponentTypes()
        {
            // A new list is built on each call, holding ten fixed types in this order, so a caller
            // can change the returned list without affecting later calls.
            return new List<ExportedComponentType>
                       {
                           new ExportedComponentType(DIOComponentType.Scheme),
                           new ExportedComponentType(DIOComponentType.Toolbar),
                           new ExportedComponentType(DIOComponentType.UserMenu),
                           new ExportedComponentType(DIOComponentType.UserMenuItem),
                           new ExportedComponentType(DIOComponentType.FuncEditor),
                           new ExportedComponentType(DIOComponentType.UserCode),
                           new ExportedComponentType(DIOComponentType.AeroqTrigger),
                           new ExportedComponentType(DIOComponentType.AdvisoryOptions),
                           new ExportedComponentType(DIOComponentType.UserFEVFile),
                           new ExportedComponentType(DIOComponentType.XCCSEvents)
                       };
        }

        /// <summary>
        /// retrieve the list of all components.
        /// </summary>
        /// <param name="componentType">Type of the component.</param>
        /// <returns>IEnumerable{ComponentDataItem}.</returns>
        public IEnumerable<ComponentDataItem> GetAvailableComponents(DIOComponentType componentType)
        {
            List<ComponentDataItem> result = new List<ComponentDataItem>();

            foreach (Guid componentId in _dioFacadeProxy.GetComponents(componentType))
            {
                bool doesComponentExist = DoesComponentExist(componentId);
                // Because of the short-circuit, lock state is asked only for components that
                // exist; a missing component is reported as unlocked.
                bool isComponentLocked = doesComponentExist && IsComponentLocked(componentId);

                result.Add(new ComponentDataItem(componentId, GetComponentInfo(componentId), isComponentLocked, doesComponentExist));
            }

            // Sorting by name makes the result independent of the order in which the proxy reports
            // IDs.
            result.Sort(ComponentDataItem.CompareByName);

            return result;
        }

        /// <summary>
        /// Retrieves list of existing folders.
        /// </summary>
        /// <returns>IEnumerable{FolderDataItem}</returns>
        public IEnumerable<FolderDataItem> GetAvailableFolders()
        {
            List<FolderDataItem> result = new List<FolderDataItem>();
            foreach (string folderName in _dioFacadeProxy.GetFolderNames())
            {
                result.Add(new FolderDataItem(folderName));
            }

            return result;
        }

        /// <summary>
        /// Retrieves list of component the specified folder contains.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>IEnumerable{ComponentDataItem}</returns>
        public IList<ComponentDataItem> GetFolderContent(string folderName)
        {
            List<ComponentDataItem> result = new List<ComponentDataItem>();
            foreach (Guid componentId in _dioFacadeProxy.GetFolderContent(folderName))
            {
                // Unlike GetAvailableComponents, this calls the proxy directly and returns the
                // items in the proxy's order, unsorted.
                bool doesComponentExist = _dioFacadeProxy.DoesComponentExist(componentId);
                bool isComponentLocked = doesComponentExist && _dioFacadeProxy.IsComponentLocked(componentId);

                result.Add(new ComponentDataItem(componentId,
                                                 _dioFacadeProxy.GetGeneralInfo(componentId),
                                                 isComponentLocked,
                                                 doesComponentExist));
            }

            return result;
        }

        public DIOComponentGeneralInfo GetComponentInfo(Guid componentID)
        {
            return _dioFacadeProxy.GetGeneralInfo(componentID);
        }

        /// <summary>
        /// Being an iterator, nothing runs, not even the null check, until enumeration starts. One
        /// visited set spans all the given IDs, so a dependency shared by two inputs is returned
        /// only once. The given IDs themselves are not put in the set, so one input referenced by
        /// another can show up in the result.
        /// </summary>
        public virtual IEnumerable<ComponentDataItem> GetDependentComponentsThatCanBeExported(IEnumerable<Guid> componentIDs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(componentIDs, "componentIDs");

            HashSet<Guid> passedComponents = new HashSet<Guid>();

            foreach (Guid componentId in componentIDs)
            {
                foreach (ComponentDataItem component in getDependentComponents(componentId, 0, false, ref passedComponents))
                {
                    yield return component;
                }
            }
        }

        /// <summary>
        /// Each call starts a fresh visited set, so results from separate calls never suppress each
        /// other.
        /// </summary>
        public virtual IEnumerable<ComponentDataItem> GetDependentComponentsThatCannotBeExported(Guid componentID)
        {
            HashSet<Guid> passedComponents = new HashSet<Guid>();
            return getDependentComponents(componentID, 0, true, ref passedComponents);
        }

        /// <summary>
        /// Depth-first walk over References starting at componentID, whose own ID is not added to
        /// the visited set. Missing components are returned only when cannotBeExported is true and
        /// are not walked further. Existing components are returned when their denied-and-locked
        /// state equals cannotBeExported, and are walked further either way. TransitivityLevel is
        /// capped at 2: for A referencing B, B referencing C and C referencing D, the walk from A
        /// gives B level 0, C level 1 and D level 2.
        /// </summary>
        private IEnumerable<ComponentDataItem> getDependentComponents(Guid componentID, int level, bool cannotBeExported, ref HashSet<Guid> passedComponents)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(passedComponents, "passedComponents");

            List<ComponentDataItem> result = new List<ComponentDataItem>();

            foreach (Guid componentId in GetComponentInfo(componentID).References)
            {
                if (!passedComponents.Contains(componentId))
                {
                    // Marking the ID before any recursion is what stops a reference cycle, since a
                    // later visit to the same ID is skipped.
                    passedComponents.Add(componentId);

                    DIOComponentGeneralInfo componentInfo = GetComponentInfo(componentId);

                    if (!DoesComponentExist(componentId))
                    {
                        if (cannotBeExported)
                        {
                            ComponentDataItem componentDataItem = new ComponentDataItem(
                                componentId,
                                componentInfo,
                                false,
                                false);
                            
                            componentDataItem.TransitivityLevel = level > 1 ? 2 : level;
                            
                            result.Add(componentDataItem);
                        }
                    }
                    else
                    {
                        bool isComponentLocked = IsComponentLocked(componentId);

                        // With cannotBeExported true, only components that are both export-denied
                        // and locked match; with false, every other existing component matches,
                        // including denied ones that are unlocked.
                        if ((componentInfo.IsExportingDenied && isComponentLocked) == cannotBeExported)
                        {
                            result.Add(new ComponentDataItem(componentId, componentInfo, isComponentLocked, true) { TransitivityLevel = level > 1 ? 2 : level });
                        }

                        // Recursing even when this component was filtered out means deeper matches
                        // below it are still found.
                        result.AddRange(getDependentComponents(componentId, level + 1, cannotBeExported, ref passedComponents));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The password goes to the proxy without naming any component; success is judged only by
        /// the given component's lock state afterwards.
        /// </summary>
        public bool UnlockComponent(Guid componentID, string password)
        {
            _dioFacadeProxy.UnlockPassword(password);
            return !IsComponentLocked(componentID);
        }

        public bool IsComponentLocked(Guid componentID)
        {
            return _dioFacadeProxy.IsComponentLocked(componentID);
        }

        public bool DoesComponentExist(Guid componentID)
        {
            return _dioFacadeProxy.DoesComponentExist(componentID);
        }

        public DIOPacExportResult ExportPac(IList<DIOComponentSecurityInfo> components, string creator, string password, string notes, string pacName, string targetPacFullFileName)
        {
            return _dioFacadeProxy.ExportPac(components, creator, password, notes, pacName, targetPacFullFileName);
        }

        public DIOPacGeneralInfo GetReExportPacInfo(Guid pacGuid)
        {
            return _dioFacadeProxy.GetReExportPacInfo(pacGuid);
        }

        public IList<Guid> GetPacComponentIds(Guid pacGuid)
        {
            return _dioFacadeProxy.GetPacComponentIds(pacGuid);
        }

        public DIOPacGeneralInfo GetImportPacGeneralInfo(string pacFilePath)
        {
            return _dioFacadeProxy.GetImportPacGeneralInfo(pacFilePath);
        }

        public bool VerifyImportPacPassword(string pacFilePath, Guid pacId, string password)
        {
            return _dioFacadeProxy.VerifyImportPacPassword(pacFilePath, pacId, password);
        }

        public IList<ImportComponentDataItem> GetImportPacComponents(string pacFilePath)
        {
            List<ImportComponentDataItem> result = new List<ImportComponentDataItem>();

            // Each facade record becomes one data item, in the same order; the missing, duplicate
            // and running-component methods below follow the same pattern.
            foreach (DIOPacComponentInfo componentInfo in _dioFacadeProxy.GetImportPacComponents(pacFilePath))
            {
                result.Add(new ImportComponentDataItem(componentInfo));
            }

            return result;
        }

        public IList<ImportDependentComponentDataItem> GetImportPacMissingDependentComponents(string pacFilePath)
        {
            List<ImportDependentComponentDataItem> result = new List<ImportDependentComponentDataItem>();

            foreach (DIOPacMissingComponentInfo missingComponentInfo in _dioFacadeProxy.GetImportPacMissingDependentComponents(pacFilePath))
            {
                result.Add(new ImportDependentComponentDataItem(missingComponentInfo));
            }

            return result;
        }

        public IList<ImportOverwritingComponentDataItem> GetImportPacDuplicateComponents(string pacFilePath)
        {
            List<ImportOverwritingComponentDataItem> result = new List<ImportOverwritingComponentDataItem>();

            foreach (DIOPacDuplicateComponentInfo duplicatedComponentInfo in _dioFacadeProxy.GetImportPacDuplicateComponents(pacFilePath))
            {
                result.Add(new ImportOverwritingComponentDataItem(duplicatedComponentInfo));
            }

            return result;
        }

        public DIOPacImportResult ImportPac(DIOPacGeneralInfo pacInfo, string password)
        {
            return _dioFacadeProxy.ImportPac(pacInfo, password);
        }

        public bool VerifyPac(string tempPacFilePath)
        {
            return _dioFacadeProxy.VerifyPac(tempPacFilePath);
        }

        public void ShowChangeInfoDialog(Guid? componentId)
        {
            if (componentId == null)
            {
                // Show All Components Dialog
                _dioDialogsUtility.ShowChangeInfoDialog(true);
            }
            else
            {
                // Show Component Dialog
                _dioDialogsUtility.ShowChangeInfoDialogForComponent(componentId.Value, true);
            }
        }

        public IList<ImportRunningComponentDataItem> GetRunningComponents(IList<Guid> componentsIds)
        {
            List<ImportRunningComponentDataItem> result = new List<ImportRunningComponentDataItem>();

            foreach (DIORunningComponentInfo componentInfo in _dioFacadeProxy.GetRunningComponents(componentsIds))
            {
                result.Add(new ImportRunningComponentDataItem(componentInfo));
            }

            return result;
        }

        /// <summary>
        /// A path that does not name an existing file does nothing. Any exception, including one
        /// from the mail manager, is shown to the user and logged rather than thrown to the caller.
        /// </summary>
        public void SendFile(string fileFullPath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(fileFullPath);
                if (fileInfo.Exists)
                {
                    // The branding helper is initialized only on first use here, because the mail
                    // body below needs its company and product names.
                    if (!BrandingHelper.Instance.Initialized)
                    {
                        BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new BrandingIniFileAccessor());
                    }
                    // The first argument is an empty string; subject and body are formatted with
                    // the file name without its folder, and the full path is passed as the last
                    // argument.
                    _mailManager.Send(new MailMessage(string.Empty, 
                        string.Format(Resources.PacFileMailSubject, fileInfo.Name),
                        string.Format(Resources.PacFileMailBody, fileInfo.Name, BrandingHelper.Instance.FullCompanyName, BrandingHelper.Instance.CompanyWebsite, BrandingHelper.Instance.FullProductName),
                        fileFullPath));
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(Resources.SendFileByEmailErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error(exc, "Failed to send file from e-mail. File full path: {0}", fileFullPath);
            }
        }

        public void LaunchHelp(int helpId)
        {
            try
            {
                // Failures here are logged only; the user sees no message.
                _aoObjectsFactory.GetQuareviaApplication().LaunchHelp(helpId);
            }
            catch (Exception exc)
            {
                Log.Error(exc, "Failed to open help. Help ID: {0}", helpId);
            }
        }

        public void SendSystemMessage(string message, params object[] parameters)
        {
            _systemMessageSender.Send(message, parameters);            
        }

        public void RemoveOldPacVersions(string pacName)
        {
            _dioFacadeProxy.RemoveOldPacVersions(pacName);
        }

        /// <summary>
        /// Opens a page in QUAREVIA IC: the call is posted to the application's thread and not
        /// waited for.
        /// </summary>
        /// <param name="pageId">Id of the page component.</param>
        public void OpenPageInZallabexAsync(Guid pageId)
        {
            // BeginInvoke returns at once and its IAsyncResult is discarded, so the caller gets
            // neither completion nor any exception from OpenPage.
            _synchronizeInvoke.BeginInvoke(new Action<Guid>(_dioFacadeProxy.OpenPage), new object[] { pageId });
        }

        #endregion //Methods
    }
}
