namespace valreza.AF.Common.CSVImportExport
{
    /// <summary>
    /// Where a sign stands relative to an amount in CSV import or export; 0 means no sign.
    /// </summary>
    public enum CSVImportExportLeadingSignPosition
    {
        NoLeadingSign = 0,
        BeforeAmount = 1,
        AfterAmount = 2
    }
}
