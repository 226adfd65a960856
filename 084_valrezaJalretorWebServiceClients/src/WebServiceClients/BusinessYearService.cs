/*
 * Loads business years through a generated web-service proxy and picks a posting-period key from
 * the open periods. Each load builds its own proxy, passes it through UrlCorrector.CorrectURL,
 * disposes it with using, and runs inside RetryLogic<T>.Run. GetFirstFreeBookingPeriod(sessionId)
 * calls GetOpenPostingPeriodEntrys, which uses GetAllStepByStep: GetAllKeys first, then one
 * GetByKey per key. The open "month.year" keys become PostingPeriodEntry objects, and the list
 * overload filters them and chooses one. The only shared state is the static logger.
 */
namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    using valreza.AF.Common.Logging;
    using valreza.Jalretor.WebServiceClients.JalretorBusinessYear;
    using valreza.Jalretor.WebServiceClients.Tools;
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	public class BusinessYearService
    {
        /// <summary>
        /// One static logger shared by all the static methods and the nested class's callers; every
        /// skipped year, blocked period and caught exception is reported here.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (BusinessYearService));

        public static BusinessYear[] GetAll(string session)
        {
            BusinessYear search = new BusinessYear();

            BusinessYearUsedFields fields_to_load = new BusinessYearUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.PostingPeriodTab = "Y";
            fields_to_load.TransactionBlocked = "Y";
            fields_to_load.YearClosed = "Y";
            fields_to_load = null;

            return RetryLogic<BusinessYear[]>.Run(
                delegate
                {
                    // A new proxy per attempt, disposed when the delegate returns or throws, so no
                    // connection state is carried between calls or retries.
                    using (JalretorBusinessYear.BusinessYearService service = UrlCorrector.CorrectURL(new JalretorBusinessYear.BusinessYearService()))
                    {
                        Message[] message;
                        var retValues = service.LoadTab(session, search, 0, fields_to_load, null, out message);

                        ObjectPrinter.Print(retValues);

                        //message does not need to be checked since we retrieved all the objects.
                        return retValues.Cast<BusinessYear>().ToArray();
                    }
                });
        }

        /// <summary>
        /// Requests only Key and ChangeDate, keeps years changed on or after the date part of
        /// minChangeDate, and returns their keys sorted with the default string comparer; a null
        /// service result gives an empty list instead of null.
        /// </summary>
        public static List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            BusinessYear search = new BusinessYear();

            BusinessYearUsedFields fields_to_load = new BusinessYearUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.ChangeDate = "Y";

            var years = RetryLogic<BusinessYear[]>.Run(
                delegate
                {
                    using (JalretorBusinessYear.BusinessYearService service = UrlCorrector.CorrectURL(new JalretorBusinessYear.BusinessYearService()))
                    {
                        Message[] message;
                        var retValues = service.LoadTab(session, search, 0, fields_to_load, null, out message);

                        // The service result may be null here, so it is printed only when present
                        // and passed on as null for the check below.
                        if (retValues != null)
                        {
                            ObjectPrinter.Print(retValues);
                        }

                        //message does not need to be checked since we retrieved all the objects.
                        return retValues;
                    }
                });

            if (years != null)
            {
                // minChangeDate.Date drops the time of day, so any year changed earlier on that
                // same day is still kept.
                years =
                    years.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();
                var keys = years.Select(v => v.Key).OrderBy(v => v).ToList();
                return keys;
            }
            return new List<string>();
        }

        /// <summary>
        /// Loads all BusinessYears step by step
        /// </summary>
        public static BusinessYear[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            List<BusinessYear> returnList = new List<BusinessYear>();

            // Each key below is loaded by a separate service call, so a failure affects only that
            // one year.
            var keys = GetAllKeys(sessionId, minChangeDate);
            for (int i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                try
                {
                    var bys = GetByKey(sessionId, key);
                    ObjectPrinter.Print(bys);

                    // Progress is written to the console only for interactive sessions; i + 1
                    // makes the counter 1-based, e.g. "(1/3)" for the first of three keys.
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine(@"Geschäftsjahr geladen {0} ({1}/{2})", key, i + 1, keys.Count);
                    }

                    // GetByKey can return several years for one key, so all of them are added.
                    returnList.AddRange(bys); ;
                }
                catch (Exception ex)
                {
                    // A failing key is logged and skipped so the remaining keys still load; the
                    // returned array may therefore lack some years.
                    _log.ErrorFormat("Fehler beim Laden von Geschäftsjahr #{0}: {1}", key, ex.Message);
                }
            }

            return returnList.ToArray();
        }

        public static BusinessYear[] GetByKey(string session, string key)
        {
            BusinessYear search = new BusinessYear();
            // Only Key is set on the search object, and the field list passed to LoadTab is null.
            search.Key = key;

            return RetryLogic<BusinessYear[]>.Run(
                delegate
                {   
                    using (JalretorBusinessYear.BusinessYearService service = UrlCorrector.CorrectURL(new JalretorBusinessYear.BusinessYearService()))
                    {
                        Message[] message;
                        var retValues = service.LoadTab(session, search, 0, null, null, out message);

                        ObjectPrinter.Print(retValues);

                        //message does not need to be checked since we retrieved all the objects.
                        return retValues.ToArray();
                    }
                });
        }

        /// <summary>
        /// Any exception from loading or choosing is logged, and the caller's expectedPeriod comes
        /// back unchanged (empty string by default).
        /// </summary>
        public static string GetFirstFreeBookingPeriod(string sessionId, string expectedPeriod = "")
        {
            try
            {
                var openPostingPeriodEntries = GetOpenPostingPeriodEntrys(sessionId);

                return GetFirstFreeBookingPeriod(openPostingPeriodEntries, expectedPeriod);
            }
            catch (Exception ex)
            {
                _log.Error(ex);

                return expectedPeriod;
            }
        }

        public static string GetFirstFreeBookingPeriod(List<PostingPeriodEntry>openPostingPeriodEntries, string expectedPeriod = "" )
        {
            PostingPeriodEntry ppderExpectedPeriod = null;
            // A blank or whitespace expectedPeriod becomes null, which the selection overload
            // treats as "no expected period"; a malformed one throws in the PostingPeriodEntry
            // constructor.
            if (!string.IsNullOrWhiteSpace(expectedPeriod))
            {
                ppderExpectedPeriod = new PostingPeriodEntry(expectedPeriod);
            }

            string retPeriod = GetFirstFreeBookingPeriod(openPostingPeriodEntries, ppderExpectedPeriod);

            return retPeriod;
        }

        private static List<PostingPeriodEntry> GetOpenPostingPeriodEntrys(string sessionId)
        {
            // DateTime.MinValue is the lowest possible bound, so GetAllKeys does not narrow the
            // years by change date here.
            var allByStep = BusinessYearService.GetAllStepByStep(sessionId, DateTime.MinValue);

            var openPostingPeriodEntries = new List<PostingPeriodEntry>();

            foreach (var businessYear in allByStep.OrderBy(x => x.Key))
            {
                // A year is skipped only when its closed flag is specified and true; an
                // unspecified flag is logged as a warning and the year is treated as open.
                if (businessYear.YearClosedSpecified)
                {
                    if (businessYear.YearClosed == true)
                    {
                        _log.InfoFormatOrConsole("BusinessYear " + businessYear.Key + " is closed");
                        continue;
                    }
                }
                else
                {
                    _log.WarnFormatOrConsole("Nicht spezifiziert ob das Jahr geschlossen ist!: {0}", businessYear.Key);
                }

                // Periods are ordered by BusinessYear then Key before conversion, so the returned
                // list follows that order within each year.
                var sortedPostingPeriodTab = businessYear.PostingPeriodTab.OrderBy(x => x.BusinessYear).ThenBy(x => x.Key).ToList();

                foreach (var postingPeriodTabEntry in sortedPostingPeriodTab)
                {
                    try
                    {
                        // Parsing happens before the blocked check, so a key that does not parse
                        // as "month.year" is logged by the catch below and left out even if it is
                        // blocked.
                        var ppe = new PostingPeriodEntry(postingPeriodTabEntry.Key);

                        // As with years, only an explicit true PostBlocked skips the period; an
                        // unspecified flag is treated as open.
                        if (postingPeriodTabEntry.PostBlockedSpecified)
                        {
                            if (postingPeriodTabEntry.PostBlocked == true)
                            {
                                _log.InfoFormatOrConsole("PostingPeriod " + postingPeriodTabEntry.Key + " is closed");
                                continue;
                            }
                        }
                        else
                        {
                            _log.WarnFormatOrConsole("Nicht spezifiziert ob die Periode geschlossen ist: {0}", ppe.Key);
                        }

                        openPostingPeriodEntries.Add(ppe);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }

            return openPostingPeriodEntries;
        }
        /// <summary>
        /// Filters, then chooses. Worked case: the current month is month 5 of year 7 (sort key
        /// 705) and the expected period is "03.0007" (703). Because 705 &gt; 703 the flag is true
        /// and the future filter is off. With open periods 702, 704 and 708, 702 is dropped as
        /// older and two stay valid, so the method falls through. 703 is not open, so nearest by
        /// month distance is chosen: 702 and 704 are both 1 away. The stable sort keeps ascending
        /// order, so "02.0007" is returned.
        /// </summary>
        public static string GetFirstFreeBookingPeriod(List<PostingPeriodEntry> openPostingPeriods, PostingPeriodEntry currentExpectedDate)
        {
            var retPeriod = string.Empty;

            // The reference period is the local clock's month and year, so the result depends on
            // when and where this runs.
            var currentExpectedOrCurrentPeriodEntry = new PostingPeriodEntry(DateTime.Now.Month, DateTime.Now.Year);

            // True only when an expected period is given and the current month sorts after it;
            // when true, periods after the current month are not filtered out.
            var isExpectedPeriodInTheFuture = currentExpectedDate != null && currentExpectedOrCurrentPeriodEntry.SortKey > currentExpectedDate.SortKey;

            // The list is sorted by SortKey, so later ties in the distance ordering go to the
            // earlier period.
            openPostingPeriods = openPostingPeriods.OrderBy(x => x.SortKey).ToList();


            var validPostingPeriodList = new List<PostingPeriodEntry>();
            foreach (var openPostingPeriod in openPostingPeriods)
            {
                try
                {
                    if (currentExpectedDate != null)
                    {
                        if (openPostingPeriod.SortKey < currentExpectedDate.SortKey)
                        {
                            _log.InfoFormat("Periode {0} ist älter als die Erwartete", openPostingPeriod.Key);
                            continue;
                        }
                    }

                    if (isExpectedPeriodInTheFuture == false)
                    {
                        if (openPostingPeriod.SortKey > currentExpectedOrCurrentPeriodEntry.SortKey)
                        {
                            _log.InfoFormat("Periode {0} ist in der Zukunft!", openPostingPeriod.Key);
                            continue;
                        }
                    }

                    validPostingPeriodList.Add(openPostingPeriod);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // The joined list is built only when info logging is on; Print below builds its text
            // regardless.
            if ( _log.IsInfoEnabled)
            {
                var tmpListString = string.Join(",", openPostingPeriods.OrderBy(x => x.SortKey).Select(x => x.Key));
                _log.InfoFormatOrConsole("Open Posting Periods: " + tmpListString);
            }
            Print(openPostingPeriods);
            
            //ExceptionalLogic: Es gibt nur eine offene Buchungsperiode und die wird genommen (außer es ist in der Vergangenheit)
            if (validPostingPeriodList.Count == 1)
            {
                retPeriod = validPostingPeriodList.Single().Key;
            }
            else if (openPostingPeriods.Count == 0)
            {
                retPeriod = string.Empty;

                _log.WarnFormat("No period is open!");
            }
            else if (openPostingPeriods.Count == 1)
            {
                //It's the only Period, nothing more to do
                retPeriod = openPostingPeriods.Single().Key;
                _log.InfoFormat("Select the only open Period " + retPeriod);
            }
            else
            {
                //Now select base on Expected period.
                
                if ( currentExpectedDate != null)
                {
                    //check if it is in the list of open ones
                    if (openPostingPeriods.Any(x => x.SortKey == currentExpectedDate.SortKey))
                    {
                        _log.InfoFormat(string.Format("Select Posting Period {0}", currentExpectedDate));

                        // Returns the expected key exactly as the caller wrote it, so "3.0007"
                        // stays "3.0007" even when the open entry is "03.0007".
                        return currentExpectedDate.Key;
                    }
                    else
                    {
                        //take the nearest date 
                        var sortedListByDistance = openPostingPeriods.OrderBy(x => Math.Abs((x.Year * 12 + x.Month) - (currentExpectedDate.Year * 12 + currentExpectedDate.Month)));

                        var selectedPostingPeriod = sortedListByDistance.First();

                        retPeriod = selectedPostingPeriod.Key;

                        _log.InfoFormat(string.Format("Select first open Posting Period {0}", selectedPostingPeriod));
                    }
                }
                else
                {
                    // With no expected period, the latest open period by SortKey is taken.
                    retPeriod = openPostingPeriods.OrderByDescending(x => x.SortKey).First().Key;

                    _log.InfoFormat("Select last open Posting Period " + retPeriod);
                }
            }

            return retPeriod;
        }

        private static void Print(List<PostingPeriodEntry> openPostingPeriods)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Open PostingPeriods:");

            foreach (var openPostingPeriod in openPostingPeriods)
            {
                // One line per entry, e.g. "#703=03.0007".
                sb.AppendLine(string.Format("#{0}={1}", openPostingPeriod.SortKey, openPostingPeriod.Key));
            }

            var str = sb.ToString();

            _log.InfoFormatOrConsole(str);
        }

        /// <summary>
        /// Immutable month/year period ordered by SortKey; CompareTo throws ArgumentException for
        /// null or any object that is not a PostingPeriodEntry.
        /// </summary>
        public class PostingPeriodEntry : IComparable
        {
            private readonly int _sortKey;
            private readonly string _key;
            private readonly int _month;
            private readonly int _year;

            public PostingPeriodEntry(string periodKey)
            {
                _key = periodKey;

                // Expects "month.year": fewer than two parts throws IndexOutOfRangeException,
                // non-numeric parts throw FormatException, and parts after the second are ignored;
                // the key is kept verbatim.
                var keyParts = periodKey.Split(new char[] { '.' });

                _month = int.Parse(keyParts[0]);
                _year = int.Parse(keyParts[1]);

                // Year * 100 + Month sorts chronologically for months 1 to 12, e.g. month 12 of
                // year 7 is 712 and month 1 of year 8 is 801.
                _sortKey = Year * 100 + Month;
            }

            public PostingPeriodEntry(int month, int year)
            {
                // Pads to a two-digit month and four-digit year, e.g. month 3 of year 7 gives
                // "03.0007".
                _key = string.Format("{0:00}.{1:0000}", month, year);
                _month = month;
                _year = year;

                _sortKey = Year * 100 + Month;
            }

            public string Key
            {
                get { return _key; }
            }

            public int Month
            {
                get { return _month; }
            }

            public int Year
            {
                get { return _year; }
            }

            public int SortKey
            {
                get { return _sortKey; }

            }

            public override string ToString()
            {
                return string.Format("{0}", Key);
            }

            public int CompareTo(object obj)
            {
                PostingPeriodEntry otherEntry = obj as PostingPeriodEntry;

                if(otherEntry == null)
                    throw new ArgumentException();

                return this.SortKey.CompareTo(otherEntry.SortKey);
            }
        }
    }
}
