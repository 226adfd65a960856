/*
 * Maps each FieldType to a new IFieldValidator and uses that validator to pick one OCR item from a
 * page region. The five factory methods differ only in a few cases. The overloads taking
 * usePreCorrection attach a pre-correction step to some validators when it is true, and the
 * learning factory swaps in learning or extended validators and also handles DocumentType. The
 * line-item factories build ValidationArticleNo for article numbers, where the others build
 * ValidationInvoiceNo. FindItem builds the plain validator for the requested field type, reads the
 * items inside a rectangle, drops items matching the bad regexes, keeps only those the validator
 * accepts and picks one by the requested sorting rule. Every factory call returns a fresh
 * instance, so no validator state is shared between calls.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.Recognition.PreCorrectionProvider;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.Recognition.Recognition.FieldValidator;
using ValidationBankCode = valreza.Recognition.Recognition.FieldValidator.ValidationBankCode;

namespace valreza.Recognition
{
    public static partial class Extensions
    {
        #region GetFieldValidator
        /// <summary>
        /// Line-item counterpart of GetFieldValidator(fieldType, usePreCorrection), identical
        /// except that ArticleNumber yields ValidationArticleNo instead of ValidationInvoiceNo.
        /// When usePreCorrection is false, the Amount, Date and Street validators get a null
        /// preCorrection.
        /// </summary>
        public static IFieldValidator GetFieldValidatorLineItems(this FieldType fieldType, bool usePreCorrection)
        {
            switch (fieldType)
            {
                // Only Amount, Date and Street react to usePreCorrection in this factory; every
                // other case builds its validator without setting preCorrection.
                case FieldType.Amount:
                    return new ValidationAmount { preCorrection = usePreCorrection ? new Recognition.PreCorrectionProvider.NormalizeAmount() : null };
                case FieldType.AccountNumber:
                    return new ValidationAccountNumber();
                case FieldType.BankCode:
                    return new ValidationBankCode();
                case FieldType.City:
                    return new ValidationCity();
                case FieldType.Company:
                    return new ValidationCompany();
                case FieldType.Date:
                    // Date gets a SimpleCorrections pre-correction with the same Replaces rule
                    // string that GetFieldValidator uses; the learning factory passes a longer
                    // rule string.
                    return new ValbeNor.Recognition.FieldValidator.ValidationDate { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = ",=.| =|:=." } : null };
                case FieldType.Email:
                    return new ValidationEmail();
                case FieldType.PoNumber:
                    return new ValidationPONumber();
                case FieldType.Sentence:
                    return new ValidationShortSentence();
                case FieldType.Street:
                    // Street is the third and last case here that honours usePreCorrection.
                    return new ValidationStreet { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = "" } : null };
                case FieldType.TelNo:
                    return new ValidationPhoneFax();
                case FieldType.Zip:
                    return new ValidationZipCode();
                case FieldType.Number:
                    return new ValidationNumber();
                case FieldType.ArticleNumber:
                    return new ValbeNor.Recognition.FieldValidator.ValidationArticleNo();
                case FieldType.Character:
                    return new ValidationAnyCharacter();
                // Field types without a case, such as DocumentType in this factory, return null,
                // so callers must check for null before use, as FindItem does.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Validator factory for non-line-item fields; its pre-correction rules match the line-item
        /// factory above, and only the ArticleNumber mapping differs.
        /// </summary>
        public static IFieldValidator GetFieldValidator(this FieldType fieldType, bool usePreCorrection)
        {
            switch (fieldType)
            {
                case FieldType.Amount:
                    return new ValidationAmount { preCorrection = usePreCorrection ? new Recognition.PreCorrectionProvider.NormalizeAmount() : null };
                case FieldType.AccountNumber:
                    return new ValidationAccountNumber();
                case FieldType.BankCode:
                    return new ValidationBankCode();
                case FieldType.City:
                    return new ValidationCity();
                case FieldType.Company:
                    return new ValidationCompany();
                case FieldType.Date:
                    return new ValbeNor.Recognition.FieldValidator.ValidationDate { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = ",=.| =|:=." } : null };
                case FieldType.Email:
                    return new ValidationEmail();
                case FieldType.PoNumber:
                    return new ValidationPONumber();
                case FieldType.Sentence:
                    return new ValidationShortSentence();
                case FieldType.Street:
                    return new ValidationStreet { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = "" } : null };
                case FieldType.TelNo:
                    return new ValidationPhoneFax();
                case FieldType.Zip:
                    return new ValidationZipCode();
                case FieldType.Number:
                    return new ValidationNumber();
                case FieldType.ArticleNumber:
                    // Article numbers are checked with ValidationInvoiceNo here, not
                    // ValidationArticleNo as in the line-item factories.
                    return new ValbeNor.Recognition.FieldValidator.ValidationInvoiceNo();
                case FieldType.Character:
                    return new ValidationAnyCharacter();
                default:
                    return null;
            }
        }

        /// <summary>
        /// retuns a different validator instance of the recognition validatorc class that is optimized for active learning
        /// </summary>
        public static IFieldValidator GetLearningFieldValidator(this FieldType fieldType, bool usePreCorrection)
        {
            // Differs from GetFieldValidator in four cases: Date uses a longer correction rule
            // string, Street uses ValidationStreetLearning, Number uses ValidationNumberExtended
            // with its own optional pre-correction, and DocumentType is supported.
            switch (fieldType)
            {
                case FieldType.Amount:
                    return new ValidationAmount { preCorrection = usePreCorrection ? new Recognition.PreCorrectionProvider.NormalizeAmount() : null };
                case FieldType.AccountNumber:
                    return new ValidationAccountNumber();
                case FieldType.BankCode:
                    return new ValidationBankCode();
                case FieldType.City:
                    return new ValidationCity();
                case FieldType.Company:
                    return new ValidationCompany();
                case FieldType.Date:
                    // The Replaces rule string here is longer than the one used for Date by the
                    // non-learning factories.
                    return new ValbeNor.Recognition.FieldValidator.ValidationDate { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = ",=.| =|:=.|;=." } : null };
                case FieldType.Email:
                    return new ValidationEmail();
                case FieldType.PoNumber:
                    return new ValidationPONumber();
                case FieldType.Sentence:
                    return new ValidationShortSentence();
                case FieldType.Street:
                    // Swaps ValidationStreet for ValidationStreetLearning but keeps the same
                    // optional pre-correction.
                    return new ValidationStreetLearning { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = "" } : null };
                case FieldType.TelNo:
                    return new ValidationPhoneFax();
                case FieldType.Zip:
                    return new ValidationZipCode();
                case FieldType.Number:
                    // Number gets a pre-correction only in this factory; the other factories build
                    // a plain ValidationNumber with none.
                    return new ValidationNumberExtended { preCorrection = usePreCorrection ? new SimpleCorrections { Replaces = " =.|:=" } : null };
                case FieldType.ArticleNumber:
                    return new ValbeNor.Recognition.FieldValidator.ValidationInvoiceNo();
                case FieldType.Character:
                    return new ValidationAnyCharacter();
                case FieldType.DocumentType:
                    // DocumentType is handled only by this factory and reuses ValidationInvoiceNo,
                    // the same validator type as ArticleNumber.
                    return new ValbeNor.Recognition.FieldValidator.ValidationInvoiceNo();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Overload without the pre-correction flag: builds the same validator types as the
        /// line-item overload above but never assigns preCorrection, leaving each validator's own
        /// default in place.
        /// </summary>
        public static IFieldValidator GetFieldValidatorLineItems(this FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Amount:
                    return new ValidationAmount();
                case FieldType.AccountNumber:
                    return new ValidationAccountNumber();
                case FieldType.BankCode:
                    return new ValidationBankCode();
                case FieldType.City:
                    return new ValidationCity();
                case FieldType.Company:
                    return new ValidationCompany();
                case FieldType.Date:
                    return new ValbeNor.Recognition.FieldValidator.ValidationDate();
                case FieldType.Email:
                    return new ValidationEmail();
                case FieldType.PoNumber:
                    return new ValidationPONumber();
                case FieldType.Sentence:
                    return new ValidationShortSentence();
                case FieldType.Street:
                    return new ValidationStreet();
                case FieldType.TelNo:
                    return new ValidationPhoneFax();
                case FieldType.Zip:
                    return new ValidationZipCode();
                case FieldType.Number:
                    return new ValidationNumber();
                case FieldType.ArticleNumber:
                    return new ValbeNor.Recognition.FieldValidator.ValidationArticleNo();
                case FieldType.Character:
                    return new ValidationAnyCharacter();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Overload used by FindItem; builds the non-line-item validator set without assigning
        /// preCorrection.
        /// </summary>
        public static IFieldValidator GetFieldValidator(this FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Amount:
                    return new ValidationAmount();
                case FieldType.AccountNumber:
                    return new ValidationAccountNumber();
                case FieldType.BankCode:
                    return new ValidationBankCode();
                case FieldType.City:
                    return new ValidationCity();
                case FieldType.Company:
                    return new ValidationCompany();
                case FieldType.Date:
                    return new ValbeNor.Recognition.FieldValidator.ValidationDate();
                case FieldType.Email:
                    return new ValidationEmail();
                case FieldType.PoNumber:
                    return new ValidationPONumber();
                case FieldType.Sentence:
                    return new ValidationShortSentence();
                case FieldType.Street:
                    return new ValidationStreet();
                case FieldType.TelNo:
                    return new ValidationPhoneFax();
                case FieldType.Zip:
                    return new ValidationZipCode();
                case FieldType.Number:
                    return new ValidationNumber();
                case FieldType.ArticleNumber:
                    return new ValbeNor.Recognition.FieldValidator.ValidationInvoiceNo();
                case FieldType.Character:
                    return new ValidationAnyCharacter();
                default:
                    return null;
            }
        }

        #endregion

        #region Filter extensions
        /// <summary>
        /// Returns one OCR item from region that the field type's validator accepts, chosen by the
        /// sorting rule, or null when nothing qualifies. Throughout, an item counts as accepted
        /// when validator.Validate returns a non-null result.
        /// </summary>
        public static OcrItem FindItem(this SinglePageResultReader reader, FieldType fieldType, Rectangle region, WordType wordType, SortingType sorting, TextType textType, string[] badRegexes)
        {
            // Uses the plain validator set, so ArticleNumber is checked with ValidationInvoiceNo
            // in this search.
            var validator = fieldType.GetFieldValidator();
            // Amount is the only field type whose validator gets a pre-correction here:
            // AmountCorrections replaces whatever the factory left in PreCorrection.
            if (fieldType == FieldType.Amount)
            {
                validator.PreCorrection = AmountCorrections;
            }
            // Field types the factory does not handle yield a null validator and fall through to
            // the final null return.
            if (validator != null)
            {
                // The wordType is converted with ToWordType before the region query; a null or
                // empty result also ends in null.
                OcrItem[] checkItems = reader.GetItemsAtRectangle(region, wordType.ToWordType());
                if (checkItems != null && checkItems.Any())
                {
                    if (badRegexes != null)
                    {
                        // Items for which Text.IsMatch(badRegexes) is true are removed before
                        // validation, so such a text is never returned even if the validator would
                        // accept it.
                        checkItems = checkItems.Where(v => !v.Text.IsMatch(badRegexes)).ToArray();
                    }
                    // Each sorting case builds a deferred LINQ query, so Validate runs again over
                    // the items each time the query is enumerated, for example by Any and then by
                    // Max.
                    IEnumerable<OcrItem> items = null;
                    switch (sorting)
                    {
                        case SortingType.BottomMost:
                            // The three text-type branches build the same query, so any one of the
                            // CleanText, Text or LookEx flags gives the same result; if none is
                            // set, items stays null and the case breaks to the null return.
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            else if ((textType & TextType.Text) == TextType.Text)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            else if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            if (items != null && items.Any())
                            {
                                // The line number is taken from the validated items only, so the
                                // last line always holds at least one validated item.
                                int highestLine = items.Max(x => x.Line);
                                return items.FirstOrDefault(c => c.Line == highestLine);
                            }
                            break;
                        // Ordering is descending by width, so the first element is the widest
                        // valid item. For example, with widths 40 and 120 the 120-wide item is
                        // returned.
                        case SortingType.MaxWidth:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Width);
                            }
                            else if ((textType & TextType.Text) == TextType.Text)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Width);
                            }
                            else if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Width);
                            }
                            if (items != null && items.Any())
                            {
                                // OrderByDescending is a stable sort, so when two items share the
                                // greatest width, the one the reader returned first wins.
                                return items.ElementAt(0);
                            }
                            break;
                        // Mirrors BottomMost but uses the lowest line number.
                        case SortingType.TopMost:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            else if ((textType & TextType.Text) == TextType.Text)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            else if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderBy(v => v.Region.Width);
                            }
                            if (items != null && items.Any())
                            {
                                // As with BottomMost, the first line comes from the validated items
                                // only, so it always holds at least one validated item.
                                int lowestLine = items.Min(x => x.Line);
                                return items.FirstOrDefault(c => c.Line == lowestLine);
                            }
                            break;
                        // FirstHit skips sorting and returns the first accepted item in the order
                        // GetItemsAtRectangle produced, or null when none is accepted.
                        case SortingType.FirstHit:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                return checkItems.FirstOrDefault(c => validator.Validate(c) != null);
                            }
                            if ((textType & TextType.Text) == TextType.Text)
                            {
                                return checkItems.FirstOrDefault(c => validator.Validate(c) != null);
                            }
                            if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                return checkItems.FirstOrDefault(c => validator.Validate(c) != null);
                            }
                            // Reached only when none of the three text-type flags is set.
                            break;
                        // Orders accepted items by the right edge of their region, largest first,
                        // so the item reaching furthest right wins. For example, right edges of
                        // 300 and 450 give the item at 450.
                        case SortingType.MaxRight:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Right);
                            }
                            else if ((textType & TextType.Text) == TextType.Text)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Right);
                            }
                            else if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                items = checkItems.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Right);
                            }
                            if (items != null && items.Any())
                            {
                                return items.ElementAt(0);
                            }
                            break;
                    }
                }
            }
            // Reached when there is no validator, the region holds no items, no item passes
            // validation, or no text-type flag is set.
            return null;
        }

        /// <summary>
        /// Convenience overload with no bad-regex filter. By default it queries short word groups,
        /// picks the widest accepted item and allows all three text-type flags.
        /// </summary>
        public static OcrItem FindItem(this SinglePageResultReader reader, FieldType fieldType, Rectangle region, WordType wordType = WordType.ShortGroup, SortingType sorting = SortingType.MaxWidth, TextType textType = TextType.CleanText | TextType.Text | TextType.LookEx)
        {
            return FindItem(reader, fieldType, region, wordType, sorting, textType, badRegexes: null);
        }
        #endregion
    }
}
