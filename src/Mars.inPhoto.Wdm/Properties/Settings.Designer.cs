namespace Mars.inPhoto.Wdm.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        [global::System.Configuration.SettingsProvider(typeof(WdmSettingsProvider))]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int CameraCheckInterval {
            get {
                return ((int)(this["CameraCheckInterval"]));
            }
            set {
                this["CameraCheckInterval"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Configuration.SettingsProvider(typeof(WdmSettingsProvider))]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Drawing.Size FrameSize {
            get {
                return ((global::System.Drawing.Size)(this["FrameSize"]));
            }
            set {
                this["FrameSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProvider(typeof(WdmSettingsProvider))]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseNativeCameraFormatDialog {
            get {
                return ((bool)(this["UseNativeCameraFormatDialog"]));
            }
            set {
                this["UseNativeCameraFormatDialog"] = value;
            }
        }
    }
}
