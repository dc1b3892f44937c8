namespace QUAREVIA.ICSupportTools.FileManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$(ZALLABEXPathFinder.log)\\*")]
        public string LogFiles {
            get {
                return ((string)(this["LogFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$(ZALLABEXPathFinder.install)\\*.ini")]
        public string LogAdditionalFiles {
            get {
                return ((string)(this["LogAdditionalFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$(ZALLABEXPathFinder.private)\\**\\*;$(ZALLABEXPathFinder.cqgclnt.ini)")]
        public string IncludedSettingFiles {
            get {
                return ((string)(this["IncludedSettingFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$(ZALLABEXPathFinder.private)\\**\\*.ldb;$(ZALLABEXPathFinder.private)\\**\\*.ldf;$(ZALLABEXPat" +
            "hFinder.private)\\**\\*.old;$(ZALLABEXPathFinder.private)\\**\\*.idx;$(ZALLABEXPathFinde" +
            "r.private)\\**\\*.bin;$(ZALLABEXPathFinder.private)\\log\\**\\*;$(ZALLABEXPathFinder.priv" +
            "ate)\\temp\\**\\*")]
        public string ExcludedSettingFiles {
            get {
                return ((string)(this["ExcludedSettingFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Network,Backup,QUAREVIAInfo,Client,Dataline,EquityDataline,NetworkUpgrade,Paths,LoginCl" +
            "ient,BackupDirs,Supervisor,FeatureServer,CQGUCtrl,TimeAndSales,DDS,Master Table," +
            "ParseProfiler,CSPEC,BugLog,TimeHogMonitor,DelayedNotifications,CachedResources,Aut" +
            "omaticCascadedUpgrades,Enablements,Login,FileDownload -1,FileDownload 0,FileDownlo" +
            "ad 1,FileDownload 2,FileDownload 3,FileDownload 4,FileDownload 5,FileDownload 6,Fi" +
            "leDownload 7,FileDownload 8,FileDownload 9,FileDownload 10,FileDownload 11,FileDow" +
            "nload 12,FileDownload 13,FileDownload 14,FileDownload 15,FileDownload 16,FileDownl" +
            "oad 17,FeatureMonitor,SecDev,LoginServer,QUAREVIAPull,Session")]
        public string MergedQuareviaIniSections {
            get {
                return ((string)(this["MergedQuareviaIniSections"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public uint DefaultLogsAge {
            get {
                return ((uint)(this["DefaultLogsAge"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("All Files (*.*)|*.*")]
        public string FilterAllFiles {
            get {
                return ((string)(this["FilterAllFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Zip Archives (*.zip)|*.zip")]
        public string FilterZipFiles {
            get {
                return ((string)(this["FilterZipFiles"]));
            }
        }
    }
}
