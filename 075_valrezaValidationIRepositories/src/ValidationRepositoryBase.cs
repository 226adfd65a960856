/*
 * Gives every IValidationRepository member a do-nothing answer, so a concrete repository overrides
 * only the lookups it supports. The capability flags and the checks return false, and list lookups
 * return a new empty list. Booking-code lookups return string.Empty, and the other string, object
 * and nullable lookups return null. Initialize, GetManufacturerByVin and
 * GetJobPositionDataByJobNumber are not virtual, so derived classes cannot override them. The only
 * state is the protected initialization flag.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation.FactualCheck;
using System.Collections.Generic;

namespace valreza.Validation.IRepositories
{
    public abstract class ValidationRepositoryBase : IValidationRepository
    {
        /// <summary>
        /// Backs Initialized; nothing in this class assigns it, so it stays false unless a derived
        /// class sets it.
        /// </summary>
        protected bool _intialized;
        public bool Initialized => _intialized;

        /// <summary>
        /// Each capability flag is virtual and defaults to false, so a subclass opts in by
        /// overriding only the ones it supports.
        /// </summary>
        public virtual bool CanCheckDeliveryNoteNumber => false;

        public virtual bool CanCheckOrderNo => false;

        public virtual bool CanCheckJobData => false;
        public virtual bool IsPostDistributorProduct => false;

        /// <summary>
        /// Not virtual and empty: both arguments are ignored and _intialized is not touched.
        /// </summary>
        public void Initialize(Profile currentProfile, int clientId)
        {
        }

        /// <summary>
        /// Returns null here, while the booking-code lookups below return string.Empty, so callers
        /// see two different "nothing" values.
        /// </summary>
        public virtual string GetManufacturerPartTable(string manufacturer)
        {
            return null;
        }

        /// <summary>
        /// False for every name, including the null that GetManufacturerPartTable gives by default.
        /// </summary>
        public virtual bool PartTableIsActive(string partTable)
        {
            return false;
        }

        /// <summary>
        /// No-op: the containers in partData are left as they were passed.
        /// </summary>
        public virtual void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable)
        {
        }

        public virtual bool ArticleNumberExists(string articleNumber, out string description)
        {
            // An out parameter must be assigned on every path, so it gets an empty string even
            // though no article is reported.
            description = "";
            return false;
        }

        public virtual List<DATVehicleData> GetDATVehicleDataByCode(string datecode)
        {
            // List lookups return a fresh empty list rather than null, so callers can enumerate or
            // read Count without a null test; every call allocates a new list.
            return new List<DATVehicleData>();
        }

        public virtual List<DATVehicleData> GetDATVehicleDataByParts(int basicTypeCode, int mainTypeCode, int subTypeCode, int manufacturerCode)
        {
            return new List<DATVehicleData>();
        }

        public virtual List<DATVehicleData> GetDATVehicleDataByHSNTSN(string hsn, string tsn)
        {
            return new List<DATVehicleData>();
        }

        public virtual bool ManufacturerCorrectByVIN(string manufacturer, string vin)
        {
            return false;
        }

        public virtual bool ArticleNumberExists(string manufacturer, string articleNumber)
        {
            return false;
        }

        public virtual bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            return false;
        }

        public virtual bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            return false;
        }

        public virtual string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            return string.Empty;
        }

        public virtual decimal? GetTaxRateByBookingCode(string bookingCode)
        {
            // Null means no rate is known, which differs from a rate of 0.
            return null;
        }

        public virtual bool? IsWorkBookingCode(string manufacturer, string bookingCode)
        {
            // Null leaves the answer open instead of claiming the code is not a work booking code.
            return null;
        }

        public virtual string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            return string.Empty;
        }

        public virtual bool LicensePlateExists(string licensePlateNo)
        {
            return false;
        }

        public virtual bool IsVinOfVehicle(string licensePlateNo, string vin)
        {
            return false;
        }

        public virtual bool IsMileageOfVehicle(string licensePlateNo, int mileage)
        {
            return false;
        }

        public virtual List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo)
        {
            // Builds and returns an empty list without running any query.
            List<VehicleTransferData> vehicleTransferDatas = new List<VehicleTransferData>();

            return vehicleTransferDatas;
        }

        public virtual List<ReleaseData> GetReleases(string licensePlateNo)
        {
            List<ReleaseData> releaseDatas = new List<ReleaseData>();

            return releaseDatas;
        }

        public virtual List<OrderPositionData> GetOrderPositionDataByOrderNo(string orderNo)
        {
            return new List<OrderPositionData>();
        }

        public virtual OrderData GetByOrderNo(string orderNo)
        {
            // Unlike the list lookups, this single-order lookup returns null, so callers need a
            // null check.
            return null;
        }

        public virtual List<DeliveryNoteData> GetByDeliveryNoteNumber(string deliveryNoteNumber)
        {
            return new List<DeliveryNoteData>();
        }

        public virtual List<DeliveryNoteData> GetDeliveryDataByOrderNo(string orderNo)
        {
            return new List<DeliveryNoteData>();
        }

        /// <summary>
        /// Not virtual, so a derived class cannot override it; this body returns null.
        /// </summary>
        public string GetManufacturerByVin(string vin)
        {
            return null;
        }

        public virtual List<JobData> GetListByJobNoFromValueColumn(string jobNo)
        {
            return new List<JobData>();
        }

        /// <summary>
        /// Also not virtual; this body always yields an empty list.
        /// </summary>
        public List<JobPositionData> GetJobPositionDataByJobNumber(string jobNumber)
        {
            return new List<JobPositionData>();
        }

        public virtual List<JobReferenceData> GetJobReferenceData(string transporthilfsmittelnummer)
        {
            return new List<JobReferenceData>();
        }

        public virtual List<DeliveryPositionData> GetDeliveryPositionDataByDeliveryNo(string deliveryNoteNumber)
        {
            return new List<DeliveryPositionData>();
        }

        /// <summary>
        /// All three arguments are ignored and the result is an empty list.
        /// </summary>
        public virtual List<DeliveryPositionData> GetDeliveryPositionData(string deliveryNoteNumber, string orderNo, string senderFromDocument)
        {
            return new List<DeliveryPositionData>();
        }
    }
}
