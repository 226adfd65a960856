/*
 * Chooses the activity number for a recognition document by loading candidate rows from the
 * activity field's value lists and narrowing them with a fixed series of filters: minimum creation
 * date, client, object, district, sender, category, status priority and age. ActivityRow wraps one
 * value row and reads its columns. ActivityRowGroup merges rows that share one activity key, so
 * per-row columns such as client, object, district and address become sets.
 * ActivityRowGroupContainer holds these groups keyed by activity number and is refilled after each
 * filter that narrows it. When a run ends with candidates, one candidate is written into the final
 * activity result, or up to 20 become alternatives of a new final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.Quanetro
{
    /// <summary>
    /// Keeps no state of its own besides the static logger; every run goes through FindActivity,
    /// which reads its settings from the document's profile each time.
    /// </summary>
    public class ActivityFinder
    {
        #region Members

        /// <summary>
        /// Receives exceptions swallowed by the guarded filters and the warning when the
        /// alternatives are capped, separately from the caller's writeLog channel.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ActivityFinder));

        #endregion Members
        #region Public Methods
        
        /// <summary>
        /// writeLog takes a message and a level string ("Info", "Warning", "Debug" or "Success").
        /// The method returns without touching the document when the feature is switched off, when
        /// an activity number is already set, or when the category is empty and the break setting
        /// is on.
        /// </summary>
        public void FindActivity(RecognitionDocument recognitionDocument, IFieldService fieldService, IValueListService valueListService,
            IValueRow valueRowForObject, WriteLog writeLog)
        {
            // Services are resolved from the static kernel here rather than passed in like
            // fieldService and valueListService.
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetById(recognitionDocument.ProfileId);
            // Setting defaults to true, so a profile without this entry runs the finder.
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.ActivityFinder_IsEnabled, true))
            {
                return;
            }

            Field activityNrField = fieldService.GetFieldByInternalName("ActivityNumber");
            RecognitionResult finalActivityNrResult = recognitionDocument.GetOrCreateFinalResult(activityNrField);
            // An activity number that is already present is never overwritten; the log names the
            // recognition source that set it.
            if (!string.IsNullOrWhiteSpace(finalActivityNrResult.Text))
            {
                writeLog($"Aktivität {finalActivityNrResult.Text} wurde bereits durch {finalActivityNrResult.RecognitionSource.GetDisplayName()} zugewiesen", "Info");
                return;
            }

            Field activityCategoryField = fieldService.GetFieldByInternalName("ActivityCategory");
            RecognitionResult finalActivityCategoryResult = recognitionDocument.GetOrCreateFinalResult(activityCategoryField);
            if (string.IsNullOrWhiteSpace(finalActivityCategoryResult.Text))
            {
                // Defaults to true; with it off the run continues, and the category filter later
                // only logs a warning and leaves the candidates unchanged.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.ActivityFinder_BreakIfActivityCategoryIsEmpty, true))
                {
                    writeLog("Keine Aktivitätskategorie vorhanden!", "Warning");
                    return;
                }
            }

            Field objectNrField = fieldService.GetFieldByInternalName("ObjectNumber");
            Field senderRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");

            // Candidates come from the value lists attached to the activity number field itself.
            IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(activityNrField.ValueLists, false);
            // Read once here and used only by the sender filter, which runs only when several
            // candidates remain.
            RecognitionResult senderRefIdResult = recognitionDocument.GetOrCreateFinalResult(senderRefIdField);
            string activityCategory = finalActivityCategoryResult.Text;

            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Client client = clientService.Get(valueRowForObject.ClientId);
            string clientExternalNumber = client.ExternalNumber;
            // District of the object row; when blank the district filter is skipped entirely.
            string kreis = valueRowForObject.TryGetRowData<string>("Kreis");
            // The object row's key is compared against the ObjektNr column of each activity row.
            string objektNr = valueRowForObject.Key;

            // Entries are requested for the document's client only; see the end of the loop for
            // what happens when more than one list comes back.
            List<ValuesPerColumnList> valuesPerColumnLists = cache.GetAllEntries(new List<int>() { recognitionDocument.ClientId }, null);
            foreach (ValuesPerColumnList valuesPerColumnList in valuesPerColumnLists)
            {
                // Rows with the same key collapse into one group, e.g. rows A/obj1, A/obj2, B/obj1
                // give group A with Objekte {obj1, obj2} and group B with {obj1}, so later filters
                // match if any row of a group matches.
                List<ActivityRow> allActivities = valuesPerColumnList.GetAllValueRows().Select(x => new ActivityRow(x)).ToList();
                ActivityRowGroupContainer activities = new ActivityRowGroupContainer();
                activities.AddRange(allActivities);

                try
                {
                    // DateTime.MinValue is both the default and the "off" value. The filter only
                    // applies when it keeps at least one candidate; otherwise the set stays as it
                    // was, and any exception is logged while the run continues unfiltered.
                    DateTime referenceDate = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ActivityFinder_MinCreationDate, DateTime.MinValue);
                    if (referenceDate > DateTime.MinValue)
                    {
                        List<ActivityRowGroup> activitiesFilteredByMinCreationDate = activities.Where(x => x.ErstelltAm > referenceDate).ToList();
                        if (activitiesFilteredByMinCreationDate.Any())
                        {
                            // A filter result is always a subset, so an equal count means the same
                            // set; skipping Fill then also avoids a redundant debug line.
                            if (activities.Count != activitiesFilteredByMinCreationDate.Count)
                            {
                                string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByMinCreationDate.Count} Ergebnissen durch das Mindestdatum {referenceDate} gefiltert.";
                                writeLog(filterMessage, "Debug");
                                activities.Fill(activitiesFilteredByMinCreationDate);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                // Keeps groups in which any row's client number equals the client's external
                // number.
                List<ActivityRowGroup> activitiesFilteredByClientExternalNumber = activities.Where(x => x.Mandanten.Contains(client.ExternalNumber) || !x.Mandanten.Any()).ToList();
                if (activitiesFilteredByClientExternalNumber.Any())
                {
                    if (activities.Count != activitiesFilteredByClientExternalNumber.Count)
                    {
                        string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByClientExternalNumber.Count} Ergebnissen durch den Mandanten: {client.FullName} gefiltert.";
                        writeLog(filterMessage, "Debug");
                        activities.Fill(activitiesFilteredByClientExternalNumber);
                    }
                }
                else
                {
                    // An empty result ends the whole method, not just this list, and no result is
                    // written.
                    writeLog($"Keine Aktivitäten für den Mandanten {client.FullName} vorhanden!", "Warning");
                    return;
                }

                // Exact match of the object key against any row's ObjektNr; no match ends the run
                // like the client filter.
                List<ActivityRowGroup> activitiesFilteredByObjektNr = activities.Where(x => x.Objekte.Contains(objektNr)).ToList();
                if (activitiesFilteredByObjektNr.Any())
                {
                    if (activities.Count != activitiesFilteredByObjektNr.Count)
                    {
                        string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByObjektNr.Count} Ergebnissen durch das Objekt: {valueRowForObject.DisplayValue} gefiltert.";
                        writeLog(filterMessage, "Debug");
                        activities.Fill(activitiesFilteredByObjektNr);
                    }
                }
                else
                {
                    writeLog($"Keine Aktivitäten für das Objekt {valueRowForObject.DisplayValue} vorhanden!", "Warning");
                    return;
                }

                // Same keep-or-stop rule as the client and object filters, applied only when the
                // object row has a district.
                if (!string.IsNullOrWhiteSpace(kreis))
                {
                    List<ActivityRowGroup> activitiesFilteredByKreise = activities.Where(x => x.Kreise.Contains(kreis)).ToList();
                    if (activitiesFilteredByKreise.Any())
                    {
                        if (activities.Count != activitiesFilteredByKreise.Count)
                        {
                            string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByKreise.Count} Ergebnissen durch den Kreis {kreis} gefiltert.";
                            writeLog(filterMessage, "Debug");
                            activities.Fill(activitiesFilteredByKreise);
                        }
                    }
                    else
                    {
                        writeLog($"Keine Aktivitäten für den Kreis {kreis} vorhanden!", "Warning");
                        return;
                    }
                }

                // This and every later filter run only while more than one candidate is left, so a
                // unique match is never narrowed further.
                if (activities.Count > 1)
                {
                    try
                    {
                        if (senderRefIdResult != null &&
                            !string.IsNullOrWhiteSpace(senderRefIdResult.Text))
                        {
                            // Trim removes leading and trailing K and D characters only, e.g.
                            // "K1002" becomes "1002" and "KD12D" becomes "12"; letters in the
                            // middle stay.
                            string senderResultText = senderRefIdResult.Text.Trim('K', 'D');
                            // Matches the trimmed sender against the address numbers of all rows
                            // of each group.
                            List<ActivityRowGroup> activitiesFilteredBySender =
                                activities
                                    .Where(x => x.AdressNrn.Contains(senderResultText) || !x.AdressNrn.Any()).ToList();
                            if (activitiesFilteredBySender.Any())
                            {
                                if (activities.Count != activitiesFilteredBySender.Count)
                                {
                                    string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredBySender.Count} Ergebnissen durch den Absender {senderResultText} gefiltert.";
                                    writeLog(filterMessage, "Debug");
                                    activities.Fill(activitiesFilteredBySender);
                                }
                            }
                            else
                            {
                                // Unlike the earlier filters, a sender with no match only warns
                                // and the run continues with the unchanged set.
                                writeLog(
                                    $"Keine Aktivitäten für den Absender {senderResultText} vorhanden!", "Warning");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                if (activities.Count > 1)
                {
                    if (!string.IsNullOrWhiteSpace(activityCategory))
                    {
                        // Spaces are removed, text is lowercased and split on commas and
                        // semicolons with empty parts dropped, e.g. "Heizung, Wasser;" gives
                        // ["heizung", "wasser"].
                        string[] documentCategoryNormalized =
                            activityCategory.Replace(" ", "").ToLower().Split(new[] { ',', ';' },
                                StringSplitOptions.RemoveEmptyEntries);
                        List<ActivityRowGroup> activitiesFilteredByActivityCategory =
                            activities.Where(x =>
                            {
                                // The label is normalized the same way (null becomes empty), and a
                                // group matches when any category is a substring, e.g. "Heizung
                                // Wartung" becomes "heizungwartung", which contains "heizung".
                                string beschriftung = (x.Beschriftung ?? string.Empty).Replace(" ", "").ToLower();
                                return documentCategoryNormalized.Any(cat => beschriftung.Contains(cat));
                            }).ToList();
                        if (activitiesFilteredByActivityCategory.Any())
                        {
                            if (activities.Count != activitiesFilteredByActivityCategory.Count)
                            {
                                string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByActivityCategory.Count} Ergebnissen durch die Aktivitätskategorie {activityCategory} gefiltert.";
                                writeLog(filterMessage, "Debug");
                                activities.Fill(activitiesFilteredByActivityCategory);
                            }
                        }
                        else
                        {
                            // No label matching any category ends the run without a result.
                            writeLog($"Keine Aktivitäten für die Aktivitätskategorie {activityCategory} vorhanden!", "Warning");
                            return;
                        }
                    }
                    else
                    {
                        // Reached only when the break setting is off and the category is empty;
                        // the candidates pass on unchanged.
                        writeLog($"Keine Aktivitätskategorie vorhanden!", "Warning");
                    }
                }

                if (activities.Count > 1)
                {
                    try
                    {
                        // Statuses are tried in priority order and the first one with any match
                        // wins, after which the loop stops even if the count did not change. E.g.
                        // with the default list and statuses Neu, Neu, Erledigt: "In Bearbeitung"
                        // finds none and "Neu" keeps two. Candidates whose status is not listed
                        // survive only if no listed status matches.
                        string[] allowedStatus = profile.GetCustomSettingValues(ProfileCustomSettingConstants.ActivityFinder_StatusPriorisation, new string[] { "In Bearbeitung", "Neu", "Warten", "Erledigt" });
                        foreach (string status in allowedStatus)
                        {
                            // Status comparison is ordinal and ignores case.
                            List<ActivityRowGroup> activitiesFilteredByStatus = activities.Where(x => string.Equals(x.AktivitaetStatus, status, StringComparison.OrdinalIgnoreCase)).ToList();
                            if (activitiesFilteredByStatus.Any())
                            {
                                if (activities.Count != activitiesFilteredByStatus.Count)
                                {
                                    string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByStatus.Count} Ergebnissen durch den Status {status} gefiltert.";
                                    writeLog(filterMessage, "Debug");
                                    activities.Fill(activitiesFilteredByStatus);
                                }
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                if (activities.Count > 1)
                {
                    try
                    {
                        // Default 90 days: the reference date is now minus 90 days and only newer
                        // activities are kept. If none are that recent, all candidates stay.
                        int maxAgeDays = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ActivityFinder_MaxCreationAgeInDays, 90);
                        DateTime referenceDate = DateTime.Now.AddDays(maxAgeDays * -1);
                        List<ActivityRowGroup> activitiesFilteredByDays = activities.Where(x => x.ErstelltAm > referenceDate).ToList();
                        if (activitiesFilteredByDays.Any())
                        {
                            if (activities.Count != activitiesFilteredByDays.Count)
                            {
                                string filterMessage = $"Aktivitäten von {activities.Count} zu {activitiesFilteredByDays.Count} Ergebnissen durch das Datum {referenceDate} gefiltert.";
                                writeLog(filterMessage, "Debug");
                                activities.Fill(activitiesFilteredByDays);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                if (activities.Any())
                {
                    if (activities.Count > 1)
                    {
                        // Caps the number of alternatives; candidates beyond this are dropped, and
                        // the drop is logged as a warning.
                        int maxResults = 20;
                        List<RecognitionResult> recognitionResults = new List<RecognitionResult>();
                        foreach (ActivityRowGroup activityRowGroup in activities)
                        {
                            ValueRow valueRow = activityRowGroup.ValueRow;
                            string successMessage = $"Mögliche Aktivität gefunden: {valueRow.DisplayValue}";
                            writeLog(successMessage, "Info");
                            // Each alternative starts as a copy of the still-empty final result
                            // without its alternatives, so it carries the same field before the
                            // activity row is set into it.
                            RecognitionResult newResult = finalActivityNrResult.CloneWithoutAlternatives();
                            newResult.Set(valueRow);
                            newResult.Validity = ValidityContainer.UnsafeByDatabase;
                            recognitionResults.Add(newResult);
                            if (recognitionResults.Count >= maxResults)
                            {
                                _log.WarnFormat("Break after {0} of {1} Activities", recognitionResults.Count, activities.Count);
                                break;
                            }
                        }
                        // The combined result replaces the local reference and is added to the
                        // document; the first 20 groups are taken in the container's enumeration
                        // order.
                        finalActivityNrResult = recognitionResults.CreateRecognitonResultWithAlternatives();
                        finalActivityNrResult.Validity = ValidityContainer.UnsafeByDatabase;
                        recognitionDocument.AddFinalResult(finalActivityNrResult);
                    }
                    else
                    {
                        // With exactly one candidate, the value is written into the result object
                        // obtained at the start instead of building a new one.
                        ValueRow valueRow = activities.FirstOrDefault().ValueRow;

                        string successMessage = $"Aktivität gefunden: {valueRow}";
                        writeLog(successMessage, "Success");

                        finalActivityNrResult.Validity = ValidityContainer.UnsafeByDatabase;
                        finalActivityNrResult.Set(valueRow);
                    }
                }
                // Only the first list is processed when several are returned; a debugger break
                // marks that case.
                if (valuesPerColumnLists.Count > 1)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es darf nur eine Werteliste sein!");
                    break;
                }
            }
        }
        #endregion Public Methods
    }

    /// <summary>
    /// Holds the current candidate set, keyed by activity number, so each activity appears once
    /// however many rows it has.
    /// </summary>
    public class ActivityRowGroupContainer : IEnumerable<ActivityRowGroup>
    {
        readonly Dictionary<string, ActivityRowGroup> _data = new Dictionary<string, ActivityRowGroup>();

        /// <summary>
        /// The first row with a new key creates a group; later rows with the same key join that
        /// group.
        /// </summary>
        public void Add(ActivityRow activityRow)
        {
            if (!_data.ContainsKey(activityRow.ActivityNo))
            {
                _data[activityRow.ActivityNo] = new ActivityRowGroup(activityRow);
            }
            else
            {
                _data[activityRow.ActivityNo].Add(activityRow);
            }
        }

        public void AddRange(List<ActivityRow> ungroupedActivities)
        {
            foreach (ActivityRow x in ungroupedActivities)
            {
                Add(x);
            }
        }

        /// <summary>
        /// Replaces the whole content with the given groups. Callers pass lists already
        /// materialized with ToList, which matters because a lazy query over this container would
        /// be emptied by the Clear below. A duplicate activity number in the input throws, as
        /// Dictionary.Add does.
        /// </summary>
        public void Fill(IEnumerable<ActivityRowGroup> data)
        {
            _data.Clear();
            foreach (ActivityRowGroup x in data)
            {
                _data.Add(x.ActivityNo, x);
            }
        }

        public IEnumerator<ActivityRowGroup> GetEnumerator()
        {
            return _data.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Number of distinct activity numbers, not of underlying rows.
        /// </summary>
        public int Count => _data.Values.Count;

        #region Overrides

        public override string ToString()
        {
            return $"Count: {Count}";
        }

        #endregion Overrides
    }

    /// <summary>
    /// Rows of one activity number. Single-valued properties (key, status, label, creation date)
    /// come from the first row, and the set-valued ones project every row.
    /// </summary>
    public class ActivityRowGroup
    {
        readonly List<ActivityRow> _rows = new List<ActivityRow>();

        public ActivityRowGroup(ActivityRow activityRow)
        {
            Add(activityRow);
        }

        public void Add(ActivityRow activityRow)
        {
            if (activityRow == null) throw new ArgumentNullException(nameof(activityRow));
            // Enforces that every row in a group has the same activity number; a mismatch throws
            // OperationCanceledException with both numbers.
            if (_rows.Count != 0 && ActivityNo != activityRow.ActivityNo)
            {
                throw new OperationCanceledException(
                    $"ActivityNo {ActivityNo} != valueRow.ActivityNo {activityRow.ActivityNo}");
            }

            _rows.Add(activityRow);
        }

        /// <summary>
        /// The constructor always adds a row, so after construction this reads from the first row
        /// added.
        /// </summary>
        public ValueRow ValueRow => _rows.FirstOrDefault()?.ValueRow;

        public string ActivityNo => ValueRow.Key;

        public int ClientId => ValueRow.ClientId;

        public string AktivitaetStatus => ValueRow.TryGetRowData<string>("AktivitaetStatus");

        public string Beschriftung => ValueRow.TryGetRowData<string>("Beschriftung");

        public DateTime ErstelltAm
        {
            get
            {
                DateTime erstelltAm = ValueRow.TryGetRowData<DateTime>("ErstelltAm");

                return erstelltAm;
            }
        }

        /// <summary>
        /// Holds one entry per row, including null or empty values when a row lacks the column.
        /// </summary>
        public IEnumerable<string> Mandanten => _rows.Select(x => x.MandantNr);

        public IEnumerable<string> Objekte => _rows.Select(x => x.ObjektNr);

        public IEnumerable<string> Kreise => _rows.Select(x => x.KreisNr);

        public IEnumerable<string> MietEigNr => _rows.Select(x => x.MietEigNr);

        public IEnumerable<string> AdressNrn => _rows.Select(x => x.AdressNr);

        public IEnumerable<string> Kreditoren => _rows.Select(x => x.AdresseKredNr);

        #region Overrides

        public override string ToString()
        {
            return $"ActivityNo: {ActivityNo}, AktivitaetStatus: {AktivitaetStatus}, Beschriftung: {Beschriftung}, ErstelltAm: {ErstelltAm}";
        }

        #endregion Overrides
    }

    /// <summary>
    /// Reads columns from the wrapped value row on every access; nothing is cached.
    /// </summary>
    public class ActivityRow
    {
        readonly ValueRow _valueRow;

        public ActivityRow(ValueRow valueRow)
        {
            _valueRow = valueRow;
        }

        public ValueRow ValueRow => _valueRow;
        public string ActivityNo => _valueRow.Key;
        public int ClientId => _valueRow.ClientId;

        public string AktivitaetStatus => _valueRow.TryGetRowData<string>("AktivitaetStatus");
        public string Beschriftung => _valueRow.TryGetRowData<string>("Beschriftung");

        public DateTime ErstelltAm
        {
            get
            {
                DateTime erstelltAm = _valueRow.TryGetRowData<DateTime>("ErstelltAm");

                return erstelltAm;
            }
        }

        public string ObjektNr => _valueRow.TryGetRowData<string>("ObjektNr");
        /// <summary>
        /// Falls back to the "MandantNr" column when "Mandant" is null or empty, e.g. Mandant ""
        /// and MandantNr "12" gives "12".
        /// </summary>
        public string MandantNr
        {
            get
            {
                string mandantNr = _valueRow.TryGetRowData<string>("Mandant");
                if (string.IsNullOrEmpty(mandantNr))
                {
                    mandantNr = _valueRow.TryGetRowData<string>("MandantNr");
                }
                return mandantNr;
            }
        }
        public string KreisNr => _valueRow.TryGetRowData<string>("KreisNr");
        public string MietEigNr => _valueRow.TryGetRowData<string>("MietEigNr");
        public string AdresseKredNr => _valueRow.TryGetRowData<string>("AdresseKredNr");
        public string AdressNr => _valueRow.TryGetRowData<string>("AdressNr");

        #region Overrides

        public override string ToString()
        {
            return $"ActiviyNo: {ActivityNo}, ObjektNr: {ObjektNr}, AktivitaetStatus: {AktivitaetStatus}, Beschriftung: {Beschriftung}";
        }

        #endregion Overrides
    }

    /// <summary>
    /// Status names as string constants; the finder's default priority list uses four of them as
    /// literals, in the order In Bearbeitung, Neu, Warten, Erledigt.
    /// </summary>
    public class AktivitaetStatus
    {
        public const string Archiv = "Archiv";
        public const string Erledigt = "Erledigt";
        public const string Favoriten = "Favoriten";
        public const string Neu = "Neu";
        public const string Warten = "Warten";
        public const string In_Bearbeitung = "In Bearbeitung";
    }
}
