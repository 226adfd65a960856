namespace valreza.EmailConnector {
    /// <summary>
    /// The part's resources: the HTML template of the document mail that DocumentEmailExport sends.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("valreza.EmailConnector.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// HTML body with the placeholders MESSAGE and DOCUMENTIDENTITY.
        /// </summary>
        internal static string DocumentEmailExportTemplate {
            get {
                return ResourceManager.GetString("DocumentEmailExportTemplate", Culture);
            }
        }
    }
}
