/*
 * Loads service-level calendar data: the bank holidays of one district or country, keyed by date,
 * and the business hours for each weekday. Both methods return an empty dictionary when there is
 * no connection; otherwise they read every matching row and parse the start and end times as
 * TimeSpan with the German culture (LCID 1031).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.SLA;
using valreza.Learning.Domain.ValueObjects.SLA;

namespace valreza.Learning.Data.Repositories.SLA
{
    public class SlaRepository : RepositoryBase, ISlaRepository
    {
        private static readonly ILog _log = LogManager.GetLogger (typeof (SlaRepository));

        public SlaRepository (IUnitOfWork unitOfWork) : base (unitOfWork)
        {}

        public Dictionary<DateTime, BankHoliday> GetBankHolidays(string districtOrCountry)
        {
            var result = new Dictionary<DateTime, BankHoliday> ();
            // With no connection there is nothing to query, so callers get an empty dictionary
            // instead of an exception.
            if (this.DBConnection == null)
                return result;
            try
            {
                var sqlCommand = "select * from BankHolidays where DistrictOrCountry = @districtOrCountry";

                sqlCommand = Database.AdjustSqlCommandForOracle (sqlCommand, DBConnection.Connection);

                using (var cmd = Statics.GetCommand (sqlCommand, DBConnection))
                {
                    // A null districtOrCountry is sent as an empty string, so it matches only rows
                    // whose DistrictOrCountry is empty.
                    var param = Database.GetDbParameter ("districtOrCountry", districtOrCountry ?? string.Empty, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    using (var dr = cmd.ExecuteReader ())
                    {
                        while (dr.Read ())
                        {
                            var row = dr["Date"];
                            // The Date column is cast straight to DateTime, so the key keeps any
                            // time part stored with it, and a NULL throws.
                            DateTime date = (DateTime)row;
                            var startTimeString = dr["StartTime"].ToString ();
                            // Example: a stored "08:30" parses to 8 hours 30 minutes.
                            var startTime = TimeSpan.Parse (startTimeString, new CultureInfo (1031));
                            var endTimeString = dr["EndTime"].ToString ();
                            var endTime = TimeSpan.Parse (endTimeString, new CultureInfo (1031));
                            BankHoliday bankHoliday = new BankHoliday (date, startTime, endTime);
                            // Add throws on a second row with the same date; the catch below logs
                            // that exception and rethrows it.
                            result.Add (date, bankHoliday);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
            return result;
        }

        public Dictionary<DayOfWeek, BusinessDay> GetBusinessDays()
        {
            var result = new Dictionary<DayOfWeek, BusinessDay> ();
            if (this.DBConnection == null)
                return result;
            try
            {
                var sqlCommand = ("select * from BusinessDays");

                sqlCommand = Database.AdjustSqlCommandForOracle (sqlCommand, DBConnection.Connection);

                using (var cmd = Statics.GetCommand (sqlCommand, DBConnection))
                {
                    using (var dr = cmd.ExecuteReader ())
                    {
                        while (dr.Read ())
                        {
                            var row = dr["DayOfWeek"];
                            string weekDayString = row.ToString();
                            // Enum.Parse accepts a name such as "Monday" or a number such as "1",
                            // which also gives Monday; names are case sensitive.
                            var weekDay = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), weekDayString);
                            var startTimeString = dr["StartTime"].ToString ();
                            var startTime = TimeSpan.Parse (startTimeString, new CultureInfo (1031));
                            var endTimeString = dr["EndTime"].ToString ();
                            var endTime = TimeSpan.Parse (endTimeString, new CultureInfo (1031));
                            BusinessDay businessDay = new BusinessDay (weekDay, startTime, endTime);
                            // This uses the indexer, so when two rows name the same weekday the
                            // later row replaces the earlier one without an error.
                            result[weekDay]= businessDay;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
            return result;
        }
    }
}
