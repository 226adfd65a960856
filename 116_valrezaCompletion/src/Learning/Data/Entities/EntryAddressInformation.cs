namespace valreza.Learning.Data.Entities
{
    /// <summary>
    /// The receiver address of a document as entered in post distribution; the post-distribution
    /// layouts take the internal name of each field from it with nameof.
    /// </summary>
    public class EntryAddressInformation
    {
        public string CompanyOrganizationvalreZa3 { get; set; }
        public string CompanyOrganizationvalreZa4 { get; set; }
        public string CompanyOrganizationvalreZa5 { get; set; }
        public string CompanyOrganizationvalreZa6 { get; set; }
        public string CompanyOrganizationvalreZa7 { get; set; }
        public string ReceiverCity { get; set; }
        public string ReceiverCompany { get; set; }
        public string ReceiverDepartment { get; set; }
        public string ReceiverFirstName { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverSalutation { get; set; }
        public string ReceiverStreet { get; set; }
        public string ReceiverSurname { get; set; }
        public string ReceiverTitle { get; set; }
        public string ReceiverZip { get; set; }
    }
}
