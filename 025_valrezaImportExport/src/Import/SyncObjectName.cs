using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Names of the master data that the real-estate and activity imports sync: the internal
    /// names of their fields and, in the plural, the names under which their runs are recorded.
    /// </summary>
    public static class SyncObjectName
    {
        public const string CompanyOrganizationvalreZa2 = DataToSyncNames.CompanyOrganizationvalreZa2;
        public const string CompanyOrganizationvalreZa3 = DataToSyncNames.CompanyOrganizationvalreZa3;

        public const string ActivityNumber = "ActivityNumber";
        public const string DefaultActivity = DataToSyncNames.DefaultActivity;
        public const string ActivityTitle = DataToSyncNames.ActivityTitle;

        public const string ObjectNumber = "ObjectNumber";
        public const string Objects = DataToSyncNames.Objects;
        public const string Tenant = "Tenant";
        public const string TenantsAndOwners = DataToSyncNames.TenantsAndOwners;
        public const string RentalUnit = "RentalUnit";
        public const string RentalUnits = DataToSyncNames.RentalUnits;
        public const string AreaCode = "AreaCode";
        public const string AreaCodes = DataToSyncNames.AreaCodes;
        public const string AccountingArea = "AccountingArea";
        public const string AccountingAreas = DataToSyncNames.AccountingAreas;
    }
}
