namespace valreza.Gutachten.Properties
{
    /// <summary>
    /// The part's resources: the SQL script that GutachtenUpdater runs.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("valreza.Gutachten.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Creates the table AddressInformations (the stored rate set of an address) when it is missing.
        /// </summary>
        internal static string CreateGutachterables => ResourceManager.GetString("CreateGutachterables", Culture);
    }
}
