/*
 * Declares the lookups a validation step can run against stored data. These cover manufacturer
 * part tables and article numbers, booking codes and tax rates, vehicles by license plate or VIN,
 * DAT vehicle records, releases, orders, delivery notes and jobs. Initialize takes the current
 * Profile and a client id. Initialized and the Can/Is flags expose state and capabilities as
 * booleans a caller can read before using the related lookups. Most lookups return lists, while a
 * few return one object, a bool or a nullable value.
 */
namespace valreza.Validation.IRepositories
{
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Validation.FactualCheck;
    using System.Collections.Generic;

    public interface IValidationRepository
    {
        /// <summary>
        /// Read-only here; ValidationRepositoryBase backs it with a protected field.
        /// </summary>
        bool Initialized { get; }
        bool CanCheckDeliveryNoteNumber { get; }
        bool CanCheckOrderNo { get; }
        bool CanCheckJobData { get; }
        bool IsPostDistributorProduct { get; }

        void Initialize(Profile currentProfile, int clientId);
        string GetManufacturerPartTable(string manufacturer);
        bool PartTableIsActive(string partTable);
        /// <summary>
        /// Returns nothing, so any prices an implementation finds must be written into the passed
        /// containers.
        /// </summary>
        void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable);
        /// <summary>
        /// The description comes back through the out parameter next to the boolean result; the
        /// other overload instead takes a manufacturer and has no description.
        /// </summary>
        bool ArticleNumberExists(string articleNumber, out string description);
        bool ArticleNumberExists(string manufacturer, string articleNumber);
        bool ArticleNumberExistsInParts(string manufacturer, string articleNumber);
        bool ArticleNumberExistsInWork(string manufacturer, string articleNumber);
        string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber);
        string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber);
        bool LicensePlateExists(string licensePlateNo);
        bool IsVinOfVehicle(string licensePlateNo, string vin);
        bool IsMileageOfVehicle(string licensePlateNo, int mileage);
        List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo);

        /// <summary>
        /// Nullable result, so an implementation can answer true, false or neither; the base class
        /// answers null.
        /// </summary>
        bool? IsWorkBookingCode(string manufacturer, string bookingCode);
        /// <summary>
        /// A null rate can be told apart from a rate of 0.
        /// </summary>
        decimal? GetTaxRateByBookingCode(string bookingCode);

        List<ReleaseData> GetReleases(string licensePlateNo);

        List<DATVehicleData> GetDATVehicleDataByCode(string datecode);
        /// <summary>
        /// Takes the codes as int, while DATVehicleData stores its codes as strings.
        /// </summary>
        List<DATVehicleData> GetDATVehicleDataByParts(int basicTypeCode, int mainTypeCode, int subTypeCode, int manufacturerCode);
        List<DATVehicleData> GetDATVehicleDataByHSNTSN(string hsn, string tsn);

        bool ManufacturerCorrectByVIN(string manufacturer, string vin);
        string GetManufacturerByVin(string vin);
        OrderData GetByOrderNo(string orderNo);
        List<DeliveryNoteData> GetByDeliveryNoteNumber(string deliveryNoteNumber);
        List<DeliveryNoteData> GetDeliveryDataByOrderNo(string orderNo);
        List<OrderPositionData> GetOrderPositionDataByOrderNo(string orderNo);
        List<JobData> GetListByJobNoFromValueColumn(string jobNoValue);
        List<JobPositionData> GetJobPositionDataByJobNumber(string jobNumber);
        List<JobReferenceData> GetJobReferenceData(string transporthilfsmittelnummer);
        List<DeliveryPositionData> GetDeliveryPositionDataByDeliveryNo(string deliveryNoteNumber);
        List<DeliveryPositionData> GetDeliveryPositionData(string deliveryNoteNumber, string orderNo, string senderFromDocument);

    }
}
