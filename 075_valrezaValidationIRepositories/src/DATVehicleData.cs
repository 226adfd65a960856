/*
 * Plain data record for one DAT vehicle entry: manufacturer, main, sub and basic type, each as a
 * name and a code, plus HSN, TSN, door count, power and displacement. All values are settable
 * properties.
 */
namespace valreza.Validation.IRepositories
{

    public class DATVehicleData
    {
        public string DATECode { get; set; }
        public string Manufacturer { get; set; }
        public string ManufacturerCode { get; set; }
        public string MainType { get; set; }
        public string MainTypeCode { get; set; }
        public string SubType { get; set; }
        public string SubTypeCode { get; set; }
        public string BasicType { get; set; }
        public string BasicTypeCode { get; set; }
        public string HSN { get; set; }
        public string TSN { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null instead of looking like 0.
        /// </summary>
        public int? Doors { get; set; }
        public decimal? Power { get; set; }
        public decimal? Displacement { get; set; }
    }
}
