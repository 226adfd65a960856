/*
 * Answers validation lookups against four SQL Server databases: article numbers, booking codes and
 * VAT rates, fleet vehicle master data and releases, and DAT vehicle type data with a VIN-based
 * manufacturer check. Initialize must run first; it stores the four connection strings, which are
 * the only state the class holds. The article, booking-code, tax-rate and vehicle check methods
 * refuse to run until Initialized is true. Each database call opens its own SqlConnection, runs
 * one parameterized command through IDbCommandRetryHelper and disposes the connection. Private
 * reader helpers turn rows into transfer objects and map DBNull to null, zero or
 * DateTime.MinValue.
 */
using valreza.AF.Common;
using valreza.Data;
using valreza.Validation.IRepositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;

namespace valreza.Validation.Repositories
{
    /// <summary>
    /// Gets its Initialized flag from ValidationRepositoryBase; most public lookups read that flag
    /// and throw InvalidOperationException("CallInitializeFirst") while it is false.
    /// </summary>
    public class PrototypeRepositoryForCE_Demo : ValidationRepositoryBase, IValidationRepository
    {

        /// <summary>
        /// Used by both article lookups, the parts table lookup and the manufacturer work-operation
        /// lookup.
        /// </summary>
        private string _articleConnectionString;

        /// <summary>
        /// Used by the safe and unsafe booking-code lookups, the tax-rate lookup and the work/part
        /// classification.
        /// </summary>
        private string _bookingCodeConnectionString;

        /// <summary>
        /// Used by the license plate, VIN and mileage checks and by the vehicle and release lists.
        /// </summary>
        private string _vehicleConnectionString;

        /// <summary>
        /// Used by the three DAT stored-procedure lookups and the VIN manufacturer check.
        /// </summary>
        private string _datConnectionString;

        public void Initialize(string articleConnectionString, string bookingCodeConnectionString, string vehicleConnectionString, string datConnectionString)
        {
            // Cleared first so that if any argument check below throws, the instance is left
            // uninitialized, even when it had been initialized before.
            _intialized = false;

            if (string.IsNullOrEmpty(articleConnectionString))
            {
                throw new ArgumentNullException("articleConnectionString");
            }

            if (string.IsNullOrEmpty(bookingCodeConnectionString))
            {
                throw new ArgumentNullException("bookingCodeConnectionString");
            }

            if (string.IsNullOrEmpty(vehicleConnectionString))
            {
                throw new ArgumentNullException("vehicleConnectionString");
            }

            if (string.IsNullOrEmpty(datConnectionString))
            {
                throw new ArgumentNullException("datConnectionString");
            }

            this._articleConnectionString = articleConnectionString;
            this._bookingCodeConnectionString = bookingCodeConnectionString;
            this._vehicleConnectionString = vehicleConnectionString;
            this._datConnectionString = datConnectionString;
            // Set only after all four strings are stored, so no lookup can pass the Initialized
            // check with a connection string missing.
            _intialized = true;
        }

        public bool ArticleNumberExists(string manufacturer, string articleNumber)
        {
            // Short-circuits: the work lookup runs only when the parts lookup returns false. Both
            // validate the same arguments, so an empty argument throws from the parts lookup
            // before any work query runs.
            return this.ArticleNumberExistsInParts(manufacturer, articleNumber) || this.ArticleNumberExistsInWork(manufacturer, articleNumber);
        }

