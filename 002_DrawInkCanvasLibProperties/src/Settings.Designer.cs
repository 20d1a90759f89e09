namespace DrawInkCanvasLib.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        #region 类成员
        
        private static Settings defaultInstance = ((Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings()));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".ConvertBack function is not supported")]
        public string ConvertBackNotSupported {
            get {
                return ((string)(this["ConvertBackNotSupported"]));
            }
            set {
                this["ConvertBackNotSupported"] = ((string)(value));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown exception")]
        public string UnknownException {
            get {
                return ((string)(this["UnknownException"]));
            }
            set {
                this["UnknownException"] = ((string)(value));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("??")]
        public string UnknownText {
            get {
                return ((string)(this["UnknownText"]));
            }
            set {
                this["UnknownText"] = ((string)(value));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Tahoma")]
        public string DefaultFontFamily {
            get {
                return ((string)(this["DefaultFontFamily"]));
            }
            set {
                this["DefaultFontFamily"] = ((string)(value));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("XML file doesn\'t contain required information")]
        public string NoInfoInXMLFile {
            get {
                return ((string)(this["NoInfoInXMLFile"]));
            }
            set {
                this["NoInfoInXMLFile"] = ((string)(value));
            }
        }
        #endregion
    }
}
