/*
 * Finds the value of one recognition field on a single OCR page by applying a trained learning
 * field, optionally anchored at a keyword item found on that page. GetFieldValue first returns a
 * trained fixed value, then picks one search path by field kind: value lists, connected sentence
 * text, plain sentence text, trained value regex, trained formats or regex lists. Most paths ask
 * the region check for the expected value region, collect OCR items in or around it from the page
 * reader, filter them through a matcher, order them by the configured ValueCandidateSortOrder and
 * keep the first that passes the optional fitting check. The winner becomes a RecognitionResult
 * carrying field, learning field id, page, region and any keyword data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{


    /// <summary>
    /// Holds one learning field, one keyword hit, the page reader, the target field and the
    /// configuration in fields set by the constructor; GetFieldValue is the entry point and returns
    /// null whenever no value is found.
    /// </summary>
    public class LearningValueSearch : ILearningValueSearch
    {
        /// <summary>
        /// Records which matching stage produced the accepted candidates, so the result text is
        /// built the same way the match was made, for example with blanks removed or as the
        /// substring matched at the trained offset.
        /// </summary>
        private enum CandidateSource
        {
            Unknown,
            CleanText,
            RegularText,
            BlanksRemoved,
            RegexByOffset,
            Format,
            FormatByOffset,
            RegexList,
            RegexListByOffset,
            ValueList,
            ValueListByOffset
        }


        /// <summary>
        /// learningField, reader and recField are required and throw ArgumentNullException when
        /// null; keywordItem may be null for rules without a keyword, and recogParameters is stored
        /// unchecked although most search paths read it. When a keyword is present its region is
        /// recorded with RegionRecorder for debugging, tagged with the learning field id.
        /// </summary>
        public LearningValueSearch(valreza.Learning.Domain.Entities.Recognition.LearningField learningField, OcrItem keywordItem,
            SinglePageResultReader reader, Field recField,LearningParameterConfiguration recogParameters)
        {
            if (learningField == null) throw new ArgumentNullException("learningField");
            if (reader == null) throw new ArgumentNullException("reader");
            if (recField == null) throw new ArgumentNullException("recField");
            _learningField = learningField;
            _keywordItem = keywordItem;
            _reader = reader;
            _recField = recField;
            _config = recogParameters;
            if (_keywordItem != null)
            {
                RegionRecorder.Instance.Record("Debug", _keywordItem.Page, _keywordItem.Line, _keywordItem.Region,
                    "LearningFields", "LearningValueSearch",
                    String.Format("Keywordregion {0} for Field {1} by {2}", _learningField.Id, _recField.InternalName, _keywordItem.Text),
                    Color.Aqua, _learningField.Id);
            }
        }


        private static readonly ILog _log = LogManager.GetLogger(typeof (LearningValueSearch));

        private readonly LearningField _learningField;
        private readonly OcrItem _keywordItem;
        private readonly LearningParameterConfiguration _config;
        private readonly SinglePageResultReader _reader;
        private ValueList _valueList;
        private readonly Field _recField;
        /// <summary>
        /// Supplies both the adjusted value regions and the fitting check used by the search paths;
        /// each search instance creates its own.
        /// </summary>
        private readonly ILearningFieldRegionCheck _learningValueRegionCheck = new LearningFieldRegionCheck();

        /// <summary>
        /// Dispatches to exactly one search path by field kind; the chosen path's result, or null,
        /// is returned after the client id is stamped on it.
        /// </summary>
        public RecognitionResult GetFieldValue(int clientId)
        {
            RecognitionResult result = null;
            if (_learningField != null)
            {
                // A trained fixed value wins over any page content and is returned even when no
                // keyword was found on the page.
                result = CheckForFixedValue();
                if (result == null)
                {
                    // A rule that names a keyword whose keyword item was not found yields null,
                    // while a rule without a keyword is searched with a null keyword item.
                    if (_keywordItem == null)
                    {
                        if (!String.IsNullOrWhiteSpace(_learningField.Keyword))
                        {
                            return result;
                        }
                    }
                    // The field kind flags are read once; only the first matching branch below
                    // runs.
                    var isFormatField = _recField.IsFormatField();
                    var isRegexField = _recField.IsRegexField();
                    bool isSpecialFormat = _recField.IsSpecialFormatField();
                    bool isTextField = _recField.IsTextType();
                    bool hasValueLists = _recField.ValueListIds.Any();
                    // Value lists take precedence over every other field kind, so a regex or
                    // format field that also has value lists is searched through its lists only.
                    if (hasValueLists)
                    {
                        result = GetFieldValueValueList(clientId);
                    }
                    else
                    {

                        // Regex fields that are not format fields: user-defined fields and those
                        // whose name starts with "Zusatzfeld" use the connected-text search, text
                        // fields take the first fitting candidate as it stands, and all others
                        // must match the trained value regex.
                        if (isRegexField && !isFormatField)
                        {
                            if (_recField.Name.StartsWith("Zusatzfeld") || _recField.InternalName.IsUserDefined())
                                 result = GetFieldValueSentenceNew(clientId);
                             else if (isTextField)

                                result = GetFieldValueSentence();
                            else

                                result = GetFieldValueDefault();
                            
                        }
                        else if (isFormatField)
                        {
                            // Multi-line text fields are searched over item combinations, and the
                            // sort order is set to SortByArea so that GetFieldValueByFormat tries
                            // the largest region first, before its smaller parts.
                            if (_recField.AllowMultiLine & isTextField)
                            {
                                _config.ValueCandidateSortOrder =
                                    LearningParameterConfiguration.LearningValueSearchSortOrder.
                                        SortByArea;
                                result = GetFieldTextValue();
                            }
                            else
                                result = GetFieldValueFormat();
                        }
                       

                        else if (isSpecialFormat)
                        {
                            // Special-format fields are matched against the regex lists assigned
                            // to their special formats; a field that fits none of these kinds
                            // leaves result null.
                            result = GetFieldValueRegexList();
                        }
                      
                    }
                }
            }
            // Only a found result gets the client id; null passes through unchanged.
            if (result != null)
            {
                result.ClientId = clientId;
                if(_log.IsDebugEnabled) _log.DebugFormat("Es wurde für {0} & {1} > {2} erkannt", result.FieldName, result.RecognitionSource, result);
            }
               

            return result;
        }
    

        /// <summary>
        /// Regex search: candidates around the adjusted region, combined when a keyword exists, are
        /// tested against the trained value regex; an empty candidate set only logs that the
        /// keyword was found without a value.
        /// </summary>
        private RecognitionResult GetFieldValueDefault()
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            RecognitionResult result = null;
            var fieldValueCandidates = GetFieldValueCandidates(adjustedFieldRegion, _keywordItem);
            if (fieldValueCandidates != null && fieldValueCandidates.Any())
            {
                result = GetFieldValueByRegex(fieldValueCandidates, adjustedFieldRegion);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Unlike GetFieldValueFormat, takes OCR items straight from the adjusted region without
        /// enlarging it or removing the keyword item, then forms up to 1000 item combinations,
        /// spanning lines as the field allows, and runs the format match over them.
        /// </summary>
        private RecognitionResult GetFieldTextValue()
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            RecognitionResult result = null;
            OcrItem[] fieldValueCandidates = OcrItemByKlickFinder.GetOcrItems(_reader, adjustedFieldRegion);

            var fieldValueMultiCandidates = fieldValueCandidates.GetOcrItemCombinations(_recField.AllowMultiLine, 1000).ToArray();
            if (fieldValueMultiCandidates != null && fieldValueMultiCandidates.Any())
            {
                result = GetFieldValueByFormat(fieldValueMultiCandidates, adjustedFieldRegion);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Format search over enlarged-region candidates; the value region is recorded for
        /// debugging before the search, so it can be inspected even when nothing is found.
        /// </summary>
        private RecognitionResult GetFieldValueFormat()
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            if (_keywordItem != null)
            {
                RegionRecorder.Instance.Record("Debug", _keywordItem.Page, null, adjustedFieldRegion,
                        "LearningFields", "LearningValueSearch",
                        String.Format("ValueRegion {0} for Field {1} by {2}", _learningField.Id, _recField.InternalName, _keywordItem.Text),
                        Color.Aqua, _learningField.Id);
            }

            RecognitionResult result = null;
            var fieldValueCandidates = GetFieldValueCandidates(adjustedFieldRegion, _keywordItem);
            if (fieldValueCandidates != null && fieldValueCandidates.Any())
            {
                result = GetFieldValueByFormat(fieldValueCandidates, adjustedFieldRegion);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Logs at info level only when a keyword item exists and the region is non-empty, which
        /// marks the case of a found keyword without a value; keyword-less rules log nothing.
        /// </summary>
        private void CheckForKeywordLog(Rectangle adjustedFieldRegion)
        {
            if (_keywordItem != null && _recField != null && _learningField != null && !adjustedFieldRegion.IsEmpty)
            {
                _log.Info(String.Format("Found Keywprd {0} for {1} and FieldRule #{2} but no value at expected Region {3}",
                     _keywordItem, _recField.InternalName, _learningField.Id, adjustedFieldRegion));
            }
        }

        /// <summary>
        /// Regex-list search for special-format fields; candidates come from the configured
        /// enlarged region, and the region is recorded for debugging when a keyword exists.
        /// </summary>
        private RecognitionResult GetFieldValueRegexList()
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            RecognitionResult result = null;
            if (_keywordItem != null && _learningField != null && _recField != null)
            {
                RegionRecorder.Instance.Record("Debug", _keywordItem.Page, null, adjustedFieldRegion,
                        "LearningFields", "LearningValueSearch",
                        String.Format("GetFieldValueRegexList {0} for Field {1} by {2}", _learningField.Id, _recField.InternalName, _keywordItem.Text),
                        Color.Aqua, _learningField.Id);
            }

            var fieldValueCandidates = GetFieldValueCandidates(adjustedFieldRegion, _keywordItem);
            

            if (fieldValueCandidates != null && fieldValueCandidates.Any())
            {
                result = GetFieldValueByRegexList(fieldValueCandidates, adjustedFieldRegion);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Uses the value-list variant of the region adjustment and a fixed enlargement instead of
        /// the configured factors, and keeps single OCR items unless the training was multi-line.
        /// </summary>
        private RecognitionResult GetFieldValueValueList(int clientId)
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegionForValueList(_learningField, _keywordItem);
            RecognitionResult result = null;
            if (_keywordItem != null && _learningField != null && _recField != null)
            {
                RegionRecorder.Instance.Record("Debug", _keywordItem.Page, null, adjustedFieldRegion,
                        "LearningFields", "LearningValueSearch",
                        String.Format("GetFieldValueValueList {0} for Field {1} by {2}", _learningField.Id, _recField.InternalName, _keywordItem.Text),
                        Color.Aqua, _learningField.Id);
            }

            // Value-list candidates keep the keyword filter of GetFieldValueCandidates but not its
            // combination step.
            var fieldValueCandidates = GetFieldValueCandidatesForValueList(adjustedFieldRegion, _keywordItem);

            OcrItem[] fieldValueMultiCandidates;
            // Candidates are combined across lines only when the field allows multi-line and the
            // trained value regex itself contains a carriage return, meaning it was trained on a
            // multi-line value. A null ValueRegex counts as single-line training.
            if (_recField.AllowMultiLine && _learningField.ValueRegex != null && _learningField.ValueRegex.Contains("\r"))
            {
                // Up to 1000 combinations replace the single items in this case.
                fieldValueMultiCandidates =
                    fieldValueCandidates.GetOcrItemCombinations(_recField.AllowMultiLine, 1000).ToArray();
            }
            else
            {
                fieldValueMultiCandidates = fieldValueCandidates;
            }

            
            // GetFieldValueByValueList needs a non-empty list, since its full-text branch takes
            // the first connected item and the first element without checking again.
            if (fieldValueMultiCandidates.Any())
            {
                result = GetFieldValueByValueList(fieldValueMultiCandidates, adjustedFieldRegion,clientId);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Plain text search: the first fitting candidate's OCR text is taken unchanged, without
        /// regex or format checks.
        /// </summary>
        private RecognitionResult GetFieldValueSentence()
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            RecognitionResult result = null;
            var fieldValueCandidates = GetFieldValueCandidates(adjustedFieldRegion, _keywordItem);
            if (fieldValueCandidates != null && fieldValueCandidates.Any())
            {
                result = GetFieldValueSentence(fieldValueCandidates, adjustedFieldRegion);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }
        /// <summary>
        /// Connected-text search: candidates are gathered without combinations and the whole
        /// candidate set is turned into one result through the field's own result builder.
        /// </summary>
        private RecognitionResult GetFieldValueSentenceNew(int clientId)
        {
            var adjustedFieldRegion = _learningValueRegionCheck.GetAdjustedFieldRegion(_learningField, _keywordItem);
            RecognitionResult result = null;
            var fieldValueCandidates = GetFieldValueCandidatesForSentenceNew(adjustedFieldRegion, _keywordItem);
            if (fieldValueCandidates != null && fieldValueCandidates.Any())
            {
                result = GetFieldValueSentenceNew(fieldValueCandidates, adjustedFieldRegion,clientId);
            }
            else CheckForKeywordLog(adjustedFieldRegion);
            return result;
        }

        /// <summary>
        /// Passes factors of 1 to Enlarge instead of the configured search factors and has no
        /// empty-region fallback; items whose region contains the keyword region are removed so the
        /// keyword is not read as its own value.
        /// </summary>
        private OcrItem[] GetFieldValueCandidatesForSentenceNew(Rectangle adjustedFieldRegion, OcrItem keywordItem)
        {
            var searchRegion = adjustedFieldRegion.Enlarge(1, 1, _reader.ImageHeight, _reader.ImageWidth);
            var result = _reader.GetItemsAtRectangleEqualAllowed(searchRegion, WordType.Small);
            if (result != null && keywordItem != null)
                result = result.Where(c => !c.Region.Contains(keywordItem.Region)).ToArray();
            return result;
        }
        /// <summary>
        /// Builds one result from all candidates together: the first item produced by ConnectItems
        /// over the candidate list supplies text, page and region through the field's CreateResult.
        /// If CreateResult returns null, a bare result holding only field id, name and recognition
        /// source is returned instead; no fitting check is applied on this path.
        /// </summary>
        private RecognitionResult GetFieldValueSentenceNew(OcrItem[] fieldValueCandidates, Rectangle adjustedFieldRegion,int clientId)
        {
            RecognitionResult result = null;
            IEnumerable<OcrItem> ocrItems = fieldValueCandidates;
            if (ocrItems != null && ocrItems.Any())
            {
                switch (_config.ValueCandidateSortOrder)
                {
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                        ocrItems = ocrItems.OrderBy(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                        ocrItems = ocrItems.OrderByDescending(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:
                        ocrItems = ocrItems.OrderBy(v => v.Region.Deviation(adjustedFieldRegion));
                        break;
                    default:
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                            string.Format("ValueCandidateSortOrder {0} not set!",
                                _config.ValueCandidateSortOrder));
                        break;
                }
                // This bare result is returned only when CreateResult below yields null.
                result = new RecognitionResult();
                result.FieldId = _recField.Id;
                result.FieldName = _recField.Name;
                switch (_learningField.TableType)
                {
                    case FieldtableType.AutoForm:
                        result.RecognitionSource = RecognitionSource.AutoForm;
                        break;
                    case FieldtableType.DocumentField:
                        result.RecognitionSource = RecognitionSource.DocumentType;
                        break;
                    default:
                        throw new NotSupportedException(_learningField.TableType.ToString());
                }
                List<OcrItem> ocrItemsUserModified = fieldValueCandidates.ToList();
                int page = ocrItemsUserModified.ElementAt(0).Page;
                RecognitionResult ret = null;
                // The Any check above keeps the candidate list non-empty before it is handed to
                // ConnectItems and ElementAt.
                OcrItem getUsedItem = ocrItemsUserModified.ConnectItems().First();
                if (ocrItemsUserModified != null && ocrItemsUserModified.Any())
                {


                    ret = _recField.CreateResult(getUsedItem.Text, getUsedItem.Page, getUsedItem.Region, clientId,
                        null, "", getUsedItem);

                }

                if (ret != null)
                {
                    // ret is a separate object built by CreateResult, so the recognition source is
                    // set on it again with the same table type mapping as GetRecognitionSource.
                    switch (_learningField.TableType)
                    {
                        case FieldtableType.AutoForm:
                            ret.RecognitionSource = RecognitionSource.AutoForm;
                            break;
                        case FieldtableType.DocumentField:
                            ret.RecognitionSource = RecognitionSource.DocumentType;
                            break;
                        default:
                            throw new NotSupportedException(_learningField.TableType.ToString());
                    }
                    // The OCR item is linked without its text, and Text is then set explicitly
                    // from the connected item.
                    ret.SetOcrItemWithoutText(getUsedItem);
                    ret.Text = getUsedItem.Text;
                    ret.ClientId = clientId;
                    ret.SetLearningRelatedId(_learningField.Id);
                    // Keyword data and the recognition date are filled only when a keyword item
                    // exists; otherwise RecognitionDate keeps what CreateResult set.
                    if (_keywordItem != null)
                    {
                        ret.LinkedKeywordItem = _keywordItem;
                        ret.Keyword = _keywordItem.Text;
                        ret.KeywordRegion = _keywordItem.Region;
                        ret.RecognitionDate = DateTime.Now;
                    }
                    return ret;
                }
            }
            return result;
        }
        #region getFieldValueCandidates


        /// <summary>
        /// Enlarges the adjusted region by the configured height and width factors, passing the
        /// page image size, and falls back to the unenlarged region when Enlarge yields
        /// Rectangle.Empty.
        /// </summary>
        private OcrItem[] GetFieldValueCandidates(Rectangle adjustedFieldRegion, OcrItem keywordItem)
        {
            var searchRegion = adjustedFieldRegion.Enlarge(_config.ValueCandidateSearchHeightFactor, _config.ValueCandidateSearchWidthFactor, _reader.ImageHeight, _reader.ImageWidth);
            if (searchRegion == Rectangle.Empty)
            {
                searchRegion = adjustedFieldRegion;
            }
            var fieldValueCandidates = _reader.GetItemsAtRectangleEqualAllowed(searchRegion, WordType.Small);
            // A null reader result becomes an empty array, so callers only need an Any check.
            var result = fieldValueCandidates != null ? fieldValueCandidates.ToArray() : new OcrItem[0];

            // Only keyword-anchored searches remove the keyword's own item and build combinations;
            // without a keyword the single OCR items are returned as found.
            if (keywordItem != null)
            {
                result = result.Where(c => !c.Region.Contains(keywordItem.Region)).ToArray();
                // Up to 1000 combinations are generated; line-spanning combinations and newline
                // separators are used only for multi-line fields, and the combinations replace the
                // single items as the returned candidates.
                var config = new GetOcrItemCombinationHelper.OcrItemCombinationSettings()
                {
                    AllowMultiline = _recField.AllowMultiLine,
                    MaxCombinations = 1000,
                    UseNewLineForMultiline = _recField.AllowMultiLine
                };
                var combinations = result.GetOcrItemCombinations(config).ToArray();
                result = combinations;

            }

            return result;
        }


        /// <summary>
        /// Same item lookup as GetFieldValueCandidates but with a fixed factor of 1.05 for height
        /// and width, independent of the configured search factors, and without combinations.
        /// </summary>
        private OcrItem[] GetFieldValueCandidatesForValueList(Rectangle adjustedFieldRegion, OcrItem keywordItem)
        {
            var factor = 1.05d;
            var searchRegion = adjustedFieldRegion.Enlarge(factor, factor, _reader.ImageHeight, _reader.ImageWidth);
            if (searchRegion == Rectangle.Empty)
            {
                searchRegion = adjustedFieldRegion;
            }
            var fieldValueCandidates = _reader.GetItemsAtRectangleEqualAllowed(searchRegion, WordType.Small);
            var result = fieldValueCandidates != null ? fieldValueCandidates.ToArray() : new OcrItem[0];

            if (keywordItem != null)
            {
                result = result.Where(c => !c.Region.Contains(keywordItem.Region)).ToArray();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Fixed values are stored per fingerprint; a hit builds a result with no OCR item or
        /// region, page 1, validity FixedValue and the fixed text, so it needs no page content at
        /// all.
        /// </summary>
        private RecognitionResult CheckForFixedValue()
        {
            if (_recField.HasFixedValue(_learningField.FingerprintId))
            {
                var recogSource = this.GetRecognitionSource();
                var recogResult = new RecognitionResult(recogSource, _recField.Id,
                        _recField.Name, _recField.InternalName);
                recogResult.ValueType = _recField.GetValueType();
                recogResult.SetLearningRelatedId(_learningField.Id);
                recogResult.Page = 1;
                recogResult.RecognitionType = RecognitionType.Fix;
                recogResult.Validity = new ValidityContainer(ValidityState.FixedValue);
                // Text comes from the fixed value of the same fingerprint that HasFixedValue
                // checked.
                recogResult.Text = _recField.GetFixedValue(_learningField.FingerprintId);

                return recogResult;
            }
            return null;
          
        }

        /// <summary>
        /// Maps the learning field's table type to a recognition source; only AutoForm and
        /// DocumentField are supported, and any other type throws NotSupportedException, which
        /// leaves GetFieldValue uncaught.
        /// </summary>
        private RecognitionSource GetRecognitionSource()
        {
            RecognitionSource recSource;
            switch (_learningField.TableType)
            {
                case FieldtableType.AutoForm:
                    recSource = RecognitionSource.AutoForm;
                    break;
                case FieldtableType.DocumentField:
                    recSource = RecognitionSource.DocumentType;
                    break;
                default:
                    throw new NotSupportedException(_learningField.TableType.ToString());
            }
            return recSource;
        }

        /// <summary>
        /// Takes the first candidate in the configured order that passes the fitting check, or
        /// simply the first when DoFittingCheck is off, and copies its OCR text unchanged into
        /// Text, InternalValue and OriginalText; returns null when no candidate qualifies.
        /// </summary>
        private RecognitionResult GetFieldValueSentence(OcrItem[] fieldValueCandidates, Rectangle adjustedFieldRegion)
        {
            RecognitionResult result = null;
            IEnumerable<OcrItem> ocrItems = fieldValueCandidates;
            if (ocrItems != null && ocrItems.Any())
            {
                // An unset sort order only breaks into an attached debugger here and keeps the
                // reader order, unlike the regex and list paths, which throw.
                switch (_config.ValueCandidateSortOrder)
                {
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                        ocrItems = ocrItems.OrderBy(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                        ocrItems = ocrItems.OrderByDescending(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:
                        ocrItems = ocrItems.OrderBy(v => v.Region.Deviation(adjustedFieldRegion));
                        break;
                    default:
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                            string.Format("ValueCandidateSortOrder {0} not set!",
                                _config.ValueCandidateSortOrder));
                        break;
                }


                foreach (OcrItem ocrItem in ocrItems)
                {
                    // When DoFittingCheck is on the candidate must fit the adjusted region; when
                    // it is off every candidate qualifies.
                    if ((_config.DoFittingCheck && _learningValueRegionCheck.CheckFitting(adjustedFieldRegion, ocrItem, _recField, _valueList, _reader, _learningField, _config)) || !_config.DoFittingCheck
                    )
                    {
                        result = new RecognitionResult();
                        result.FieldId = _recField.Id;
                        result.FieldName = _recField.Name;
                        switch (_learningField.TableType)
                        {
                            case FieldtableType.AutoForm:
                                result.RecognitionSource = RecognitionSource.AutoForm;
                                break;
                            case FieldtableType.DocumentField:
                                result.RecognitionSource = RecognitionSource.DocumentType;
                                break;
                            default:
                                throw new NotSupportedException(_learningField.TableType.ToString());
                        }
                        result.SetLearningRelatedId(_learningField.Id);
                        result.LinkedKeywordItem = _keywordItem;
                        result.LinkedOcrItem = ocrItem;
                        result.Page = _reader.Page;
                        result.RecognitionType = RecognitionType.Fix;
                        result.Region = ocrItem.Region;
                        result.Text = ocrItem.Text;
                        result.InternalValue = ocrItem.Text;
                        result.Validity = new ValidityContainer(ValidityState.FixedValue);
                        result.ValidBeforeMerge = true;
                        result.Exported = false;
                        // Keyword data is set only when a keyword item was found.
                        if (_keywordItem != null)
                        {
                            result.Keyword = _keywordItem.Text;
                            result.KeywordRegion = _keywordItem.Region;
                        }
                        result.OriginalText = ocrItem.Text;
                        result.RecognitionDate = DateTime.Now;
                        result.ValidAfterMerge = true;
                        // Leaving the loop keeps the first accepted candidate; later ones are
                        // never examined.
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tries three matching stages in order and uses the first that yields any match: regex at
        /// the trained start offset, regex on the raw text, regex on the text with blanks removed.
        /// The stage is kept in candidateSource so the result text is derived the same way. Any
        /// exception, including an invalid trained pattern or an unsupported sort order, is logged
        /// and turns into null.
        /// </summary>
        private RecognitionResult GetFieldValueByRegex(OcrItem[] fieldValueCandidates, Rectangle adjustedFieldRegion)
        {
            try
            {
                RecognitionResult result = null;
                // Without a trained value regex nothing is matched and null is returned.
                if (!String.IsNullOrEmpty(_learningField.ValueRegex))
                {
                    IEnumerable<OcrItem> matchingOcrItems = null;
                    CandidateSource candidateSource = CandidateSource.Unknown;
                    // A start offset of 0 or more activates the offset stage; 0 means the match
                    // must begin at the first character of the item text.
                    if (_learningField.StartpositionToReadText >= 0)
                    {
                        // These Where queries are deferred, so the regex runs again each time Any,
                        // the ordering or the loop enumerates them.
                        matchingOcrItems = fieldValueCandidates.Where(v => MatchRegex(_learningField.ValueRegex,
                            v.Text, _learningField.StartpositionToReadText));
                        candidateSource = CandidateSource.RegexByOffset;
                    }

                    if (matchingOcrItems == null || !matchingOcrItems.Any())
                    {

                        matchingOcrItems = fieldValueCandidates.Where(v => Regex.IsMatch(v.Text, _learningField.ValueRegex));
                        candidateSource = CandidateSource.RegularText;
                    }
                    // Third stage, only when raw texts matched nothing: OCR text "12 345" fails
                    // the pattern \d{5} but matches as "12345" once blanks are removed.
                    if (!matchingOcrItems.Any())
                    {
                        matchingOcrItems = fieldValueCandidates.Where(v => Regex.IsMatch(v.Text.Replace(" ", ""), _learningField.ValueRegex));
                        candidateSource = CandidateSource.BlanksRemoved;
                    }

                    if (matchingOcrItems.Any())
                    {

                        // Unlike the sentence path, an unset sort order throws here; the catch
                        // below turns it into a null result.
                        switch (_config.ValueCandidateSortOrder)
                        {
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                                matchingOcrItems = matchingOcrItems.OrderByDescending(v => v.Region.Width);
                                break;
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                                matchingOcrItems = matchingOcrItems.OrderBy(v => v.Region.Width);
                                break;
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:
                                // BestMatchCandidateAsFirst orders by the Deviation of each item's
                                // region from the adjusted field region, smallest first.
                                matchingOcrItems = matchingOcrItems.OrderBy(v => v.Region.Deviation(adjustedFieldRegion));
                                break;
                            default:
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                    string.Format("ValueCandidateSortOrder {0} not set!",
                                        _config.ValueCandidateSortOrder));
                                throw new NotSupportedException(_config.ValueCandidateSortOrder.ToString());
                        }
                        foreach (OcrItem ocrItem in matchingOcrItems)
                        {
                            if ((_config.DoFittingCheck &&
                                 _learningValueRegionCheck.CheckFitting(adjustedFieldRegion, ocrItem, _recField,
                                     _valueList, _reader,
                                     _learningField, _config)) || !_config.DoFittingCheck)
                            {
                                // The stage decides the result text: RegularText keeps the OCR
                                // text, BlanksRemoved strips spaces and RegexByOffset keeps only
                                // the part matched at the offset, while OriginalText keeps the
                                // full OCR text in each case.
                                switch (candidateSource)
                                {
                                    case CandidateSource.RegularText:
                                        result = new RecognitionResult();
                                        result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                        result.LinkedOcrItem = ocrItem;
                                        result.Text = ocrItem.Text;
                                       
                                            result.InternalValue = result.Text;
                                        
                                        result.Region = ocrItem.Region;
                                        result.RecognitionType = RecognitionType.Fix;
                                        result.Page = _reader.Page;
                                        result.LinkedKeywordItem = _keywordItem;
                                        result.RecognitionSource =
                                            _learningField.TableType.ConvertToRecognitionSource();
                                        result.SetLearningRelatedId(_learningField.Id);
                                        result.FieldName = _recField.Name;
                                        result.FieldId = _recField.Id;
                                        result.OriginalText = ocrItem.Text;
                                        // Keyword data is set only when a keyword item was found.
                                        if (_keywordItem != null)
                                        {
                                            result.Keyword = _keywordItem.Text;
                                            result.KeywordRegion = _keywordItem.Region;
                                        }
                                        result.RecognitionDate = DateTime.Now;
                                        result.ValidAfterMerge = true;
                                        result.ValidBeforeMerge = true;
                                        result.Exported = false;
                                        break;
                                    case CandidateSource.CleanText:
                                        result = new RecognitionResult();
                                        result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                        result.LinkedOcrItem = ocrItem;
                                        result.Text = ocrItem.CleanText;

                                        result.InternalValue = result.Text;

                                        result.Region = ocrItem.Region;
                                        result.RecognitionType = RecognitionType.Fix;
                                        result.Page = _reader.Page;
                                        result.LinkedKeywordItem = _keywordItem;
                                        result.RecognitionSource = _learningField.TableType.ConvertToRecognitionSource();
                                        result.SetLearningRelatedId(_learningField.Id);
                                        result.FieldName = _recField.Name;
                                        result.FieldId = _recField.Id;
                                        result.OriginalText = ocrItem.Text;
                                        if (_keywordItem != null)
                                        {
                                            result.Keyword = _keywordItem.Text;
                                            result.KeywordRegion = _keywordItem.Region;
                                        }
                                        result.RecognitionDate = DateTime.Now;
                                        result.ValidAfterMerge = true;
                                        result.ValidBeforeMerge = true;
                                        result.Exported = false;
                                        break;
                                    case CandidateSource.BlanksRemoved:
                                        result = new RecognitionResult();
                                        result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                        result.LinkedOcrItem = ocrItem;
                                        result.Text = ocrItem.Text.Replace(" ", "");
                                        result.InternalValue = result.Text;

                                        result.Region = ocrItem.Region;
                                        result.RecognitionType = RecognitionType.Fix;
                                        result.Page = _reader.Page;
                                        result.LinkedKeywordItem = _keywordItem;
                                        result.RecognitionSource = _learningField.TableType.ConvertToRecognitionSource();
                                        result.SetLearningRelatedId(_learningField.Id);
                                        result.FieldName = _recField.Name;
                                        result.FieldId = _recField.Id;
                                        result.OriginalText = ocrItem.Text;
                                        if (_keywordItem != null)
                                        {
                                            result.Keyword = _keywordItem.Text;
                                            result.KeywordRegion = _keywordItem.Region;
                                        }
                                        result.RecognitionDate = DateTime.Now;
                                        result.ValidAfterMerge = true;
                                        result.ValidBeforeMerge = true;
                                        result.Exported = false;
                                        break;
                                    case CandidateSource.RegexByOffset:
                                        result = new RecognitionResult();
                                        result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                        result.LinkedOcrItem = ocrItem;

                                        // GetRegexValue repeats MatchRegex's pattern rewriting, so
                                        // for an item that passed the offset stage it finds the
                                        // same match; pattern ^\d{4}$ on text "Nr 2023" with
                                        // offset 3 gives "2023".
                                        result.Text = GetRegexValue(_learningField.ValueRegex, ocrItem.Text, _learningField.StartpositionToReadText);
                                        result.InternalValue = result.Text;

                                        result.Region = ocrItem.Region;
                                        result.RecognitionType = RecognitionType.Fix;
                                        result.Page = _reader.Page;
                                        result.LinkedKeywordItem = _keywordItem;
                                        result.RecognitionSource = _learningField.TableType.ConvertToRecognitionSource();
                                        result.SetLearningRelatedId(_learningField.Id);
                                        result.FieldName = _recField.Name;
                                        result.FieldId = _recField.Id;
                                        result.OriginalText = ocrItem.Text;
                                        if (_keywordItem != null)
                                        {
                                            result.Keyword = _keywordItem.Text;
                                            result.KeywordRegion = _keywordItem.Region;
                                        }
                                        result.RecognitionDate = DateTime.Now;
                                        result.ValidAfterMerge = true;
                                        result.ValidBeforeMerge = true;
                                        result.Exported = false;
                                        break;
                                    default:
                                        // A stage without a result builder lands here; the
                                        // exception is caught below and the method returns null.
                                        throw new InvalidOperationException("Unknown Error");
                                }
                                // The first fitting candidate ends the search.
                                break;
                            }
                        }
                    } 
                    matchingOcrItems = null;
                }
                return result;
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, so the caller sees the same null as for a value
                // that was not found.
                _log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Collects candidates from every regex list assigned to the field's special formats into
        /// one list, uses each candidate's text as its internal value, orders them and returns the
        /// first that passes the fitting check, or null.
        /// </summary>
        private RecognitionResult GetFieldValueByRegexList(OcrItem[] fieldValueCandidates, Rectangle adjustedFieldRegion)
        {
           
            RecognitionResult result = null;
            // Both services are resolved from the global kernel on each call and shared by all
            // lists of this field.
            var recogList = Kernel.Instance.Get<IRegexListRecognitionService>();
            var regexListService = Kernel.Instance.Get<IRegexListService>();
            
            List<ListResult> valueCandidates = new List<ListResult>();
            var specialFormatFields = this._recField.FieldTypes.OfType<SpecialFormatFieldType>();
            // valueCandidates is filled across all lists, so RunRegexListRecognitionOnCandidates
            // sees the hits of earlier lists.
            foreach (var specialFormatFieldType in specialFormatFields)
            {
                foreach (var assignedSpecialFormat in specialFormatFieldType.AssignedSpecialFormats)
                {
                    int listId = assignedSpecialFormat.RegexListId;
                    RunRegexListRecognitionOnCandidates(fieldValueCandidates, valueCandidates, listId, regexListService, recogList);

                }
            }

            
            

        
            if(valueCandidates.Count > 0)
            {
                foreach (var listResult in valueCandidates)
                {
                    // Regex-list hits carry no row object, so the recognized text itself serves as
                    // internal value.
                    listResult.InternalValue = listResult.Value;
                }

                IEnumerable<ListResult> valueCandidatesSorted = null;


                switch (_config.ValueCandidateSortOrder)
                {
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                        valueCandidatesSorted = valueCandidates.OrderByDescending(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                        valueCandidatesSorted = valueCandidates.OrderBy(v => v.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:
                        valueCandidatesSorted =
                            valueCandidates.OrderBy(v => v.Region.Deviation(adjustedFieldRegion));
                        break;
                    default:
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                            string.Format("ValueCandidateSortOrder {0} not set!",
                                _config.ValueCandidateSortOrder));
                        // No catch surrounds this path, so an unset sort order throws out of
                        // GetFieldValue.
                        throw new NotSupportedException(_config.ValueCandidateSortOrder.ToString());
                }
                foreach (var listResult in valueCandidatesSorted)
                {
                    if ((_config.DoFittingCheck &&
                         _learningValueRegionCheck.CheckFitting(adjustedFieldRegion, listResult.Item,
                             _recField,
                             _valueList, _reader,
                             _learningField, _config)) || !_config.DoFittingCheck)
                    {
                        result = CreateRecognitionResult(listResult.Value, listResult.Item, listResult.InternalValue);
                        break;

                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Appends matches for one regex list to valueCandidates in up to three stages: text from
        /// the trained start offset, normalized text, and, only while the shared list is still
        /// empty, raw text. Each hit stores the full OCR text as value, whatever text was tested.
        /// Lists with an id below 1 are skipped.
        /// </summary>
        private void RunRegexListRecognitionOnCandidates(OcrItem[] fieldValueCandidates, List<ListResult> valueCandidates, int listId, IRegexListService regexListService, IRegexListRecognitionService regexListRecognitionService)
        {
            if (listId < 1) return;
            var regexList = regexListService.GetRegexList(listId);
            regexListRecognitionService.LoadRegexList(regexList, false);
            if (_learningField.StartpositionToReadText >= 0)
            {
                foreach (var item in fieldValueCandidates)
                {
                    var text = item.Text;
                    // Texts not longer than the offset are skipped: with offset 4, "Ref:AB12" is
                    // tested as "AB12", while "Ref:" is skipped.
                    if (text.Length > _learningField.StartpositionToReadText)
                    {
                        text = text.Substring(_learningField.StartpositionToReadText);
                        if (regexListRecognitionService.Recognize(text, listId))
                        {
                            var result = new ListResult(item, item.Text, null);
                            valueCandidates.Add(result);
                        }
                    }
                }


            }
            // The normalization stage runs whether or not the offset stage found hits, so one item
            // may be added twice; duplicates are not removed here.
            var normalizationService = Kernel.Instance.Get<INormalizationService>();
            var normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);
                foreach (var item in fieldValueCandidates)
                {
                    var text = normalizationHelperForTraining.ApplyNormalization(_learningField, item.Text);
                    if (regexListRecognitionService.Recognize(text, listId))
                    {
                        var result = new ListResult(item, item.Text,null);
                        valueCandidates.Add(result);
                    }
                }
            // The count covers the shared list, so the raw-text stage runs for a later list only
            // when no earlier list or stage produced a hit.
            if (valueCandidates.Count == 0)
            {
                foreach (var item in fieldValueCandidates)
                {

                    if (regexListRecognitionService.Recognize(item.Text, listId))
                    {
                        var result = new ListResult(item, item.Text,null);
                        valueCandidates.Add(result);
                    }
                }
            }
        }
        /// <summary>
        /// Returns null when the field has no value lists left. For the fields named in
        /// IsValueListAlgorithmEnabled, a full-text recognition decides after the first list; for
        /// all others each list runs the matching stages below, and the result from the last list
        /// that produced one is kept unless the raw-text fallback returns early.
        /// </summary>
        private RecognitionResult GetFieldValueByValueList(ICollection<OcrItem> fieldValueCandidates,
            Rectangle adjustedFieldRegion, int clientId)
        {
            RecognitionResult result = null;
            var candidateSource = CandidateSource.Unknown;
            // The recognition, normalization and format services are resolved once per call and
            // shared by all value lists.
            var valueListRecognitionService = Kernel.Instance.Get<IValueListRecognitionService>();
            if (!_recField.ValueLists.Any())
            {
                _log.WarnFormat("Für das Feld '{0}' ist keine Werteliste für die Lookuperkennung mehr vorhanden.", _recField.Name);
                return null;
            }
            var normalizationService = Kernel.Instance.Get<INormalizationService>();
            var normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);
            // The user-modified copies are used only by the full-text branch; the list-matching
            // stages read the original candidates.
            var fieldValueCandidatesUserModified = ModifyOcrTextByLearningField(fieldValueCandidates.ToList());

            foreach (var valueList in _recField.ValueLists)
            {
                valueListRecognitionService.LoadValueList(valueList);

                bool algorithmEnabled = IsValueListAlgorithmEnabled(_recField);

                if (algorithmEnabled)
                {
                    // The list is non-empty because GetFieldValueValueList only calls this method
                    // after an Any check.
                    List<OcrItem> ocrItemsUserModified = fieldValueCandidatesUserModified.ToList();

                    OcrItem getUsedItem = ocrItemsUserModified.ConnectItems().First();



                    int page = ocrItemsUserModified.ElementAt(0).Page;
                    // Full-text recognition gets the connected text and all candidates; when it
                    // finds nothing, the field builds a plain result from the connected item.
                    var ret = valueListRecognitionService.RunValueListFullTextRecognitionForValueListAndField(
                        _recField, valueList.Id, clientId, page, getUsedItem.Text,
                        ocrItemsUserModified);
                    if (ret == null && ocrItemsUserModified.Any())
                    {


                        ret = _recField.CreateResult(getUsedItem.Text, getUsedItem.Page, getUsedItem.Region, clientId,
                            null, "", getUsedItem);

                    }

                    if (ret != null)
                    {
                        switch (_learningField.TableType)
                        {
                            case FieldtableType.AutoForm:
                                ret.RecognitionSource = RecognitionSource.AutoForm;
                                break;
                            case FieldtableType.DocumentField:
                                ret.RecognitionSource = RecognitionSource.DocumentType;
                                break;
                            default:
                                throw new NotSupportedException(_learningField.TableType.ToString());
                        }
                        ret.SetOcrItemWithoutText(getUsedItem);
                        ret.Text = getUsedItem.Text;
                        ret.ClientId = clientId;
                        ret.SetLearningRelatedId(_learningField.Id);
                        ret.LinkedKeywordItem = _keywordItem;
                        if (_keywordItem != null)
                        {
                            ret.Keyword = _keywordItem.Text;
                            ret.KeywordRegion = _keywordItem.Region;
                        }
                        ret.RecognitionDate = DateTime.Now;
                        return ret;

                    }
                    // This branch returns after the first value list, with or without a result, so
                    // further lists are not tried.
                    return null;
                }
                else
                {
                    var fingerprintService = Kernel.Instance.Get<IFieldFormatParser>();
                    List<ListResult> valueCandidates = new List<ListResult>();
                    // First stage: normalized, format-checked texts are looked up with the
                    // original OCR text as extra argument; every match adds one candidate whose
                    // Key becomes the value text and whose Value becomes the internal value.
                    foreach (var fieldValueCandidate in fieldValueCandidates)
                    {
                        var text = fieldValueCandidate.Text;
                        text = Normalize(text, normalizationHelperForTraining);

                        if (!String.IsNullOrEmpty(text))
                        {
                            if (!IsFormatOK(fingerprintService,text)) continue;
                            var matches = valueListRecognitionService.Recognize(text, valueList, clientId,
                                fieldValueCandidate.Text);
                            if (matches != null && matches.Count > 0)
                            {
                                foreach (var match in matches)
                                {
                                    var results = new ListResult(fieldValueCandidate, match.Key, match.Value);
                                    valueCandidates.Add(results);
                                }
                            }
                            else
                            {
                                // With AllowNonListValues an unmatched text becomes a row carrying
                                // the normalized text, marked IsDummy so it can be dropped later
                                // in favour of real hits.
                                if (valueList.AllowNonListValues)
                                {
                                    IValueRow dummyMatch =
                                        new valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow(
                                            valueList.InternalName, text, clientId);
                                    dummyMatch.IsDummy = true;
                                    var results = new ListResult(fieldValueCandidate, text, dummyMatch);
                                    valueCandidates.Add(results);
                                }

                            }
                        }

                        if (_learningField.StartpositionToReadText > 0)
                        {
                            candidateSource = CandidateSource.RegexListByOffset;

                        }
                        else
                        {
                            candidateSource = CandidateSource.RegexList;

                        }
                    }
                    // Second stage, only when the first produced nothing: the same lookup without
                    // the extra argument, skipping whitespace-only texts; dummy rows are collected
                    // aside and used only if no real match appears.
                    if (!valueCandidates.Any())
                    {
                        List<ListResult> backupValues = new List<ListResult>();
                        foreach (var fieldValueCandidate in fieldValueCandidates)
                        {
                            var text = fieldValueCandidate.Text;

                            text = Normalize(text, normalizationHelperForTraining);

                            if (!String.IsNullOrWhiteSpace(text))
                            {
                                if (!IsFormatOK(fingerprintService, text)) continue;

                                var matches = valueListRecognitionService.Recognize(text, valueList, clientId, null);
                                if (matches != null && matches.Count > 0)
                                {
                                    foreach (var match in matches)
                                    {
                                        var results = new ListResult(fieldValueCandidate, match.Key, match.Value);
                                        valueCandidates.Add(results);
                                    }
                                }
                                else
                                {
                                    if (valueList.AllowNonListValues)
                                    {
                                        IValueRow dummyMatch =
                                            new valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow(
                                                valueList.InternalName, text, clientId);
                                        dummyMatch.IsDummy = true;
                                        var results = new ListResult(fieldValueCandidate, text, dummyMatch);
                                        backupValues.Add(results);
                                    }

                                }
                            }
                        }
                        if (!valueCandidates.Any())
                        {
                            // Distinct relies on ListResult's equality over item, value and
                            // internal value.
                            valueCandidates.AddRange(backupValues.Distinct());
                        }
                        candidateSource = CandidateSource.RegexList;
                    }



                    // Last resort: the first normalized, format-valid text is returned at once
                    // with validity Fix, without fitting check and without trying further value
                    // lists.
                    if (!valueCandidates.Any())
                    {


                        foreach (var fieldValueCandidate in fieldValueCandidates)
                        {
                            var text = fieldValueCandidate.Text;
                            text = Normalize(text, normalizationHelperForTraining);
                            if (!String.IsNullOrWhiteSpace(text))
                            {

                                if (!IsFormatOK(fingerprintService, text)) continue;

                                // CreateRecognitionResult sets FixedValue; this fallback overrides
                                // it with Fix.
                                result = CreateRecognitionResult(text, fieldValueCandidate, text);
                                result.Validity = new ValidityContainer(ValidityState.Fix);
                                return result;
                            }
                        }
                    }

                    if (valueCandidates.Any())
                    {
                        // Filtering applies only to lists that allow non-list values, since only
                        // they add dummy rows; when only dummies are left a warning is logged and
                        // they stay candidates.
                        if (valueList.AllowNonListValues)
                        {
                            //remove Dummy values if at least one hit found
                            var filteredList = valueCandidates
                                .Where(x => x.InternalValue != null && x.InternalValue is IValueRow && !((IValueRow)x.InternalValue).IsDummy)
                                .ToList();
                            if (filteredList.Any())
                            {
                                valueCandidates = filteredList;
                            }
                            else
                            {
                                _log.WarnFormat("Keine echten Wertelisten Einträge für " + _recField.DisplayName + " gefunden");

                            }
                        }

                        IEnumerable<ListResult> valueCandidatesSorted = null;
                        switch (_config.ValueCandidateSortOrder)
                        {
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                                valueCandidatesSorted = valueCandidates.OrderByDescending(v => v.Region.Width);
                                break;
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                                valueCandidatesSorted = valueCandidates.OrderBy(v => v.Region.Width);
                                break;
                            case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:
                                valueCandidatesSorted =
                                    valueCandidates.OrderBy(v => v.Region.Deviation(adjustedFieldRegion));
                                break;
                            default:
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                    string.Format("ValueCandidateSortOrder {0} not set!",
                                        _config.ValueCandidateSortOrder));
                                throw new NotSupportedException(_config.ValueCandidateSortOrder.ToString());
                        }
                        foreach (var listResult in valueCandidatesSorted)
                        {
                            var ocrItem = listResult.Item;
                            if ((_config.DoFittingCheck &&
                                 _learningValueRegionCheck.CheckFitting(adjustedFieldRegion, ocrItem, _recField,
                                     _valueList, _reader,
                                     _learningField, _config)) || !_config.DoFittingCheck)
                            {
                                result = CreateRecognitionResult(listResult.Value, ocrItem, listResult.InternalValue);
                                // Ambiguity check: if several candidates come from the same
                                // document text and point to more than one distinct row key, no
                                // single row is chosen and the result gets the normalized document
                                // text with a dummy row. Text "Miller" matching rows with keys A
                                // and B gives a dummy row for "Miller".
                                if (valueList.AllowNonListValues && valueCandidatesSorted.Count() > 1)
                                {
                                    
                                    string textFromDocument = ocrItem?.Text;
                                    var dummyInDocumentList = valueCandidatesSorted.Where(x => x.Item?.Text == textFromDocument).ToList();
                                    if(dummyInDocumentList.Count > 1)
                                    {
                                        // Keys come from value rows only; internal values that are
                                        // not rows count as one null key.
                                        var foundValues = dummyInDocumentList.Select(x => (x.InternalValue as IValueRow)?.Key).Distinct().ToList();
                                        if(foundValues.Count > 1)
                                        {
                                            result.Text = Normalize(textFromDocument,normalizationHelperForTraining);
                                            // If the normalized text fails the format check, the
                                            // loop moves on to the next candidate, and result
                                            // keeps the text set above unless a later candidate
                                            // replaces it.
                                            if(!IsFormatOK(fingerprintService, result.Text))continue;

                                            IValueRow dummyMatch =
                                            new valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow(
                                                valueList.InternalName, result.Text, clientId);
                                            dummyMatch.IsDummy = true;
                                            result.InternalValue = dummyMatch;
                                        }
                                    }
                                    

                                }
                                // The first fitting candidate ends the search for this value list.
                                break;

                            }

                        }
                    }
                    valueCandidates = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Only special-format fields are checked: the text passes if any of the field's special
        /// format types parses it, and fails if none does or the field has none. Every other field
        /// accepts any text.
        /// </summary>
        private bool IsFormatOK(IFieldFormatParser fieldFormatParser,string text)
        {
            if (_recField.IsSpecialFormatField())
            {
                foreach (var fieldType in _recField.FieldTypes)
                {
                    var sft = fieldType as SpecialFormatFieldType;
                    if (sft != null)
                    {
                        var parseResult = new ParseResult();
                        bool parseResultIsOk = fieldFormatParser.ParseSpecialFormatFieldType(text, sft, ref parseResult);
                        if (parseResultIsOk)
                        {
                            return true;
                        }

                    }
                }
                return false;
            }
            else return true;
        }

        /// <summary>
        /// When the learning field requires extraction, each candidate is replaced by Clone(false)
        /// with Text set to the extracted text; otherwise the input list itself is returned.
        /// </summary>
        private IList<OcrItem> ModifyOcrTextByLearningField(IList<OcrItem> fieldValueCandidates)
        {
            var textModifier = new TextExtractorByUserModifications();
            if (textModifier.MustExtract(_learningField))
            {
                List<OcrItem> ocrItemsUserModified = new List<OcrItem>(fieldValueCandidates.Count);
                foreach (var fieldValueCandidate in fieldValueCandidates)
                {
                    var newUserModifiedOcrItem = fieldValueCandidate.Clone(false);
                    string text = newUserModifiedOcrItem.Text;
                    string userModifiedText = textModifier.ExtractText(text, _learningField);
                    newUserModifiedOcrItem.Text = userModifiedText;
                    ocrItemsUserModified.Add(newUserModifiedOcrItem);
                }
                return ocrItemsUserModified;
            }
            return fieldValueCandidates;
        }

        /// <summary>
        /// Picks the full-text value-list recognition for exactly these three internal names; the
        /// string comparison is case-sensitive.
        /// </summary>
        private bool IsValueListAlgorithmEnabled(Field field)
        {
            if (field.InternalName == "ReceiverOfGoods" || field.InternalName == "SenderOfGoods" ||
                field.InternalName == "ReceiverOfInvoice") return true;
            return false;
        }

        /// <summary>
        /// Applies the learning field's trained normalization and logs when it changed the text.
        /// Only when it changed nothing does CurrencyUnit get its own cleanup: the listed
        /// punctuation and every '0' character are removed, so "(EUR)" becomes "EUR" and "E0UR."
        /// becomes "EUR".
        /// </summary>
        private string Normalize(string text, NormalizationHelperForTraining normalizationHelperForTraining)
        {
            string normalizedText = text;
            if (_recField != null)
            {
                normalizedText = normalizationHelperForTraining.ApplyNormalization(_learningField, text);
                if (normalizedText != text)
                {
                    _log.Info("Normalize: '" + text + "' to '" + normalizedText + "'");
                }
                else
                {

                    if (_recField.InternalName == "CurrencyUnit")
                    {
                        var specialChars = new char[] { '—', '•', '-', ':', ';', ',', '.', '\\', '/', '#', '\'', '(', ')', '[', ']', '{', '}' };
                        foreach (var specialChar in specialChars)
                        {
                            text = text.Replace(specialChar.ToString(), "");
                        }

                        normalizedText = text.Replace("0", "");
                    }
                }
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
            return normalizedText;

        }

        /// <summary>
        /// item must be non-null because its region is read. A value-row internal value replaces
        /// the given text with the row's DisplayValue, and that same text also becomes
        /// OriginalText; keyword data is linked only when a keyword item exists.
        /// </summary>
        private RecognitionResult CreateRecognitionResult(string text, OcrItem item, object internalValue = null)
        {
            RecognitionResult result = new RecognitionResult();
            result.Validity = new ValidityContainer(ValidityState.FixedValue);
            result.LinkedOcrItem = item;
            result.Region = item.Region;
            result.RecognitionType = RecognitionType.Fix;
            result.Page = _reader.Page;
            result.InternalValue = internalValue;

            if (_learningField.TableType == FieldtableType.AutoForm)
            {
                result.RecognitionSource = RecognitionSource.AutoForm;
            }
            else if (_learningField.TableType == FieldtableType.DocumentField)
            {
                result.RecognitionSource = RecognitionSource.DocumentType;
            }
            else
            {
                throw new NotSupportedException(_learningField.TableType.ToString());
            }

            // Any other internal value, including a plain string or null, leaves the given text as
            // it is.
            IValueRow internalValueRow = internalValue as IValueRow;
            if (internalValueRow != null)
            {
                text = internalValueRow.DisplayValue;
            }

            result.Text = text;
            result.SetLearningRelatedId(_learningField.Id);
            result.FieldName = _recField.Name;
            result.FieldId = _recField.Id;
            result.InternalNameOfField = _recField.InternalName;
            result.OriginalText = text;
            if (_keywordItem != null)
            {
                result.LinkedKeywordItem = _keywordItem;
                result.Keyword = _keywordItem.Text;
                result.KeywordRegion = _keywordItem.Region;

            }
            result.RecognitionDate = DateTime.Now;
            result.ValidAfterMerge = true;
            result.ValidBeforeMerge = true;
            result.Exported = false;
            return result;
        }
        /// <summary>
        /// Tests every candidate against the formats attached to the learning field's training,
        /// either on the user-extracted text (FormatByOffset) or on the raw OCR text (Format).
        /// Matches are ordered by the configured order, an unset order keeping input order, and the
        /// first candidate that passes the fitting check becomes the result.
        /// </summary>
        private RecognitionResult GetFieldValueByFormat(OcrItem[] fieldValueCandidates, Rectangle adjustedFieldRegion)
        {
            RecognitionResult result = null;
            List<StandardFormatMatchResult> foundItems = new List<StandardFormatMatchResult>();

            var textModifier = new TextExtractorByUserModifications();
            var formatTester = new CheckRecognitionItemHelper();
            // The attached formats are looked up once and reused for every candidate.
            var attachedFormatList = formatTester.GetAttachedFormatByTraining(_learningField);
            foreach (var ocrItem in fieldValueCandidates)
            {
                var sourceText = ocrItem.Text;
                // Extracted texts that are empty or whitespace are skipped, and an extracted match
                // needs at least one format result.
                if (textModifier.MustExtract(_learningField))
                {
                    string userModifiedText = textModifier.ExtractText(sourceText, _learningField);
                    if (!String.IsNullOrWhiteSpace(userModifiedText))
                    {
                        var result2 = formatTester.CheckRecognitionItem(userModifiedText, _learningField, attachedFormatList);
                        if (result2 != null && result2.FormatResults.Count > 0)
                        {
                            // When extraction did not change the text the original item is reused;
                            // otherwise a clone carries the extracted text as Text and
                            // ModifiedText, so the result links to the text that was matched.
                            if (ocrItem.Text == userModifiedText)
                            {
                                result2.OcrItem = ocrItem;
                            }
                            else
                            {
                                result2.OcrItem = ocrItem.Clone(false);
                                if (result2.OcrItem != null)
                                {
                                    result2.OcrItem.Text = userModifiedText;
                                    result2.OcrItem.ModifiedText = userModifiedText;
                                }
                            }
                            result2.CandidateSource = CandidateSource.FormatByOffset;
                            foundItems.Add(result2);
                        }
                    }

                }
                else
                {
                    var result2 = formatTester.CheckRecognitionItem(sourceText, _learningField, attachedFormatList);
                    if (result2 != null)
                    {
                        if (result2.FormatResults.Count > 0)
                        {
                            result2.OcrItem = ocrItem;
                            result2.CandidateSource = CandidateSource.Format;
                            foundItems.Add(result2);
                        }
                        else if (_recField.IsTextType())
                        {
                            // Text fields keep a candidate even when no attached format matched;
                            // the result then carries the raw text and a null internal value.
                            result2.OcrItem = ocrItem;
                            result2.CandidateSource = CandidateSource.Format;
                            foundItems.Add(result2);
                        }
                    }
                }
            }

            if (foundItems.Count > 0)
            {
                IEnumerable<StandardFormatMatchResult> orderedData;
                switch (_config.ValueCandidateSortOrder)
                {
                    // SortByArea puts the candidate with the largest GetArea first,
                    // SortByAreaAscending the smallest.
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.SortByArea:
                        orderedData = foundItems.OrderByDescending(v => v.OcrItem.Region.GetArea());
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.SortByAreaAscending:
                        orderedData = foundItems.OrderBy(v => v.OcrItem.Region.GetArea());
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthDescending:
                        orderedData = foundItems.OrderByDescending(v => v.OcrItem.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestFirstThenWidthAscending:
                        orderedData = foundItems.OrderBy(v => v.OcrItem.Region.Width);
                        break;
                    case LearningParameterConfiguration.LearningValueSearchSortOrder.BestMatchCandidateAsFirst:

                        orderedData = foundItems.OrderBy(v => v.OcrItem.Region.Deviation(adjustedFieldRegion));
                        break;
                    default:
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                            string.Format("ValueCandidateSortOrder {0} not set!",
                                _config.ValueCandidateSortOrder));
                        orderedData =  foundItems;
                        break;
                }

                foreach (var formatMatchResult in orderedData)
                {
                    try
                    {
                        if ((_config.DoFittingCheck &&
                         _learningValueRegionCheck.CheckFitting(adjustedFieldRegion, formatMatchResult.OcrItem, _recField, _valueList, _reader,
                             _learningField, _config)) || !_config.DoFittingCheck)
                        {
                            // The stored candidate source is cast back to this class's enum to
                            // choose the result builder.
                            var candidateSrc = (CandidateSource)(formatMatchResult.CandidateSource);
                            var recogSource = _learningField.TableType.ConvertToRecognitionSource();
                            result = new RecognitionResult(recogSource, _recField.Id,
                                _recField.Name, _recField.InternalName);
                            result.ValueType = _recField.GetValueType();

                            switch (candidateSrc)
                            {
                                case CandidateSource.Format:
                                    result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                    result.LinkedOcrItem = formatMatchResult.OcrItem;
                                    result.Text = formatMatchResult.OcrItem.Text;
                                    result.Region = formatMatchResult.OcrItem.Region;
                                    result.FormatConflict = formatMatchResult.HasFormatConflict;
                                    result.MatchedFormats =
                                        formatMatchResult.FormatResults.Select(c => c.Format.Id).ToList
                                            ();
                                    // Without a format conflict the first format result supplies
                                    // internal value and formatted text, and a warning marks rules
                                    // where several formats matched; with a conflict or no format
                                    // result the raw text is kept and the internal value is null.
                                    if (!result.FormatConflict && formatMatchResult.FormatResults.Any())
                                    {
                                        if (formatMatchResult.FormatResults.Any())
                                        {
                                            var fr = formatMatchResult.FormatResults[0];
                                            result.InternalValue = fr.InternalResult;
                                            if (formatMatchResult.FormatResults.Count > 1)
                                            {
                                                _log.Warn(String.Format(
                                                    "More than one Format for {0} and Rule #{1} detected",
                                                    _recField.InternalName, _learningField.Id));
                                            }
                                            result.Text = fr.FormattedText;

                                        }
                                        else
                                        {
                                            if (_recField.IsTextType())
                                            {
                                                result.InternalValue = result.Text;
                                            }
                                            else
                                            {
                                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                                    "Format passt nicht!");
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                            "Trainiertes Format trifft nicht eindeutig?!");
                                        result.InternalValue = null;
                                    }
                                    result.RecognitionType = RecognitionType.Fix;
                                    result.Page = _reader.Page;
                                    result.SetLearningRelatedId(_learningField.Id);
                                    result.OriginalText = formatMatchResult.OcrItem.Text;
                                    result.LinkedKeywordItem = _keywordItem;
                                    if (_keywordItem != null)
                                    {
                                        result.Keyword = _keywordItem.Text;
                                        result.KeywordRegion = _keywordItem.Region;
                                    }
                                    result.RecognitionDate = DateTime.Now;
                                    result.ValidAfterMerge = true;
                                    result.ValidBeforeMerge = true;
                                    result.Exported = false;
                                    break;
                                case CandidateSource.FormatByOffset:

                                    result.Validity = new ValidityContainer(ValidityState.FixedValue);
                                    result.LinkedOcrItem = formatMatchResult.OcrItem;
                                    // InputText is used unless a format result supplies formatted
                                    // text below; OriginalText also takes InputText, not the
                                    // item's text.
                                    result.Text = formatMatchResult.InputText;

                                    result.FormatConflict = formatMatchResult.HasFormatConflict;
                                    result.MatchedFormats =
                                        formatMatchResult.FormatResults.Select(c => c.Format.Id).ToList
                                            ();
                                    if (!result.FormatConflict && formatMatchResult.FormatResults.Any())
                                    {
                                        if (formatMatchResult.FormatResults.Any())
                                        {
                                            var fr = formatMatchResult.FormatResults[0];
                                            result.InternalValue = fr.InternalResult;
                                            if (formatMatchResult.FormatResults.Count > 1)
                                            {
                                                _log.Warn(String.Format(
                                                    "More than one Format for {0} and Rule #{1} detected",
                                                    _recField.InternalName, _learningField.Id));
                                            }
                                            result.Text = fr.FormattedText;

                                        }
                                        else
                                        {
                                            if (_recField.IsTextType())
                                            {
                                                result.InternalValue = result.Text;
                                            }
                                            else
                                            {
                                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                                    "Format passt nicht!");
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                            "Trainiertes Format trifft nicht eindeutig?!");
                                        result.InternalValue = null;
                                    }
                                    result.Region = formatMatchResult.OcrItem.Region;
                                    result.RecognitionType = RecognitionType.Fix;
                                    result.Page = _reader.Page;
                                    result.SetLearningRelatedId(_learningField.Id);
                                    result.OriginalText = formatMatchResult.InputText;
                                    result.LinkedKeywordItem = _keywordItem;
                                    if (_keywordItem != null)
                                    {
                                        result.Keyword = _keywordItem.Text;
                                        result.KeywordRegion = _keywordItem.Region;
                                    }
                                    result.RecognitionDate = DateTime.Now;
                                    result.ValidAfterMerge = true;
                                    result.ValidBeforeMerge = true;
                                    result.Exported = false;
                                    break;
                                default:
                                    throw new InvalidOperationException("Unknown Error");
                            }
                            // The first accepted candidate ends the loop.
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure for one candidate is logged and the next candidate is tried.
                        _log.Error(e);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Strips leading '^' and trailing '$' and turns "$|^" between alternatives into '|', so an
        /// anchored trained pattern can match inside a longer text, then reports whether any match
        /// starts exactly at startPosition. "^ab$|^cd$" becomes "ab|cd", and on text "x cd" with
        /// start 2 the result is true.
        /// </summary>
        private bool MatchRegex(string regex, string value, int startPosition)
        {
            regex = regex.TrimStart('^');

            regex = regex.TrimEnd('$');
            regex = Regex.Replace(regex, "\\$\\|\\^", "|");

            var matches = Regex.Matches(value, regex);

            foreach (Match match in matches)
            {
                if (match.Success)
                    if (match.Index == startPosition) return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same pattern rewriting as MatchRegex and returns the first match beginning at
        /// startPosition, or null when none does.
        /// </summary>
        private string GetRegexValue(string regex, string checkValue, int startPosition)
        {
            string result = null ;
            regex = regex.TrimStart('^');

            regex = regex.TrimEnd('$');
            regex = Regex.Replace(regex, "\\$\\|\\^", "|");

            var matches = Regex.Matches(checkValue, regex);

            foreach (Match match in matches)
            {
                if (match.Index == startPosition)
                {

                    result = match.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs an OCR item with the value text and the internal value found for it (a value row,
        /// the text, or null); equality over all three lets Distinct drop repeated entries.
        /// </summary>
        private class ListResult
        {
            private readonly OcrItem _ocrItem;
            private readonly string _value;
            private object _internalValue;

            public ListResult(OcrItem ocrItem, string value, object internalValue)
            {
                if (ocrItem == null) throw new ArgumentNullException("ocrItem");
                _ocrItem = ocrItem;
                _value = value;
                _internalValue = internalValue;
            }

            public OcrItem Item
            {
                get { return _ocrItem; }
            }

            public string Value
            {
                get { return _value; }
            }

            /// <summary>
            /// Settable so regex-list results can take their text as internal value after creation.
            /// </summary>
            public object InternalValue
            {
                get { return _internalValue; }
                set { _internalValue = value; }
            }

            /// <summary>
            /// Sorting and deviation use the region of the underlying OCR item.
            /// </summary>
            public Rectangle Region
            {
                get { return _ocrItem.Region; }
            }

            public override string ToString()
            {
               return String.Format("Value: {0}, Item: {1}", _value, _ocrItem);
            }


            /// <summary>
            /// Items, values and internal values are compared with their own Equals; the same
            /// instance compares equal at once.
            /// </summary>
            public bool Equals(ListResult other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;
                return Equals(other._ocrItem, _ocrItem) && Equals(other._value, _value) && Equals(other._internalValue, _internalValue);
            }

            /// <summary>
            /// Only objects of exactly this type can compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != typeof(ListResult)) return false;
                return Equals((ListResult)obj);
            }

            /// <summary>
            /// Combines the three hashes with multiplier 397 in an unchecked block, so overflow
            /// wraps instead of throwing; null parts contribute 0, matching Equals.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    int result = (_ocrItem != null ? _ocrItem.GetHashCode() : 0);
                    result = (result * 397) ^ (_value != null ? _value.GetHashCode() : 0);
                    result = (result * 397) ^ (_internalValue != null ? _internalValue.GetHashCode() : 0);
                    return result;
                }
            }
        }
    }


}