        public bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                throw new ArgumentNullException("manufacturer");
            }
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_articleConnectionString))
            {
                cc.Open();

                // The parts table is chosen per manufacturer, on the same open connection, before
                // the count query is built; with no table found the method returns false without a
                // second query.
                var partTableName = this.GetPartTableNameForManufacturer(manufacturer, cc);

                if (!string.IsNullOrEmpty(partTableName))
                {
                    // The table name is spliced into the SQL text because a SQL parameter cannot
                    // stand for a table name; the article number stays a parameter.
                    var q = @"SELECT COUNT(DISTINCT Teilenummer) FROM " + partTableName + " WHERE Teilenummer=@partx;";

                    using (var cm = new SqlCommand(q, cc))
                    {
                        cm.Parameters.AddWithValue("@partx", articleNumber);

                        // COUNT comes back as an int and is unboxed; any count above zero means
                        // the part number exists, so duplicate rows do not change the answer.
                        return (int)IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null) > 0;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        private string GetPartTableNameForManufacturer(string manufacturer, SqlConnection connection)
        {
            // Matches the caller's name against tManufacturer.Description through the join; if
            // DISTINCT yields several PartTable values, the scalar call uses only the first row.
            using (var cm = new SqlCommand(@"SELECT DISTINCT PartTable FROM tManufacturerAdditions ma INNER JOIN tManufacturer m ON ma.refHINR=m.HINR WHERE m.Description=@manx;", connection))
            {
                cm.Parameters.AddWithValue("@manx", manufacturer);
                var r = IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                // Returns null both when no row matches and when the stored PartTable is NULL.
                return (r != null && r != DBNull.Value) ? (string)r : null;
            }
        }

        public bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                throw new ArgumentNullException("manufacturer");
            }
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            // Only the work lookup normalizes the name: "VW" is searched as "Volkswagen" here,
            // while the parts lookup matches "VW" unchanged against Description.
            var m = GetNormalizedManufacturer(manufacturer);

            if (string.IsNullOrEmpty(m))
            {
                return false;
            }

            using (var cc = new SqlConnection(_articleConnectionString))
            {
                cc.Open();

                // Counts main operations whose Operation equals the article number, joined through
                // the specification vehicle to the manufacturer row whose Name matches.
                using (var cm = new SqlCommand(@"SELECT COUNT(msmo.Id) FROM ManufacturerSpecificationMainOperation msmo INNER JOIN ManufacturerSpecificationVehicle msv ON msmo.RefManufacturerSpeceficationVehicleId=msv.Id INNER JOIN ManufacturerSpecificationManufacturer msm ON msm.Id=msv.RefManufacturerId WHERE msm.Name=@manx and msmo.Operation=@articlex;", cc))
                {
                    cm.Parameters.AddWithValue("@manx", m);
                    cm.Parameters.AddWithValue("@articlex", articleNumber);

                    var tmp = (int)IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    return tmp > 0;
                }
            }
        }

        private string GetNormalizedManufacturer(string manufacturer)
        {
            if (!string.IsNullOrEmpty(manufacturer))
            {
                // Exact, case-sensitive comparison: "vw" or "VW " are returned unchanged, as is
                // every other name.
                if (manufacturer.Equals("VW", StringComparison.Ordinal))
                    return @"Volkswagen";
            }
            return manufacturer;
        }

        public string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                throw new ArgumentNullException("manufacturer");
            }
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_bookingCodeConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT DISTINCT refPartCode FROM tFleetCompletionGoldenfile WHERE Manufacturer=@manx AND PartNo=@partx;", cc))
                {
                    cm.Parameters.AddWithValue("@manx", manufacturer);
                    cm.Parameters.AddWithValue("@partx", articleNumber);

                    var r = IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    // No match or a NULL code gives string.Empty rather than null.
                    return (r != null && r != DBNull.Value) ? (string)r : string.Empty;
                }
            }
        }

        public decimal? GetTaxRateByBookingCode(string bookingCode)
        {
            if (string.IsNullOrEmpty(bookingCode))
            {
                throw new ArgumentNullException("bookingCode");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_bookingCodeConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT DISTINCT VatRate FROM tFleetBcCe WHERE Bc=@bcx;", cc))
                {
                    cm.Parameters.AddWithValue("@bcx", bookingCode);

                    var r = IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    // Convert.ToDecimal accepts whatever numeric type the column holds; null means
                    // no rate is stored for this booking code.
                    return (r != null && r != DBNull.Value) ? Convert.ToDecimal(r) : (decimal?)null;
                }
            }
        }

        public bool? IsWorkBookingCode(string manufacturer, string bookingCode)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                throw new ArgumentNullException("manufacturer");
            }

            if (string.IsNullOrEmpty(bookingCode))
            {
                throw new ArgumentNullException("bookingCode");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_bookingCodeConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT DISTINCT IsPart FROM tFleetCompletionGoldenfile WHERE Manufacturer=@manx AND refPartCode=@bcx;", cc))
                {
                    cm.Parameters.AddWithValue("@manx", manufacturer);
                    cm.Parameters.AddWithValue("@bcx", bookingCode);

                    var r = IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    // IsPart 1 gives false (a part code), IsPart 0 gives true (a work code), and
                    // no row or NULL gives null, meaning unknown.
                    return (r != null && r != DBNull.Value) ? !Convert.ToBoolean(r) : (bool?)null;
                }
            }
        }

        public string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                throw new ArgumentNullException("manufacturer");
            }
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_bookingCodeConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT refPartCode FROM tFleetCompletionSilverfile WHERE Manufacturer=@manx AND PartNo=@partx ORDER BY Quantity DESC;", cc))
                {
                    cm.Parameters.AddWithValue("@manx", manufacturer);
                    cm.Parameters.AddWithValue("@partx", articleNumber);

                    var r = IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    return (r != null && r != DBNull.Value) ? (string)r : string.Empty;
                }
            }
        }

        public bool LicensePlateExists(string licensePlateNo)
        {
            if (string.IsNullOrEmpty(licensePlateNo))
            {
                // An empty plate returns false here instead of throwing, and this happens before
                // the Initialized check.
                return false;
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_vehicleConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT COUNT(MasterDataID) FROM tFleetMasterData WHERE LicensePlateNo=@licensex AND ValidVehicle = 1;", cc))
                {
                    cm.Parameters.AddWithValue("@licensex", licensePlateNo);

                    int cnt = (int)IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    // Requires exactly one valid row: zero rows and duplicate valid rows for the
                    // same plate both return false.
                    return cnt == 1;
                }
            }
        }

        public bool IsVinOfVehicle(string licensePlateNo, string vin)
        {
            if (string.IsNullOrEmpty(licensePlateNo))
            {
                throw new ArgumentNullException("licensePlateNo");
            }
            if (string.IsNullOrEmpty(vin))
            {
                throw new ArgumentNullException("vin");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_vehicleConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT COUNT(MasterDataId) FROM tFleetMasterData WHERE LicensePlateNo=@licensex AND VhcIdentNo=@vinx;", cc))
                {
                    cm.Parameters.AddWithValue("@licensex", licensePlateNo);
                    cm.Parameters.AddWithValue("@vinx", vin);

                    int cnt = (int)IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    return cnt == 1;
                }
            }
        }

        public bool IsMileageOfVehicle(string licensePlateNo, int mileage)
        {
            if (string.IsNullOrEmpty(licensePlateNo))
            {
                throw new ArgumentNullException("licensePlateNo");
            }

            if (!this.Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var cc = new SqlConnection(_vehicleConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT COUNT(MasterDataId) FROM tFleetMasterData WHERE LicensePlateNo=@licensex AND FinalMileage=@mileagex;", cc))
                {
                    cm.Parameters.AddWithValue("@licensex", licensePlateNo);
                    cm.Parameters.AddWithValue("@mileagex", mileage);

                    int cnt = (int)IDbCommandRetryHelper.ExecuteScalarWithRetry(cm, null);
                    return cnt == 1;
                }
            }
        }

        public List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo)
        {
            // An empty list, not null, is returned when the plate has no valid vehicle rows.
            var l = new List<VehicleTransferData>();

            if (string.IsNullOrEmpty(licensePlateNo))
            {
                throw new ArgumentNullException("licensePlateNo");
            }

            using (var cc = new SqlConnection(_vehicleConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"SELECT VhcIdentNo, Manufacturer, BasicCarTypeName, SubCarTypeName, CCM, PerformanceKW, BodyType, FuelType, RegistrationDate, HSN, TSN FROM tFleetMasterData WHERE LicensePlateNo=@licensex AND ValidVehicle=1;", cc))
                {
                    cm.Parameters.AddWithValue("@licensex", licensePlateNo);

                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var t = this.GetVehicleDataByReader(r);
                            if (t != null)
                            {
                                l.Add(t);
                            }
                        }
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Returns null for a null or closed reader, which the caller skips. Text columns are cast
        /// straight to string, so each must come back as text; RegistrationDate falls back to
        /// DateTime.MinValue instead of null, while PerformanceKW and CCM become nullable decimals.
        /// </summary>
        private VehicleTransferData GetVehicleDataByReader(IDataReader reader)
        {
            if (reader == null || reader.IsClosed)
            {
                return null;
            }

            return new VehicleTransferData
            {
                BodyType = (reader["BodyType"] != null && reader["BodyType"] != DBNull.Value) ? (string)reader["BodyType"] : null,
                FuelType = (reader["FuelType"] != null && reader["FuelType"] != DBNull.Value) ? (string)reader["FuelType"] : null,
                FirstRegistration = (reader["RegistrationDate"] != null && reader["RegistrationDate"] != DBNull.Value) ? Convert.ToDateTime(reader["RegistrationDate"]) : DateTime.MinValue,
                HSN = (reader["HSN"] != null && reader["HSN"] != DBNull.Value) ? (string)reader["HSN"] : null,
                TSN = (reader["TSN"] != null && reader["TSN"] != DBNull.Value) ? (string)reader["TSN"] : null,
                EnginePerformance = (reader["PerformanceKW"] != null && reader["PerformanceKW"] != DBNull.Value) ? Convert.ToDecimal(reader["PerformanceKW"]) : (decimal?)null,
                EngineDisplacement = (reader["CCM"] != null && reader["CCM"] != DBNull.Value) ? Convert.ToDecimal(reader["CCM"]) : (decimal?)null,
                SubType = (reader["SubCarTypeName"] != null && reader["SubCarTypeName"] != DBNull.Value) ? (string)reader["SubCarTypeName"] : null,
                MainType = (reader["BasicCarTypeName"] != null && reader["BasicCarTypeName"] != DBNull.Value) ? (string)reader["BasicCarTypeName"] : null,
                Manufacturer = (reader["Manufacturer"] != null && reader["Manufacturer"] != DBNull.Value) ? (string)reader["Manufacturer"] : null,
                VIN = (reader["VhcIdentNo"] != null && reader["VhcIdentNo"] != DBNull.Value) ? (string)reader["VhcIdentNo"] : null
            };
        }

        public List<ReleaseData> GetReleases(string licensePlateNo)
        {
            var l = new List<ReleaseData>();

            if (string.IsNullOrEmpty(licensePlateNo))
            {
                throw new ArgumentNullException("licensePlateNo");
            }

            using (var cc = new SqlConnection(_vehicleConnectionString))
            {
                cc.Open();

                // Returns every release for the plate, with no validity filter, in whatever order
                // the database yields.
                var qry = @"SELECT ReleaseNumber, Mileage, TotalAmount FROM tReleases WHERE LicensePlateNo=@licensex;";

                using (var cm = new SqlCommand(qry, cc))
                {
                    cm.Parameters.AddWithValue("@licensex", licensePlateNo);

                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var x = CreateReleaseFromReader(r);
                            if (x != null)
                            {
                                l.Add(x);
                            }
                        }
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Maps one row of the DAT stored procedures. Every column is read as text, so a non-string
        /// column value would make its cast throw; the numeric fields are parsed from that text.
        /// </summary>
        private DATVehicleData BuildVehicleDataFromReader(IDataReader reader)
        {
            if (reader == null || reader.IsClosed)
            {
                return null;
            }

            // utyp is reused for each column in turn, and each value is read into its own local
            // before the object is built.
            var utyp = reader["Dat-E-Code"];
            var datecode = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Fahrzeugartcode"];
            var basictypecode = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Fahrzeugart"];
            var basictype = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Hersteller"];
            var mfr = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Herstellercode"];
            var mfrcode = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Typ"];
            var mainType = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Haupttypcode"];
            var maintypecode = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Untertyp"];
            var subType = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Untertypcode"];
            var subTypeCode = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["HSN"];
            var hsn = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["TSN"];
            var tsn = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;

            utyp = reader["Hubraum"];
            var dis = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;
            decimal? disx = null;

            decimal tmp;

            // Parsed with currency rules in the current culture, so thousands separators are
            // allowed: under a German culture "1.598" becomes 1598, under en-US "1,598" does. Null
            // or unparsable text leaves Displacement null.
            if (decimal.TryParse(dis, NumberStyles.Currency, CultureInfo.CurrentCulture, out tmp))
            {
                disx = tmp;
            }

            utyp = reader["Leistung"];
            var pow = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;
            decimal? powx = null;

            if (decimal.TryParse(pow, NumberStyles.Currency, CultureInfo.CurrentCulture, out tmp))
            {
                powx = tmp;
            }

            utyp = reader["AnzahlTueren"];
            var doors = (utyp != null && utyp != DBNull.Value) ? (string)utyp : null;
            int? doorsx = null;

            int tmpx;

            // The door count is parsed as a plain integer: "4" gives 4, while "4.0", an empty
            // value or a NULL column leaves Doors null.
            if (int.TryParse(doors, out tmpx))
            {
                doorsx = tmpx;
            }

            return new DATVehicleData
            {
                BasicType = basictype,
                BasicTypeCode = basictypecode,
                DATECode = datecode,
                Displacement = disx,
                Power = powx,
                Doors = doorsx,
                HSN = hsn,
                TSN = tsn,
                MainType = mainType,
                MainTypeCode = maintypecode,
                SubType = subType,
                SubTypeCode = subTypeCode,
                Manufacturer = mfr,
                ManufacturerCode = mfrcode
            };
        }

        public List<DATVehicleData> GetDATVehicleDataByCode(string datecode)
        {
            // An empty list is returned when the procedure yields no rows.
            var l = new List<DATVehicleData>();

            using (var cc = new SqlConnection(_datConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"dbo.spGetDataByDATCode", cc))
                {
                    // The command text is taken as a procedure name, so the parameters below are
                    // passed by name to dbo.spGetDataByDATCode.
                    cm.CommandType = CommandType.StoredProcedure;

                    cm.Parameters.AddWithValue("@datecode", datecode);

                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var x = BuildVehicleDataFromReader(r);

                            if (x != null) l.Add(x);
                        }
                    }
                }
            }

            return l;
        }

        public List<DATVehicleData> GetDATVehicleDataByParts(int basicTypeCode, int mainTypeCode, int subTypeCode, int manufacturerCode)
        {
            var l = new List<DATVehicleData>();

            using (var cc = new SqlConnection(_datConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"dbo.spGetDataByDATParts", cc))
                {
                    cm.CommandType = CommandType.StoredProcedure;

                    // Because the parameters bind to the procedure by name, the order they are
                    // added in, which differs from the method's argument order, does not matter.
                    cm.Parameters.AddWithValue("@fza", basicTypeCode);
                    cm.Parameters.AddWithValue("@hst", manufacturerCode);
                    cm.Parameters.AddWithValue("@htyp", mainTypeCode);
                    cm.Parameters.AddWithValue("@utyp", subTypeCode);

                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var x = BuildVehicleDataFromReader(r);

                            if (x != null) l.Add(x);
                        }
                    }
                }
            }

            return l;
        }

        public List<DATVehicleData> GetDATVehicleDataByHSNTSN(string hsn, string tsn)
        {
            var l = new List<DATVehicleData>();

            using (var cc = new SqlConnection(_datConnectionString))
            {
                cc.Open();

                using (var cm = new SqlCommand(
                        @"dbo.spGetDataByHSNTSN", cc))
                {
                    cm.CommandType = CommandType.StoredProcedure;

                    // HSN and TSN are passed through unchecked and unchanged; the procedure does
                    // the matching.
                    cm.Parameters.AddWithValue("@hsn", hsn);
                    cm.Parameters.AddWithValue("@tsn", tsn);

                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var x = BuildVehicleDataFromReader(r);

                            if (x != null) l.Add(x);
                        }
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Returns true when some WMI pattern from the DAT database matches the VIN and its
        /// manufacturer name equals the given one; it does not check Initialized.
        /// </summary>
        public bool ManufacturerCorrectByVIN(string manufacturer, string vin)
        {
            using (var cc = new SqlConnection(_datConnectionString))
            {
                cc.Open();

                // Maps each pattern to its manufacturer name, loaded in full before any matching
                // starts.
                var l = new Dictionary<string, string>();
                using (var cm = new SqlCommand(
                        @"SELECT DISTINCT fg.REGEX, hst.HSTB FROM Hersteller hst INNER JOIN FIN_Gliederung fg ON hst.HSTID=fg.HSTKEY WHERE fg.FINSEG='WMI' AND HSTKEY IS NOT NULL ORDER BY HSTB ASC;", cc))
                {
                    using (var r = IDbCommandRetryHelper.ExecuteReaderWithRetry(cm, null))
                    {
                        while (r.Read())
                        {
                            var t = r["REGEX"];
                            var regex = t != null && t != DBNull.Value ? (string)t : null;

                            t = r["HSTB"];
                            var mfrsB = t != null && t != DBNull.Value ? (string)t : null;

                            // Rows with an empty pattern or an empty name are skipped.
                            if (!string.IsNullOrEmpty(regex) && !string.IsNullOrEmpty(mfrsB))
                            {
                                // Dictionary.Add throws if the same REGEX appears with two
                                // different HSTB values, because DISTINCT removes only duplicate
                                // pairs.
                                l.Add(regex, mfrsB);
                            }
                        }
                    }
                }

                foreach (var e in l)
                {
                    // Each pattern is used as stored, matched case-insensitively, and can match
                    // anywhere in the VIN unless it anchors itself. A null VIN makes Regex.IsMatch
                    // throw once there is at least one pattern.
                    if (Regex.IsMatch(vin, e.Key, RegexOptions.IgnoreCase))
                    {
                        // A VIN matching several patterns is accepted if any one of them names
                        // this manufacturer, compared without regard to case; a pattern naming
                        // another manufacturer just moves the loop on.
                        if (manufacturer.Equals(e.Value, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached when no pattern both matches the VIN and names the manufacturer, including
            // when no patterns were loaded.
            return false;
        }

        /// <summary>
        /// Overrides the base property to report that delivery note numbers cannot be checked by
        /// this repository.
        /// </summary>
        public override bool CanCheckDeliveryNoteNumber
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Likewise reports that order numbers cannot be checked here.
        /// </summary>
        public override bool CanCheckOrderNo
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Missing TotalAmount or Mileage become 0, so a NULL amount cannot be told apart from a
        /// real zero; a missing ReleaseNumber stays null.
        /// </summary>
        private ReleaseData CreateReleaseFromReader(IDataReader reader)
        {
            if (reader != null && !reader.IsClosed)
            {
                return new ReleaseData
                {
                    TotalAmount = (reader["TotalAmount"] != null && reader["TotalAmount"] != DBNull.Value) ? Convert.ToDecimal(reader["TotalAmount"]) : 0,
                    Mileage = (reader["Mileage"] != null && reader["Mileage"] != DBNull.Value) ? Convert.ToDecimal(reader["Mileage"]) : 0,
                    ReleaseNumber = (reader["ReleaseNumber"] != null && reader["ReleaseNumber"] != DBNull.Value) ? (string)reader["ReleaseNumber"] : null
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This overload always throws NotSupportedException; description is never assigned, and
        /// only the two-string overload queries the article data.
        /// </summary>
        public bool ArticleNumberExists(string articleNumber, out string description)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException; manufacturer checks by VIN in this class go through
        /// ManufacturerCorrectByVIN.
        /// </summary>
        public string GetManufacturerByVin(string vin)
        {
            throw new NotSupportedException();
        }
    }
}
