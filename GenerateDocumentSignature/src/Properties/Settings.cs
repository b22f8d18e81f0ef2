/*
 * Exposes read-only application-scoped settings through one shared instance. Each property reads
 * its value by name through the settings base indexer and falls back to the default in its
 * attribute when the configuration file gives none.
 */
namespace GenerateDocumentSignature.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized;
        /// callers reach it only through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings have no setter and are read-only at run time, so changing
        /// one means editing the configuration file.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LightSteelBlue")]
        public global::System.Drawing.Color PanelColour
        {
            // The indexer key must match the property name exactly, or the lookup fails.
            get { return ((global::System.Drawing.Color)(this["PanelColour"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.teltalin.example/verifier")]
        public string AnySignVerifierDownloadLink
        {
            get { return ((string)(this["AnySignVerifierDownloadLink"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30000")]
        public int EmailSendTimeoutInMs
        {
            // The value is in milliseconds, so the default of 30000 means 30 seconds.
            get { return ((int)(this["EmailSendTimeoutInMs"])); }
        }
    }
}
