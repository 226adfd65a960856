namespace valreza.Validation.IRepositories
{
    /// <summary>
    /// DTO to save 'Freigabedaten' in order to work with freigabedaten further
    /// </summary>
    public class ReleaseData
    {
        /// <summary>
        /// One release for a licence plate, as listed by GetReleases.
        /// </summary>
        public string ReleaseNumber { get; set; }
        public decimal TotalAmount { get; set; }
        public string LicensePlateNo { get; set; }
        /// <summary>
        /// Decimal here, while IsMileageOfVehicle takes an int mileage.
        /// </summary>
        public decimal Mileage { get; set; }
    }
}
