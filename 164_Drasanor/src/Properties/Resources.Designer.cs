namespace Drasanor.Properties
{
    /// <summary>
    /// The part's resources: the SQL script that DrasanorUpdater runs.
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
                    resourceMan = new global::System.Resources.ResourceManager("Drasanor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CreateDrasanorTables => ResourceManager.GetString("CreateDrasanorTables", Culture);
    }
}
