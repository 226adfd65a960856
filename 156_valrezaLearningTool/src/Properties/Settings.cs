// The user settings of CaptureThis! (the Settings.settings of the program): user-scoped values with their defaults.
using System.Configuration;

namespace valreza.LearningTool.Properties
{
    /// <summary>
    /// Every property reads and writes through the ApplicationSettingsBase indexer with a key equal
    /// to its own name. The base class looks the setting up by property name, so renaming a
    /// property without its key makes the lookup fail.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// serialized, and Default always returns this one wrapped instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// A user-scoped value can be changed at run time and is stored per user when Save is
        /// called. Until a stored value exists, the DefaultSettingValue text, converted to the
        /// property type, is returned.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseWorkflow
        {
            // Casting the indexer result relies on the declared type, bool here, matching the
            // stored value.
            get { return (bool)this["UseWorkflow"]; }
            set { this["UseWorkflow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("localhost")]
        public string WorkflowServer
        {
            get { return (string)this["WorkflowServer"]; }
            set { this["WorkflowServer"] = value; }
        }

        /// <summary>
        /// Declared as a string, so the default "8732" is text; any conversion to a number is up to
        /// the code that reads it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("8732")]
        public string WorkflowPort
        {
            get { return (string)this["WorkflowPort"]; }
            set { this["WorkflowPort"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool WorkflowUseHttps
        {
            get { return (bool)this["WorkflowUseHttps"]; }
            set { this["WorkflowUseHttps"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseWebConnection
        {
            get { return (bool)this["UseWebConnection"]; }
            set { this["UseWebConnection"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseAddressWebConnection
        {
            get { return (bool)this["UseAddressWebConnection"]; }
            set { this["UseAddressWebConnection"] = value; }
        }

        /// <summary>
        /// Defaults to the empty string.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastUser
        {
            get { return (string)this["LastUser"]; }
            set { this["LastUser"] = value; }
        }

        /// <summary>
        /// Defaults to 0, converted from the text "0" into an int.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LastLCID
        {
            get { return (int)this["LastLCID"]; }
            set { this["LastLCID"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool StoreLastUser
        {
            get { return (bool)this["StoreLastUser"]; }
            set { this["StoreLastUser"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FormsActive
        {
            get { return (bool)this["FormsActive"]; }
            set { this["FormsActive"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool LineItemsActive
        {
            get { return (bool)this["LineItemsActive"]; }
            set { this["LineItemsActive"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool OldAdminControl
        {
            get { return (bool)this["OldAdminControl"]; }
            set { this["OldAdminControl"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DummyVariantActive
        {
            get { return (bool)this["DummyVariantActive"]; }
            set { this["DummyVariantActive"] = value; }
        }
    }
}
