using System.Configuration;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin.Properties
{
    /// <summary>The plug-in's user settings</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>The one instance of the settings</summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Assembly version that the settings were last upgraded for</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ApplicationVersion
        {
            get { return (string)this["ApplicationVersion"]; }
            set { this["ApplicationVersion"] = value; }
        }

        /// <summary>NxPay source account that Export writes in column B</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SourceAccount
        {
            get { return (string)this["SourceAccount"]; }
            set { this["SourceAccount"] = value; }
        }
    }
}
