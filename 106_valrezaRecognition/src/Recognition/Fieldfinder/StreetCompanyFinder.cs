/*
 * Finds bill company, street, phone and fax words on one OCR page by comparing them with two lists
 * of street/company combinations. Each hit is added to the shared results as a ScriptResult with
 * confidence 100. FindStreetCompany stores both lists and the zip, city and street OCR items
 * already recognized for the given suffix, runs one search strategy chosen by that suffix, and
 * always finishes with the phone/fax search. Each Find* matcher first tries exact matches in the
 * leading entries of the main list, then fuzzy matches across the whole quick list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Recognition.Recognition.Regions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Regions;
using StreetCompanyCombination = valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.StreetCompanyCombination;



namespace valreza.Recognition.Recognition.Fieldfinder
{
    class StreetCompanyFinder : RecognitionObjectBase
    {

        AroundField aroundField = new AroundField();
        LeftFromField leftFromField = new LeftFromField();
        ManualRegion manualRegion = new ManualRegion();
        HorizontalLayer horizontalLayer = new HorizontalLayer();
        AboveAndOnLine aboveOnLine = new AboveAndOnLine();

       

        /// <summary>
        /// Suffix-1 strategy, anchored on the recognized address. It looks for a street in the
        /// LeftFromField region of the zip item, then for a company in the LeftFromField region of
        /// the street, then in its AboveField region. It returns true only when a company is found;
        /// a street hit alone is recorded but still yields false.
        /// </summary>
        private bool FindFieldsOverRec(string nameSuffix)
        {
            SinglePageResultReader result = ocrResults.GetPage(Page);
            // Without OCR data for this page nothing is searched and no results are added.
            if (result == null)
                return false;
            if (Testmode)
            {
                AddDetail("Versuche über Empfänger zu erkennen.");
            }
            
            
            
                // Stays empty when there is no zip item, which skips the street search below.
                Rectangle region = Rectangle.Empty;
                if (zipItem != null)
                {
                     region = LeftFromField.CreateRectangle(zipItem, 45, 2);
                    if (Testmode)
                    {
                        AddDetail("Region erstellt", region);
                    }
                }
                if (region != Rectangle.Empty)
                {
                    OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
                    OcrItem streetItem = FindStreet(items);
                    if (streetItem != null)
                    {
                        CreateStreetResult(nameSuffix, streetItem);
                        // Stored in the field so that the company searches below anchor on this
                        // street. Without a hit, the street read from existing results, if any, is
                        // kept.
                        this.streetItem = streetItem;
                    }

                }

                // With no street item, region still holds the zip region when one was built, so
                // the company search below then runs in that same region.
                if (this.streetItem != null)
                {
                     region = LeftFromField.CreateRectangle(this.streetItem, 45, 2);
                    if (Testmode)
                    {
                        AddDetail("Region erstellt", region);
                    }
                }
                if (region != Rectangle.Empty)
                {
                    OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
                    OcrItem companyItem = FindCompany(items);
                    if (companyItem != null)
                    {
                        CreateCompanyResult(nameSuffix, companyItem);
                        return true;
                    }
                }

                // Second try, reached only when the first region gave no company: the AboveField
                // region of the street.
                if (this.streetItem != null)
                {
                     region = AboveField.CreateRectangle(this.streetItem, 15, 5);
                    if (Testmode)
                    {
                        AddDetail("Region erstellt", region);
                    }
                    OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
                    OcrItem companyItem = FindCompany(items);
                    if (companyItem != null)
                    {
                        CreateCompanyResult(nameSuffix, companyItem);
                        return true;
                    }
                }


            return false;
        }

        /// <summary>
        /// Set by FindStreetCompany before any search. The matchers read Count directly, so calling
        /// one while these are null throws once it is given non-null items.
        /// </summary>
        List<StreetCompanyCombination> dbCombinations = null;
        List<StreetCompanyCombination> quickDbCombinations = null;
        OcrItem zipItem = null;
        OcrItem cityItem = null;
        OcrItem streetItem = null;
        public StreetCompanyFinder()
        { }
        /// <summary>
        /// Returns an OCR word longer than five characters that matches a street. The exact pass
        /// requires CleanText to equal the street of one of the first 501 main-list entries
        /// (indices 0 to 500), tried in list order. The fuzzy pass compares every quick-list street
        /// with IsSimilar at 74, but only against words whose length differs from it by at most 9.
        /// </summary>
        OcrItem FindStreet(IEnumerable<OcrItem> items)
        {
            if (items != null)
            {
                // Widest first, so when several words match the same entry the widest one wins;
                // list order still decides between entries.
                var ordered = items.Where(c => c.Text.Length > 5).OrderByDescending(c => c.Region.Width);

                for (int count = 0; count < dbCombinations.Count; count++)
                {
                    if (count == 501)
                        break;
                    StreetCompanyCombination combination = dbCombinations[count];
                    var first = ordered.FirstOrDefault(c => c.CleanText == combination.Street);
                    if (first != null)
                    {
                        return first;
                    }
                }

                for (int count = 0; count < quickDbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = quickDbCombinations[count];
                    foreach (var item in ordered)
                    {
                        // Both differences must stay below 10, so the lengths may be at most 9
                        // apart. For example, a 12-character word is compared with streets of 3 to
                        // 21 characters, but not with one of 22.
                        if ((item.Text.Length - combination.Street.Length) < 10 && (combination.Street.Length - item.Text.Length) < 10)
                        {
                            if ((item.Text.IsSimilar(combination.Street, 74, AF.Common.Recognition.FieldType.Street)))
                            {
                                return item;
                            }
                        }
                    }

                }
            }

            return null;
        }
        /// <summary>
        /// Runs the same two passes as FindStreet for companies, over words longer than two
        /// characters. The exact pass upper-cases the word's Text, not CleanText, and compares it
        /// with the company as stored. Because the limit is checked after the comparison, it covers
        /// indices 0 to 501, which is 502 entries. The fuzzy pass scores with CompanyComparer,
        /// passing the trimmed city text or an empty string when no city item was found, and
        /// accepts scores above 74.
        /// </summary>
        OcrItem FindCompany(IEnumerable<OcrItem> items)
        {
            if (items != null)
            {
                string city = "";
                if (cityItem != null)
                {
                    city = cityItem.Text.TrimSpecialChars();
                }

                var ordered = items.Where(c => c.Text.Length > 2).OrderByDescending(c => c.Region.Width);

                for (int count = 0; count < dbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = dbCombinations[count];
                    var first = ordered.FirstOrDefault(c => c.Text.ToUpper() == combination.Company);
                    if (first != null)
                    {
                        return first;
                    }
                    if (count == 501)
                        break;
                }

                for (int count = 0; count < quickDbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = quickDbCombinations[count];
                    foreach (var item in ordered)
                    {
                        if ((item.Text.Length - combination.Company.Length) < 10 && (combination.Company.Length - item.Text.Length) < 10)
                        {
                            if ((FuzzyAddressChecker.CompanyComparer.GetMatchingQuote(item.Text, combination.Company, city) > 74))
                            {
                                return item;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fax counterpart of FindCompany. Entries without a fax number are skipped, and the exact
        /// pass compares upper-cased CleanText over up to 502 main-list entries. The fuzzy pass
        /// uses PhoneFaxComparer with the same nine-character length window and accepts a score
        /// above 74.
        /// </summary>
        OcrItem FindFax(IEnumerable<OcrItem> items)
        {
            if (items != null)
            {
                var ordered = items.Where(c => c.Text.Length > 5).OrderByDescending(c => c.Region.Width);

                for (int count = 0; count < dbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = dbCombinations[count];

                    if (!string.IsNullOrEmpty(combination.Fax))
                    {
                        var first = ordered.FirstOrDefault(c => c.CleanText.ToUpper() == combination.Fax);
                        if (first != null)
                        {
                            return first;
                        }
                    }
                    if (count == 501)
                        break;
                }

                for (int count = 0; count < quickDbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = quickDbCombinations[count];
                    if (!string.IsNullOrEmpty(combination.Fax))
                    {
                        foreach (var item in ordered)
                        {
                            if ((item.Text.Length - combination.Fax.Length) < 10 && (combination.Fax.Length - item.Text.Length) < 10)
                            {
                                if (FuzzyAddressChecker.PhoneFaxComparer.GetMatchingQuote(item.CleanText, combination.Fax, 75) > 74)
                                {
                                    return item;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same as FindFax, but uses the phone number of each combination.
        /// </summary>
        OcrItem FindPhone(IEnumerable<OcrItem> items)
        {
            if (items != null)
            {
                var ordered = items.Where(c => c.Text.Length > 5).OrderByDescending(c => c.Region.Width);

                for (int count = 0; count < dbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = dbCombinations[count];
                    if (!string.IsNullOrEmpty(combination.Phone))
                    {
                        var first = ordered.FirstOrDefault(c => c.CleanText.ToUpper() == combination.Phone);
                        if (first != null)
                        {
                            return first;
                        }
                    }
                    if (count == 501)
                        break;
                }

                for (int count = 0; count < quickDbCombinations.Count; count++)
                {
                    StreetCompanyCombination combination = quickDbCombinations[count];
                    if (!string.IsNullOrEmpty(combination.Phone))
                    {
                        foreach (var item in ordered)
                        {
                            if ((item.Text.Length - combination.Phone.Length) < 10 && (combination.Phone.Length - item.Text.Length) < 10)
                            {
                                if (FuzzyAddressChecker.PhoneFaxComparer.GetMatchingQuote(item.CleanText, combination.Phone, 75) > 74)
                                {
                                    return item;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Suffix-2 strategy: searches the filtered words of the page band from 0 to 25 for a
        /// company and a street independently. Each hit is recorded on its own, but true needs
        /// both. The locals shadow the streetItem field, which is left untouched.
        /// </summary>
        private bool FindFieldsHeader(string nameSuffix)
        {
            SinglePageResultReader result = ocrResults.GetPage(Page);
            if (result == null)
                return false;
            OcrItem streetItem = null;
            OcrItem companyItem = null;
            var region = HorizontalLayer.CreateRegion(0, 25, result);
            OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
            items = GetUsefulItems(items);
            companyItem = FindCompany(items);
            if (companyItem != null)
            {
                CreateCompanyResult(nameSuffix, companyItem);
            }
            streetItem = FindStreet(items);
            if (streetItem != null)
            {
                CreateStreetResult(nameSuffix, streetItem);
            }
            if (streetItem != null && companyItem != null)
            {
                return true;
            }
          
            return false;
        }

        /// <summary>
        /// Removes words unlikely to be company or street text. It drops anything of two characters
        /// or fewer, anything with three digits in a row, and anything matching the banking,
        /// contact, web or register keywords or a two-character token ending in punctuation.
        /// Patterns match anywhere and ignore case, so 'Kontoauszug' and 'DE123' are dropped, and
        /// 'ust' removes every word containing those letters. Null input gives null, which the
        /// matchers accept.
        /// </summary>
        public OcrItem[] GetUsefulItems(IEnumerable<OcrItem> items)
        {
            if (items != null)
            {
                string filter = @"\d{3}|konto|swift|iban|kto|blz|http|www|ust|fax|te.ef.n|hrb|idnr|bank(.*)?\:|e.?mail|i(nter)?net\:|vorsitz|^.{2}[,.:;]$";
                var filtered = items.Where(v => !Regex.IsMatch(v.Text, filter, RegexOptions.IgnoreCase) && v.Text.Length > 2);
                return filtered.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Suffix-3 strategy: searches the band from 85 to 100 first. Unless both were found there,
        /// it then searches the band from 0 to 25 for whichever of company and street is still
        /// missing. A company from one band and a street from the other can be recorded together,
        /// and true needs both.
        /// </summary>
        private bool FindFieldsFooter(string nameSuffix)
        {
            SinglePageResultReader result = ocrResults.GetPage(Page);
            if (result == null)
                return false;
            OcrItem streetItem = null;
            OcrItem companyItem = null;
            var region = HorizontalLayer.CreateRegion(85, 100, result);
            OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());

            items = GetUsefulItems(items);
            companyItem = FindCompany(items);
            if (companyItem != null)
            {
                CreateCompanyResult(nameSuffix, companyItem);
            }
            streetItem = FindStreet(items);
            if (streetItem != null)
            {
                CreateStreetResult(nameSuffix, streetItem);
            }
            if (streetItem != null && companyItem != null)
            {
                return true;
            }
            else
            {
                region = HorizontalLayer.CreateRegion(0, 25, result);
                 items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
                items = GetUsefulItems(items);
                if (companyItem == null)
                {
                    companyItem = FindCompany(items);
                    if (companyItem != null)
                    {
                        CreateCompanyResult(nameSuffix, companyItem);
                    }
                }
                if (streetItem == null)
                {
                    streetItem = FindStreet(items);
                    if (streetItem != null)
                    {
                        CreateStreetResult(nameSuffix, streetItem);
                    }
                }
                if (streetItem != null && companyItem != null)
                {
                    return true;
                }
            }

            return false;
        }


        private bool FindPhoneFax()
        {
            SinglePageResultReader result = ocrResults.GetPage(Page);
            if (result == null)
                return false;

            // If both numbers are already script results on this page, for instance from an
            // earlier call with another suffix, the search is skipped and false is returned.
            var faxResult = _results.GetResult("BillFaxNo", Page);
            var phoneResult = _results.GetResult("BillPhoneNo", Page);
            if (phoneResult !=null && faxResult !=null && faxResult.RecognitionType == RecognitionType.ScriptResult && phoneResult.RecognitionType == RecognitionType.ScriptResult)
            {
                return false;
            }

            OcrItem faxItem = null;
            OcrItem phoneItem = null;
            var region = HorizontalLayer.CreateRegion(85, 100, result);
            // Unlike the company search, these words are not passed through GetUsefulItems, whose
            // digit and fax patterns would drop most phone and fax numbers.
            OcrItem[] items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());

            phoneItem = FindPhone(items);
            if (phoneItem != null)
            {
                CreatePhoneResult(phoneItem);
            }
            faxItem = FindFax(items);
            if (faxItem != null)
            {
                CreateFaxResult(faxItem);
            }
            if (faxItem != null && phoneItem != null)
            {
                return true;
            }
            else
            {
                // Falls back to the band from 0 to 25, filling only the number not found in the
                // band from 85 to 100.
                region = HorizontalLayer.CreateRegion(0, 25, result);
                items = result.GetItemsAtRectangle(region, WordType.Word.ToWordType());
                if (phoneItem == null)
                {
                    phoneItem = FindPhone(items);
                    if (phoneItem != null)
                    {
                        CreatePhoneResult(phoneItem);
                    }
                }
                if (faxItem == null)
                {
                    faxItem = FindFax(items);
                    if (faxItem != null)
                    {
                        CreateFaxResult(faxItem);
                    }
                }
                if (faxItem != null && phoneItem != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Phone and fax names carry no suffix, so every call writes the same BillPhoneNo and
        /// BillFaxNo fields.
        /// </summary>
        void CreatePhoneResult(OcrItem item)
        {
            RecognitionResult result = item.ToRecognitionResult("BillPhoneNo", 100, RecognitionType.ScriptResult);
            _results.AddResult(result);
        }
        void CreateFaxResult(OcrItem item)
        {
            RecognitionResult result = item.ToRecognitionResult("BillFaxNo", 100, RecognitionType.ScriptResult);
            _results.AddResult(result);
        }

        /// <summary>
        /// Street and company names get the suffix; for example, suffix "2" gives BillStreet2 and
        /// BillCompany2.
        /// </summary>
        void CreateStreetResult(string suffix, OcrItem item)
        {
            RecognitionResult result = item.ToRecognitionResult("BillStreet" + suffix, 100, RecognitionType.ScriptResult);
            _results.AddResult(result);
        }

        void CreateCompanyResult(string suffix, OcrItem item)
        {
            RecognitionResult result = item.ToRecognitionResult("BillCompany" + suffix, 100, RecognitionType.ScriptResult);
            _results.AddResult(result);
        }

        /// <summary>
        /// Suffixes other than "1", "2" and "3" run only the phone/fax search, and the return
        /// values of the strategies are not used.
        /// </summary>
        public void FindStreetCompany(string nameSuffix, List<StreetCompanyCombination> dbCombinations, List<StreetCompanyCombination> quickCombinations)
        {
            quickDbCombinations = quickCombinations;
            this.dbCombinations = dbCombinations;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Cleared first so that items from an earlier call never carry over. They are reloaded
            // below from results named with this suffix, and a street found earlier lets the
            // suffix-1 strategy search for the company even when it finds no street itself.
            zipItem = null;
            streetItem = null;
            cityItem = null;
            var zip = _results.GetResult("BillZipCode" + nameSuffix, Page);
            if (zip != null)
            {
                zipItem = zip.LinkedOcrItem;
            }
            var city = _results.GetResult("BillCity" + nameSuffix, Page);
            if (city != null)
            {
                cityItem = city.LinkedOcrItem;
            }
            var street = _results.GetResult("BillStreet" + nameSuffix, Page);
            if (street != null)
            {
                streetItem = street.LinkedOcrItem;
            }
            if (nameSuffix == "1")
            {
                if (FindFieldsOverRec(nameSuffix))
                {

                }
            }
            else if (nameSuffix == "2")
            {
                if (FindFieldsHeader(nameSuffix))
                {

                }
            }
            else if (nameSuffix == "3")
            {
                if (FindFieldsFooter(nameSuffix))
                {

                }
            }
            FindPhoneFax();
            sw.Stop();

        }
    }
}
