namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Internal names of the metadata fields that the accounting layout shows; the layout takes
    /// each name with nameof.
    /// </summary>
    public class MetadataBuchhaltungFields
    {
        public string Barcode { get; set; }
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
        public string DocumentInputDate { get; set; }
        public string DocumentInputType { get; set; }
        public string AssignedUser { get; set; }
        public string CompanyOrganizationvalreZa2 { get; set; }
        public string CompanyOrganizationvalreZa3 { get; set; }
        public string CompanyOrganizationvalreZa4 { get; set; }
        public string CompanyOrganizationvalreZa5 { get; set; }
        public string CompanyOrganizationvalreZa6 { get; set; }
        public string CompanyOrganizationvalreZa7 { get; set; }
    }
}
