/*
 * Exposes the inherited development connection string through a public static method in this
 * namespace.
 */
namespace valreza.FieldMigrator
{
    public class DataBasesDevConfigForMigration : valreza.CaptureThis.Common.Tools.DataBasesDevConfig
    {
        public static string GetConnectionString4DevForMigration()
        {
            return GetConnectionString4Dev();
        }
    }
}
