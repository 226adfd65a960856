namespace valreza.Jalretor.WebServiceClients.ScanMonitor
{
    /// <summary>
    /// A barcode range of the scan monitor's settings XML (Root/Barcodes/Barcode, one child a value,
    /// named by its "name" attribute).
    /// </summary>
    public class Barcode
    {
        public bool BarcodeIsActive { get; set; }

        public int BarcodeNumber { get; set; }

        public int BarcodeAssignedToCompany { get; set; }

        public string BarcodePattern { get; set; }

        public string BarcodePrefix { get; set; }

        public int BarcodeValueFrom { get; set; }

        public int BarcodeValueTo { get; set; }

        public string BarcodeAssignedToTransactionType { get; set; }

        public bool AutomaticDocumentRange { get; set; }
    }
}
