namespace QUAREVIA.ICSupportTools.ExportImport.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("QUAREVIA.ICSupportTools.ExportImport.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string ArchiveIsCorrupt => ResourceManager.GetString("ArchiveIsCorrupt", resourceCulture);

        internal static string BadFileLocation => ResourceManager.GetString("BadFileLocation", resourceCulture);

        internal static string DisplayTextForFalseBooleanValue => ResourceManager.GetString("DisplayTextForFalseBooleanValue", resourceCulture);

        internal static string DisplayTextForTrueBooleanValue => ResourceManager.GetString("DisplayTextForTrueBooleanValue", resourceCulture);

        internal static string EmptyEnablement => ResourceManager.GetString("EmptyEnablement", resourceCulture);

        internal static string EmptyPassword => ResourceManager.GetString("EmptyPassword", resourceCulture);

        internal static global::System.Drawing.Bitmap error => (global::System.Drawing.Bitmap) ResourceManager.GetObject("error", resourceCulture);

        internal static global::System.Drawing.Bitmap export => (global::System.Drawing.Bitmap) ResourceManager.GetObject("export", resourceCulture);

        internal static string FileDoesNotExist => ResourceManager.GetString("FileDoesNotExist", resourceCulture);

        internal static string FileExistsOverwrite => ResourceManager.GetString("FileExistsOverwrite", resourceCulture);

        internal static string FileNameInvalid => ResourceManager.GetString("FileNameInvalid", resourceCulture);

        internal static string FileNameLengthExceeded => ResourceManager.GetString("FileNameLengthExceeded", resourceCulture);

        internal static global::System.Drawing.Bitmap import => (global::System.Drawing.Bitmap) ResourceManager.GetObject("import", resourceCulture);

        internal static string ImportedSettingsVersionIsGreaterThanInstalledVersionFormat => ResourceManager.GetString("ImportedSettingsVersionIsGreaterThanInstalledVersionFormat", resourceCulture);

        internal static string ImportPacPasswordIsNotValidWarning => ResourceManager.GetString("ImportPacPasswordIsNotValidWarning", resourceCulture);

        internal static string IncorrectPassword => ResourceManager.GetString("IncorrectPassword", resourceCulture);

        internal static global::System.Drawing.Bitmap info => (global::System.Drawing.Bitmap) ResourceManager.GetObject("info", resourceCulture);

        internal static string InvalidEnablement => ResourceManager.GetString("InvalidEnablement", resourceCulture);

        internal static string InvalidPacFileExceptionMessage => ResourceManager.GetString("InvalidPacFileExceptionMessage", resourceCulture);

        internal static string NotAllComponentsChecked => ResourceManager.GetString("NotAllComponentsChecked", resourceCulture);

        internal static string NotAllComponentsCheckedCaption => ResourceManager.GetString("NotAllComponentsCheckedCaption", resourceCulture);

        internal static string Notes => ResourceManager.GetString("Notes", resourceCulture);

        internal static string PacExportExceptionMessage => ResourceManager.GetString("PacExportExceptionMessage", resourceCulture);

        internal static string PacFileMailBody => ResourceManager.GetString("PacFileMailBody", resourceCulture);

        internal static string PacFileMailSubject => ResourceManager.GetString("PacFileMailSubject", resourceCulture);

        internal static string PacImportExceptionMessage => ResourceManager.GetString("PacImportExceptionMessage", resourceCulture);

        internal static string PacIntegrityCheckExceptionMessage => ResourceManager.GetString("PacIntegrityCheckExceptionMessage", resourceCulture);

        internal static string PacPathAccessDenied => ResourceManager.GetString("PacPathAccessDenied", resourceCulture);

        internal static string PacQueueImportCompleteMessage => ResourceManager.GetString("PacQueueImportCompleteMessage", resourceCulture);

        internal static string PacQueueImportComponentsInUseMessage => ResourceManager.GetString("PacQueueImportComponentsInUseMessage", resourceCulture);

        internal static string PacQueueImportDependentComponentsMessageFormat => ResourceManager.GetString("PacQueueImportDependentComponentsMessageFormat", resourceCulture);

        internal static string PacQueueImportFailedMessageFormat => ResourceManager.GetString("PacQueueImportFailedMessageFormat", resourceCulture);

        internal static string PacQueueImportImportPacFailedMessageFormat => ResourceManager.GetString("PacQueueImportImportPacFailedMessageFormat", resourceCulture);

        internal static string PacQueueImportInvalidPacMessageFormat => ResourceManager.GetString("PacQueueImportInvalidPacMessageFormat", resourceCulture);

        internal static string PacQueueImportNextStartMessageFormat => ResourceManager.GetString("PacQueueImportNextStartMessageFormat", resourceCulture);

        internal static string PacQueueImportPasswordRequiredMessageFormat => ResourceManager.GetString("PacQueueImportPasswordRequiredMessageFormat", resourceCulture);

        internal static string PacQueueImportPromptMessage => ResourceManager.GetString("PacQueueImportPromptMessage", resourceCulture);

        internal static string PacQueueImportSucceededMessageFormat => ResourceManager.GetString("PacQueueImportSucceededMessageFormat", resourceCulture);

        internal static string PacQueueImportTradingSystemsInUseMessage => ResourceManager.GetString("PacQueueImportTradingSystemsInUseMessage", resourceCulture);

        internal static string PasswordRequired => ResourceManager.GetString("PasswordRequired", resourceCulture);

        internal static string PasswordsDontMatch => ResourceManager.GetString("PasswordsDontMatch", resourceCulture);

        internal static string PathDoesNotExist => ResourceManager.GetString("PathDoesNotExist", resourceCulture);

        internal static string ReplaceCurrentSettingsWarning => ResourceManager.GetString("ReplaceCurrentSettingsWarning", resourceCulture);

        internal static string SelectComponentToExport => ResourceManager.GetString("SelectComponentToExport", resourceCulture);

        internal static string SendFileByEmailErrorMessage => ResourceManager.GetString("SendFileByEmailErrorMessage", resourceCulture);

        internal static string SetPasswordButtonText => ResourceManager.GetString("SetPasswordButtonText", resourceCulture);

        internal static global::System.Drawing.Bitmap warning => (global::System.Drawing.Bitmap) ResourceManager.GetObject("warning", resourceCulture);
    }
}
