namespace ZALRIRO.UI.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        public enum Enum
        {
            AddNewHSContacts,
            AreaCodesUseObleniaSettings,
            AreaCodesRemoveCountryCode,
            AreaCodesRemoveAreaCode,
            AreaCodesInternationalAccessCode,
            AreaCodesCountryCode,
            AreaCodesLocalAccessCode,
            AreaCodesAreaCode,
            AreaCodesDisclaimerDoNotShowAgain, 
            AddNewPCContacts,
            CheckAndPromptFromNewHsSoftware,
            CheckAndPromptForNewApplication,
    	    LimitRealsoundRingtonLength,
            LastDownloadFolderForImage,
            LastDownloadFolderForSound,
	        PictureResizeMode,
            RealsoundManualEdit,
            ConflictResolving,
            RunAppAtSysStart,
	        RunCtiAtAppStart,
            CloseProgressWindowOnSuccess,
            AllowAnonymousStatistics,
            MinimizeToTray,
            SpecialDateMapping
        }


        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AddNewHSContacts {
            get {
                return ((bool)(this["AddNewHSContacts"]));
            }
            set {
                this["AddNewHSContacts"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AreaCodesUseObleniaSettings {
            get {
                return ((bool)(this["AreaCodesUseObleniaSettings"]));
            }
            set {
                this["AreaCodesUseObleniaSettings"] = value;
            }
        }
                
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AreaCodesRemoveCountryCode {
            get {
                return ((bool)(this["AreaCodesRemoveCountryCode"]));
            }
            set {
                this["AreaCodesRemoveCountryCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AreaCodesRemoveAreaCode {
            get {
                return ((bool)(this["AreaCodesRemoveAreaCode"]));
            }
            set {
                this["AreaCodesRemoveAreaCode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string AreaCodesInternationalAccessCode {
            get {
                return ((string)(this["AreaCodesInternationalAccessCode"]));
            }
            set {
                this["AreaCodesInternationalAccessCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("48")]
        public string AreaCodesCountryCode {
            get {
                return ((string)(this["AreaCodesCountryCode"]));
            }
            set {
                this["AreaCodesCountryCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string AreaCodesLocalAccessCode {
            get {
                return ((string)(this["AreaCodesLocalAccessCode"]));
            }
            set {
                this["AreaCodesLocalAccessCode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("71")]
        public string AreaCodesAreaCode {
            get {
                return ((string)(this["AreaCodesAreaCode"]));
            }
            set {
                this["AreaCodesAreaCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AreaCodesDisclaimerDoNotShowAgain {
            get {
                return ((bool)(this["AreaCodesDisclaimerDoNotShowAgain"]));
            }
            set {
                this["AreaCodesDisclaimerDoNotShowAgain"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AddNewPCContacts {
            get {
                return ((bool)(this["AddNewPCContacts"]));
            }
            set {
                this["AddNewPCContacts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckAndPromptFromNewHsSoftware {
            get {
                return ((bool)(this["CheckAndPromptFromNewHsSoftware"]));
            }
            set {
                this["CheckAndPromptFromNewHsSoftware"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckAndPromptForNewApplication {
            get {
                return ((bool)(this["CheckAndPromptForNewApplication"]));
            }
            set {
                this["CheckAndPromptForNewApplication"] = value;
            }
        }
        
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public decimal LimitRealsoundRingtonLength {
            get {
                return ((decimal)(this["LimitRealsoundRingtonLength"]));
            }
            set {
                this["LimitRealsoundRingtonLength"] = value;
            }
        }		

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDownloadFolderForImage {
            get {
                return ((string)(this["LastDownloadFolderForImage"]));
            }
            set {
                this["LastDownloadFolderForImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDownloadFolderForSound {
            get {
                return ((string)(this["LastDownloadFolderForSound"]));
            }
            set {
                this["LastDownloadFolderForSound"] = value;
            }
        }
                
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ResizeEdit")]
        public string PictureResizeMode {
            get {
                return ((string)(this["PictureResizeMode"]));
            }
            set {
                this["PictureResizeMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RealsoundManualEdit {
            get {
                return ((bool)(this["RealsoundManualEdit"]));
            }
            set {
                this["RealsoundManualEdit"] = value;
            }
        }
        
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LetMeResolveConflict")]
        public string ConflictResolving {
            get {
                return ((string)(this["ConflictResolving"]));
            }
            set {
                this["ConflictResolving"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RunAppAtSysStart {
            get {
                return ((bool)(this["RunAppAtSysStart"]));
            }
            set {
                this["RunAppAtSysStart"] = value;
            }
        }

	    [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RunCtiAtAppStart {
            get {
                return ((bool)(this["RunCtiAtAppStart"]));
            }
            set {
                this["RunCtiAtAppStart"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CloseProgressWindowOnSuccess {
            get {
                return ((bool)(this["CloseProgressWindowOnSuccess"]));
            }
            set {
                this["CloseProgressWindowOnSuccess"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AllowAnonymousStatistics {
            get {
                return ((bool)(this["AllowAnonymousStatistics"]));
            }
            set {
                this["AllowAnonymousStatistics"] = value;
            }
        }

	    [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MinimizeToTray {
            get {
                return ((bool)(this["MinimizeToTray"]));
            }
            set {
                this["MinimizeToTray"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AsAnniversary")]
        public string SpecialDateMapping {
            get {
                return ((string)(this["SpecialDateMapping"]));
            }
            set {
                this["SpecialDateMapping"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedDevice {
            get {
                return ((string)(this["LastUsedDevice"]));
            }
            set {
                this["LastUsedDevice"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstRun {
            get {
                return ((bool)(this["FirstRun"]));
            }
            set {
                this["FirstRun"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://updates.example/pcsw/oblenia/ver.xml")]
        public string PCSW_VER_URL {
            get {
                return ((string)(this["PCSW_VER_URL"]));
            }
            set {
                this["PCSW_VER_URL"] = value;
            }
        }
    }
}
