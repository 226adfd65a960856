namespace valreza.Learning.Properties {
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("valreza.Learning.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>The free-form field mappings (FreeformMappingContainer as XML).</summary>
        internal static string FieldMapping {
            get {
                return ResourceManager.GetString("FieldMapping", Culture);
            }
        }
    }
}
