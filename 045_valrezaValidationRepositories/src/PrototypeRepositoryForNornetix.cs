/*
 * Looks up orders and delivery notes in ERP database views, while the part-price, article,
 * booking-code and vehicle lookups return fixed empty or negative answers. Initialize stores the
 * ERP connection string. The two lookups override base members, are flagged by CanCheckOrderNo and
 * CanCheckDeliveryNoteNumber, and each queries a view by a parameterized key.
 * CreateOrderFromReader or CreateDeliveryNoteDataFromReader maps the first matching row, reading
 * each column only if it is present and non-NULL. The method then returns at once, and the using
 * blocks dispose the reader, command and connection.
 */
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using valreza.Data;
using valreza.Validation.IRepositories;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Validation.Repositories
{
    public class PrototypeRepositoryForNornetix : ValidationRepositoryBase, IValidationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrototypeRepositoryForNornetix));


        #region members

        /// <summary>
        /// Backing field for Initialized; Initialize sets it true only after storing a non-empty
        /// connection string.
        /// </summary>
        private bool _intialized = false;

        private string _erpConnectionString;

        #endregion

        #region interface implementation

        #region properties

        /// <summary>
        /// initialized state
        /// </summary>
        public bool Initialized
        {
            get { return _intialized; }
        }
        #endregion

        // methods
        public string GetManufacturerPartTable(string manufacturer)
        {
            // not available
            return null;
        }

        /// <summary>
        /// Every table counts as inactive here.
        /// </summary>
        public bool PartTableIsActive(string partTable)
        {
            // not available
            return false;
        }

        /// <summary>
        /// Leaves the containers untouched and does not check its arguments.
        /// </summary>
        public void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable)
        {
            // not available
        }

        #region methods

        public void Initialize(string erpConnectionString)
        {
            // Cleared first, so a call that throws leaves Initialized false.
            _intialized = false;

            if (string.IsNullOrEmpty(erpConnectionString))
            {
                throw new ArgumentNullException("erpConnectionString");
            }

            _erpConnectionString = erpConnectionString;

            _intialized = true;
        }

        /// <summary>
        /// The article checks answer false for any input.
        /// </summary>
        public bool ArticleNumberExists(string manufacturer, string articleNumber)
        {
            return false;
        }

        public bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            return false;
        }

        public bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            return false;
        }

        public string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            // Empty string, not null; GetUnsafeBookingCodeByManufacturer does the same.
            return string.Empty;
        }

        /// <summary>
        /// No tax rate or work-code answer is given; both return null.
        /// </summary>
        public decimal? GetTaxRateByBookingCode(string bookingCode)
        {
            return null;
        }

        public bool? IsWorkBookingCode(string manufacturer, string bookingCode)
        {
            return null;
        }

        public string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            // not available
            return string.Empty;
        }

        /// <summary>
        /// The vehicle checks answer false for any plate.
        /// </summary>
        public bool LicensePlateExists(string licensePlateNo)
        {
            return false;
        }

        public bool IsVinOfVehicle(string licensePlateNo, string vin)
        {
            return false;
        }

        public bool IsMileageOfVehicle(string licensePlateNo, int mileage)
        {
            return false;
        }

        /// <summary>
        /// An empty list rather than null, for any plate.
        /// </summary>
        public List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo)
        {
            var list = new List<VehicleTransferData>();
            // not available
            return list;

        }

        public List<ReleaseData> GetReleases(string licensePlateNo)
        {
            var list = new List<ReleaseData>();
            // not available
            return list;
        }

        /// <summary>
        /// A null or empty order number throws before the database is touched.
        /// </summary>
        public override OrderData GetByOrderNo(string orderNo)
        {
            if (string.IsNullOrEmpty(orderNo))
            {
                throw new ArgumentNullException("orderNo");
            }
            using (var connection = new SqlConnection(_erpConnectionString))
            {
                connection.Open();


                // NetCash becomes TotalAmountNet in the mapper; the other two columns map to the
                // sender and order numbers.
                string selectCommandText = "SELECT OrderNo, SenderNo, NetCash FROM V_ERP_ORDERS WHERE OrderNo=@orderNo;";
                using (var command = new SqlCommand(selectCommandText, connection))
                {
                    command.Parameters.AddWithValue("@orderNo", orderNo);
                 
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        // Only the first row is used: returning inside the loop ends the read, and
                        // several orders sharing the number are ignored. No row falls through to
                        // null.
                        while (reader.Read())
                        {
                            var result = CreateOrderFromReader(reader);
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Constant true; GetByDeliveryNoteNumber below is backed by a query.
        /// </summary>
        public override bool CanCheckDeliveryNoteNumber
        {
            get { return true; }
        }

        /// <summary>
        /// Constant true; GetByOrderNo above is backed by a query.
        /// </summary>
        public override bool CanCheckOrderNo
        {
            get { return true; }
        }

        public override List<DeliveryNoteData> GetByDeliveryNoteNumber(string deliveryNoteNumber)
        {
            // A null or empty note number throws before any connection opens.
            if (string.IsNullOrEmpty(deliveryNoteNumber))
            {
                throw new ArgumentNullException("deliveryNoteNumber");
            }
            using (var connection = new SqlConnection(_erpConnectionString))
            {
                connection.Open();

                string selectCommandText = "SELECT DeliveryNoteNumber, SenderNo, NetCash FROM V_ERP_DELIVERIES WHERE DeliveryNoteNumber=@deliveryNoteNumber;";
                using (var command = new SqlCommand(selectCommandText, connection))
                {
                    command.Parameters.AddWithValue("@deliveryNoteNumber", deliveryNoteNumber);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var result = CreateDeliveryNoteDataFromReader(reader);

                            // Wraps the first row in a one-element list. No matching row returns
                            // null, not an empty list, so callers must check for null.
                            return new List<DeliveryNoteData>() { result };
                        }
                    }
                }
            }
            return null;
        }

        private DeliveryNoteData CreateDeliveryNoteDataFromReader(IDataReader readerIn)
        {
            // A null or closed reader yields null instead of throwing.
            if (readerIn != null && (!readerIn.IsClosed))
            {
                var reader = new IDataReaderExtender(readerIn, true);
                // Each column is read only if the reader has it and it is not NULL; otherwise the
                // field stays null. The string cast assumes a text column.
                string senderNumber = reader.HasColumn("SenderNo") && reader["SenderNo"] != null && reader["SenderNo"] != DBNull.Value ? (string)reader["SenderNo"] : null;
                string deliveryNoteNumber = reader.HasColumn("DeliveryNoteNumber") && reader["DeliveryNoteNumber"] != null  && reader["DeliveryNoteNumber"] != DBNull.Value ? (string)reader["DeliveryNoteNumber"] : null;

                return new DeliveryNoteData() { SenderNumber = senderNumber, DeliveryNoteNumber = deliveryNoteNumber };
            }
            else
            {
                return null;
            }
        }

        private OrderData CreateOrderFromReader(IDataReader readerIn)
        {
            // A null or closed reader yields null instead of throwing.
            if (readerIn != null && (!readerIn.IsClosed))
            {
                var reader = new IDataReaderExtender(readerIn, true);
                // A missing or NULL NetCash becomes 0 rather than null, so an order without an
                // amount reads as a zero total. Convert.ToDecimal accepts any numeric column type.
                decimal totalAmount = reader.HasColumn("NetCash") && reader["NetCash"] != null && reader["NetCash"] != DBNull.Value ? Convert.ToDecimal(reader["NetCash"]) : Decimal.Zero;
                string senderNumber = reader.HasColumn("SenderNo") && reader["SenderNo"] != null && reader["SenderNo"] != DBNull.Value ? (string)reader["SenderNo"] : null;
                string orderNumber = reader.HasColumn("OrderNo") && reader["OrderNo"] != null  && reader["OrderNo"] != DBNull.Value ? (string)reader["OrderNo"] : null;

                return new OrderData() { TotalAmountNet = totalAmount, SenderNumber = senderNumber, OrderNumber = orderNumber };
            }
            else
            {
                return null;
            }        
        }
        #endregion
        #endregion
    }
}
