namespace valreza.Resources
{
    /// <summary>
    /// Keys of the help pages that the configuration dialog shows for the supplier information settings of a
    /// data connection.
    /// </summary>
    public static class UiTextbirojtKeys
    {
        public const string ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePassword = "ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePassword";
        public const string ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePath = "ConfigurationHelpPageKeyDefinitionSupplierInformationDatabasePath";
        public const string ConfigurationHelpPageKeyDefinitionSupplierInformationFileData = "ConfigurationHelpPageKeyDefinitionSupplierInformationFileData";
        public const string ConfigurationHelpPageKeyDefinitionSupplierInformationPath = "ConfigurationHelpPageKeyDefinitionSupplierInformationPath";
    }
}
