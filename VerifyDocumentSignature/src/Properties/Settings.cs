/*
 * Keeps the verifier's per-user preferences through ApplicationSettingsBase. One shared instance
 * is reached through Default. Each property reads or writes a named, boxed entry, and the entry
 * keeps its declared default until another value is saved.
 */
namespace VerifyDocumentSignature.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a wrapper that serializes access from several threads, and every
        /// caller shares this one instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckRevocation
        {
            get { return ((bool)(this["CheckRevocation"])); }
            set { this["CheckRevocation"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:00:15")]
        public global::System.TimeSpan RevocationTimeout
        {
            // The default string is parsed as a TimeSpan, so the timeout starts at 15 seconds.
            get { return ((global::System.TimeSpan)(this["RevocationTimeout"])); }
            set { this["RevocationTimeout"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LightSteelBlue")]
        public global::System.Drawing.Color PanelColour
        {
            // The default text is parsed as a known colour name.
            get { return ((global::System.Drawing.Color)(this["PanelColour"])); }
            set { this["PanelColour"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableLogging
        {
            get { return ((bool)(this["EnableLogging"])); }
            set { this["EnableLogging"] = value; }
        }
    }
}
