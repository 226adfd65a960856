namespace valreza.Learning.Core.Services.Properties {
    /// <summary>
    /// The part's resources: the HTML template of the health monitor mail and the fuzzy configuration of the sender recognition.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("valreza.Learning.Core.Services.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// HTML body with the placeholders CAPTION, MESSAGE, LISTINFO, MAINTABLE and AUTOMAILINFO.
        /// </summary>
        internal static string HealthMonitorTemplate {
            get {
                return ResourceManager.GetString("HealthMonitorTemplate", Culture);
            }
        }

        /// <summary>
        /// The fuzzy configuration of the sender recognition: the supplier columns as fields and one set
        /// (its thresholds, query and columns are set up from the address configuration).
        /// </summary>
        internal static string FuzzyConfig {
            get {
                return ResourceManager.GetString("FuzzyConfig", Culture);
            }
        }
    }
}
