namespace valreza.Translation {
    /// <summary>
    /// Translations held as resources (CommonResource.resx), read by key and culture.
    /// </summary>
    internal class CommonResource {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("valreza.Translation.CommonResource", typeof(CommonResource).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
