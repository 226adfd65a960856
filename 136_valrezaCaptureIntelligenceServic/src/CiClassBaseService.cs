/*
 * Runs one capture-intelligence rule against a recognized document and gives the rule code access
 * to its results. ProcessCi checks its inputs, stores document, profile, supplier, rule and both
 * result sets in fields, asks MustProcessCiRule whether the rule applies to any page, and if so
 * calls the public method named "ProcessCi" plus the rule id on the runtime type through
 * reflection. The query helpers read those stored fields, so they only work after ProcessCi or
 * after the matching properties have been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;


namespace valreza.CaptureIntelligence.Services
{
    public class CiClassBaseService : ServiceBase, ICiRuleService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CiClassBaseService));

        private CiRule _ciRule;
        private RecognitionDocument _document;
        /// <summary>
        /// Extra per-field results keyed by field id; this may be null, and the lookup in
        /// GetRecognitionResultsForFieldId checks for that.
        /// </summary>
        private Dictionary<int, RecognitionResult> _formResults;
        private RecognitionResultSetBase _freeformResults;
        private Profile _profile;
        private Supplier _supplier;

        public RecognitionResultSetBase FreeFormResults
        {
            get { return _freeformResults; }
            set { _freeformResults = value; }
        }
        public Dictionary<int, RecognitionResult> FormResults
        {
            get { return _formResults; }
            set { _formResults = value; }
        }
        public RecognitionDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        public CiRule CiRule
        {
            get { return _ciRule; }
            set { _ciRule = value; }
        }

        public Profile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        public Supplier Supplier
        {
            get { return _supplier; }
            set { _supplier = value; }
        }

        public void ProcessCi(RecognitionDocument document, Profile profile, Supplier supplier, CiRule ciRule, RecognitionResultSetBase freeFormResults, Dictionary<int, RecognitionResult> formResults)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (ciRule == null)
                throw new ArgumentNullException("ciRule");

            _document = document;
            _profile = profile;
            _ciRule = ciRule;
            _supplier = supplier;
            _formResults = formResults;
            _freeformResults = freeFormResults;

            // The fields are assigned before this check because MustProcessCiRule reads them
            // rather than taking parameters.
            if (MustProcessCiRule() == false)
                return;


            // For ciRule.Id 42 the target is a public instance method "ProcessCi42" on the
            // concrete type, called with the document and the rule as its two arguments.
            var met = this.GetType().GetMethod("ProcessCi" + ciRule.Id.ToString());
            // Exceptions from the rule method arrive wrapped in TargetInvocationException by
            // reflection; they are logged and not rethrown, so ProcessCi returns normally.
            try
            {
                met.Invoke(this, new object[] { document, ciRule });
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns true unconditionally; it reads no state.
        /// </summary>
        public bool MustCheckCiRule()
        {
            return true;
        }

        /// <summary>
        /// Builds a container from supplier, profile and field id, then walks the pages; each
        /// page's fingerprint and doctype ids overwrite the container's, and a page lacking one
        /// keeps the previous page's value. Results for the field from every page that passes the
        /// rule's validity check are collected in page order, and the form result for the field,
        /// when present, is appended last.
        /// </summary>
        public List<RecognitionResult> GetRecognitionResultsForFieldId(int fieldId)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            List<RecognitionResult> results = new List<RecognitionResult>();
            CiDbContentContainer container = new CiDbContentContainer();
            if(_supplier != null)
            {
                container.SupplierId = _supplier.Id;
            }
            // _profile must be set here; unlike _supplier it is not null-checked.
            container.ProfileId = _profile.Id;
            container.FieldId = fieldId;
            Field field = fieldService.GetField(fieldId);
            foreach (KeyValuePair<int, RecognitionPage> kvPage in _document.Pages)
            {
                if (kvPage.Value.FingerprintByVariantFingerprint != null)
                {
                    container.VariantFingerprintId = kvPage.Value.FingerprintByVariantFingerprint.Id;
                }
                if (kvPage.Value.Doctype != null)
                {
                    container.DoctypeId = kvPage.Value.Doctype.Id;
                }
                //Führt das Feld das Ergebnis, das zu Suche passt
                if (_ciRule.ValidityContainer.CompareWithRecognitionContainer(container))
                {
                    Field searchField = fieldService.GetField(fieldId);
                    if (kvPage.Value.Results.ContainsKey(fieldId))
                    {
                        foreach (var result in kvPage.Value.Results[fieldId])
                        {
                            results.Add(result);
                        }
                    }
                }
            }

            try
            {
                // The form result is added even if no page matched, so the list can hold only that
                // entry; errors here are logged and the page results are still returned.
                if (this._formResults != null)
                {
                    if (this._formResults.ContainsKey(fieldId) && this._formResults[fieldId] != null)
                    {
                        results.Add(this._formResults[fieldId]);
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return results;
        }

        /// <summary>
        /// Looks up the final result by the field's Name, not its id, in the document's result map;
        /// returns null when that name has no entry.
        /// </summary>
        public RecognitionResult GetFinalResult(int fieldId)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field searchField = fieldService.GetField(fieldId);

            if (_document.Results.ContainsKey(searchField.Name))
                return _document.Results[searchField.Name];

            return null;
        }

        /// <summary>
        /// Returns the list of candidate tables stored for that table id, or null when the id is
        /// absent.
        /// </summary>
        public List<LineItemDataTable> GetTable(int tableId)
        {
            if(_document.PossibleDataTables.ContainsKey(tableId))
            {
                return _document.PossibleDataTables[tableId];
            }
            return null;
        }

        /// <summary>
        /// Returns true at the first page whose accumulated container passes the comparison, and
        /// false for a document with no pages. Here the comparison is called on the page container
        /// with the rule's container as argument, the opposite receiver from
        /// GetRecognitionResultsForFieldId.
        /// </summary>
        public bool MustProcessCiRule()
        {
            CiDbContentContainer container = new CiDbContentContainer();
            if (_supplier != null)
            {
                container.SupplierId = _supplier.Id;
            }
            container.ProfileId = _profile.Id;
            foreach (KeyValuePair<int, RecognitionPage> kvPage in _document.Pages)
            {
                if (kvPage.Value.FingerprintByVariantFingerprint != null)
                {
                    container.VariantFingerprintId = kvPage.Value.FingerprintByVariantFingerprint.Id;
                }
                if (kvPage.Value.Doctype != null)
                {
                    container.DoctypeId = kvPage.Value.Doctype.Id;
                }

                //Führt das Feld das Ergebnis, das zu Suche passt
                if (container.CompareWithRecognitionContainer(_ciRule.ValidityContainer))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Loads all fields and gathers results for each field whose FieldTypeIds contains the type
        /// id, concatenated in the order GetFields returns them; with no such field the list is
        /// empty.
        /// </summary>
        public List<RecognitionResult> GetRecognitionResultsForFieldTypeId(int fieldTypeId)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            List<RecognitionResult> results = new List<RecognitionResult>();
            List<Field> fields = fieldService.GetFields();
            foreach (Field field in fields)
            {
                if (field.FieldTypeIds.Contains(fieldTypeId))
                {
                    List<RecognitionResult> localResults = GetRecognitionResultsForFieldId(field.Id);
                    results.AddRange(localResults);
                }
            }

            return results;
        }
    }
}
