/*
 * Fills the invoice doctype's "ModelNumber" field with vehicle model numbers identified from other
 * recognized fields and line items, then marks the document as done. Process initializes a
 * repository and resolves the invoice doctype into a shared field. It then gathers manufacturer,
 * VIN, registration date, vehicle types and article rows into an IdentificationInput and passes it
 * to GarsatixModelIdentification. The KBA keys in that input come from repository queries chosen
 * by which of manufacturer, VIN and registration date are present. Every helper reads the invoice
 * doctype field, so it must be resolved before input is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices;
using System.Text.RegularExpressions;
using Ninject;

namespace Garsatix
{
    [Programmability("Modellidentifikation ausführen")]
    public class PostProcessing : IPostProcessing
    {
        /// <summary>
        /// Set by HasModelNumberVirtualField; every field lookup in this class reads it, so it is
        /// only valid after that check has run.
        /// </summary>
        private Doctype _invoiceDoctype;
        /// <summary>
        /// Created anew on each Process call and shared by the input builders and the
        /// identification engine.
        /// </summary>
        private Repository _repository;
        /// <summary>
        /// Sentinel meaning "no registration date", equal to the earliest value SQL Server's
        /// datetime type accepts; GetKbasForInput treats only later dates as real.
        /// </summary>
        private readonly DateTime _sqlMinDateTime = new DateTime(1753, 1, 1);

        public void Process(RecognitionDocument document, Profile profile)
        {
            // If the repository cannot initialize for this profile, Process returns early and the
            // document is left without AllSafe set.
            _repository = new Repository();
            try
            {
                _repository.Initialize(profile);
            }
            catch (InvalidOperationException)
            {
                return;
            }

            // This call also assigns _invoiceDoctype, so it must come before
            // CreateIdentificationInput and the field lookup below.
            if (!HasModelNumberVirtualField(profile)) return;
            var input = CreateIdentificationInput(document);
            var identification = new GarsatixModelIdentification();
            identification.Initialize(_repository);
            var identifiedModels = identification.IdentifyModels(input);

            if (identifiedModels.Count > 0)
            {
                // Duplicates are removed but first-seen order is kept, so the model number listed
                // first by IdentifyModels becomes the field value and all distinct numbers become
                // alternatives. For example, models A, B, A give the value A and the alternatives
                // [A, B], with a count of 2.
                var distinctIdentifiedModelNumbers = identifiedModels.Select(v => v.ModelNumber).Distinct().ToList();
                var modelNumberField =
                    _invoiceDoctype.ActiveFields.First(v => v.Name.Equals("ModelNumber"));
                var modelNumberResult = document.GetOrCreateFinalResult(modelNumberField);
                modelNumberResult.ArchiveId = document.ArchiveId;
                modelNumberResult.InternalValue = distinctIdentifiedModelNumbers[0];
                modelNumberResult.Text = distinctIdentifiedModelNumbers[0];
                modelNumberResult.Alternatives = distinctIdentifiedModelNumbers;
                modelNumberResult.AlternativeCount = distinctIdentifiedModelNumbers.Count;
                modelNumberResult.RecognitionDate = DateTime.Now;
                modelNumberResult.FieldId = modelNumberField.Id;
                modelNumberResult.FieldName = modelNumberField.Name;
                modelNumberResult.IsFormatField = false;
                modelNumberResult.OriginalText = distinctIdentifiedModelNumbers[0];
                modelNumberResult.ProfileId = profile.Id;
                modelNumberResult.RecognitionSource = RecognitionSource.FreeForm;
            }

            // This is reached whether or not any model was identified, but only when repository
            // initialization and the doctype check have passed.
            document.AllSafe = true;
        }

        private bool HasModelNumberVirtualField(Profile profile)
        {
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var doctypes = doctypeService.GetDoctypes(profile.DoctypeIds);
            // The first doctype whose name contains "Rechnung" or "Invoice" is taken
            // (case-sensitive); with none, no identification happens.
            _invoiceDoctype = doctypes.FirstOrDefault(v => v.Name.Contains("Rechnung") || v.Name.Contains("Invoice"));
            if (_invoiceDoctype == null) return false;

            var areVirtualFieldsCorrectlySetup = _invoiceDoctype.ActiveFields.Any(v => v.Name.Equals("ModelNumber"));
            return (areVirtualFieldsCorrectlySetup);
        }

        private IdentificationInput CreateIdentificationInput(RecognitionDocument document)
        {
            var input = new IdentificationInput();
            var manufacturer = GetManufacturer(document);
            var vin = GetVin(document);
            var regDate = GetRegDate(document);
            var recognizedTypes = GetAllVehicleTypes(document);

            // The manufacturer is passed already normalized, so the KBA queries receive "VW"
            // rather than "Volkswagen".
            input.Kbas = GetKbasForInput(manufacturer ,vin, regDate);
            input.Manufacturer = manufacturer;
            input.RecognizedTypes = recognizedTypes;
            input.VotingConfig = _repository.CreateDefaultVotingConfig();
            input.ArticleNumbers = GetArticleNumbers(document);
            input.GlasLookup = _repository.GetGarsatixLookup();

            return input;
        }

        private List<IdentificationArticleInfo> GetArticleNumbers(RecognitionDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");
            var result = new List<IdentificationArticleInfo>();

            // Article numbers are matched by InternalName, descriptions by any field type named
            // "Description". Without both fields no line items are read at all.
            var articleNoField = _invoiceDoctype.ActiveFields.FirstOrDefault(v => v.InternalName == "ArticleNo");
            var descriptionField =
                _invoiceDoctype.ActiveFields.FirstOrDefault(
                    v => v.FieldTypes.Any(x => x.InternalName == "Description"));

            if (articleNoField == null || descriptionField == null) return result;

            LineItemDataTable lineItemTable = null;
            var rowCount = 0;

            //take data from table with most rows
            foreach (var table in document.DataTables)
            {
                // Only tables whose name contains "Invoice" are considered.
                if (!table.TableName.Contains("Invoice"))
                    continue; //#KSPNeT560017# wir wollen kein plausibilitätskontrolle mehr tabelle 

                // A strict comparison means a table with zero rows is never chosen. On a tie in
                // row count the earlier table is kept.
                if (table.Rows.Count > rowCount)
                {
                    rowCount = table.Rows.Count;
                    lineItemTable = table;
                }
            }

            if (lineItemTable == null) return result;

            foreach (var row in lineItemTable.Rows)
            {
                var articleNrCell = row.LinkedDataCells.FirstOrDefault(v => v.ParentColumn.FieldId == articleNoField.Id);
                var decriptionCell = row.LinkedDataCells.FirstOrDefault(v => v.ParentColumn.FieldId == descriptionField.Id);

                // A row is skipped only when both cells are missing. If one is missing, an empty
                // string stands in for its text.
                if (articleNrCell == null && decriptionCell == null) continue;

                var artNumber = articleNrCell != null ? articleNrCell.Text : "";
                var desc = decriptionCell != null ? decriptionCell.Text : "";

                var articleInfo = new IdentificationArticleInfo { ArticleNumber = artNumber, Description = desc };
                result.Add(articleInfo);
            }

            return result;
        }


        private List<string> GetAllVehicleTypes(RecognitionDocument document)
        {
            var types = new List<string>();

            var vehicleTypeField = _invoiceDoctype.ActiveFields.FirstOrDefault(v => v.Name.Equals("Fahrzeugtyp"));

            if (vehicleTypeField != null)
            {
                // Results are collected from every page in page order, so the same type recognized
                // on two pages appears twice in the list.
                foreach (var page in document.Pages)
                {
                    if (page.Value.Results.ContainsKey(vehicleTypeField.Id))
                    {
                        types.AddRange(page.Value.Results[vehicleTypeField.Id].Select(v => v.Text));
                    }
                }
            }

            return types;
        }

        private string GetManufacturer(RecognitionDocument document)
        {
            var manufacturerField =
                _invoiceDoctype.ActiveFields.FirstOrDefault(v => v.Name.Equals("Hersteller"));
            if (manufacturerField != null)
            {
                // Only the first final result carrying the manufacturer field's id is used.
                var manufacturerResult = 
                    document.Results.Select(v => v.Value).FirstOrDefault(v => v.FieldId == manufacturerField.Id);
                if (manufacturerResult != null)
                {
                    return NormalizeManufacturer(manufacturerResult.Text);
                }
            }

            return null;
        }

        private string NormalizeManufacturer(string man)
        {
            if (man == null)
                return null;
            // The comparison is case-insensitive via ToUpper, but any other value is returned with
            // its original casing.
            if (man.ToUpper().Equals("VOLKSWAGEN"))
                return "VW";
            if (man.ToUpper().Equals("ALFA ROMEO"))
                return "ALFA";
            return man;
        }

        private string GetVin(RecognitionDocument document)
        {
            var vinField =
                _invoiceDoctype.ActiveFields.FirstOrDefault(v => v.InternalName == "VIN");
            if (vinField != null)
            {
                var vinResult = 
                    document.Results.Select(v => v.Value).FirstOrDefault(v => v.FieldId == vinField.Id);
                if (vinResult != null)
                {
                    return vinResult.Text;
                }
            }

            return null;
        }

        private DateTime GetRegDate(RecognitionDocument document)
        {
            var regDateField =
                _invoiceDoctype.ActiveFields.FirstOrDefault(v => v.InternalName == "FirstLicensingDate");
            if (regDateField != null)
            {
                var regDateResult =
                    document.Results.Select(v => v.Value).FirstOrDefault(v => v.FieldId == regDateField.Id);
                // A result with no InternalValue counts as missing and falls through to the
                // sentinel date.
                if (regDateResult != null && regDateResult.InternalValue != null)
                {
                    return (DateTime) regDateResult.InternalValue;
                }
            }

            return _sqlMinDateTime;
        }

        private string GetManufacturerFromVin(string vin)
        {
            string manufacturerFromVin = null;
            // The first three characters form the WMI prefix. Each repository key is used as a
            // regular expression against it, case-insensitively. The first key that matches wins,
            // so dictionary order decides ties.
            if (!string.IsNullOrEmpty(vin) && vin.Length > 3)
            {
                var wmi = vin.Substring(0, 3);
                var manufacturersDict = _repository.GetFinManufacturers();
                foreach (var manufacturer in manufacturersDict)
                {
                    if (Regex.IsMatch(wmi, manufacturer.Key, RegexOptions.IgnoreCase))
                    {
                        manufacturerFromVin = manufacturer.Value.ToUpper();
                        break;
                    }
                }
            }
            return manufacturerFromVin;
        }

        private List<string> GetMatchingVinElement(string vin, string manufacturer, string vinManu)
        {
            var vins = new List<string>();
            if (!string.IsNullOrEmpty(vin))
            {
                // VINs of any length other than 17 yield an empty list, which removes the VIN from
                // the KBA queries below.
                if (vin.Length == 17)
                {
                    // This keeps characters 3 through 9 (zero-based), which are the seven
                    // characters after the WMI. For "ABCDEFGHJKLMNPRST" this gives "DEFGHJK".
                    vin = vin.Substring(0, 10).Substring(3);
                    // A recognized manufacturer takes priority over the one derived from the WMI.
                    if (!string.IsNullOrEmpty(manufacturer))
                        vins = _repository.GetMatchingVinElement(vin, manufacturer);
                    else if(!string.IsNullOrEmpty(vinManu))
                        vins = _repository.GetMatchingVinElement(vin, vinManu);
                    else
                        vins = _repository.GetMatchingVinElementNoManuRec(vin, vinManu);
                }
            }
            return vins;
        }

        private List<string> GetKbasForInput(string manufacturer, string vin, DateTime regDate)
        {
            var kba = new List<string>();
            var map = new List<KBAData>();
            var manufacturerFromVin = GetManufacturerFromVin(vin);
            var matchingVinElement = GetMatchingVinElement(vin, manufacturer, manufacturerFromVin);

            // Query choice: with a real date, the manufacturer plus VIN elements are used, then
            // the manufacturer alone, then the VIN elements alone. Without a date, the VIN
            // elements are used with or without the manufacturer, then the manufacturer alone. If
            // nothing is usable, map stays empty.
            if (regDate > _sqlMinDateTime)
            {
                if (!string.IsNullOrEmpty(manufacturer))
                {
                    map = matchingVinElement.Count > 0
                              ? _repository.GetHsnTsnByRegDateAndVinAndManufacturerNew(regDate, manufacturer,
                                                                                       matchingVinElement)
                              : _repository.GetHsnTsnByRegDateAndManufacturerNew(regDate, manufacturer);
                }
                else
                {
                    // With a date but neither a manufacturer nor VIN elements, no query runs and
                    // the KBA list stays empty.
                    if (matchingVinElement.Count > 0)
                        map = _repository.GetHsnTsnByRegDateAndVinNew(regDate, matchingVinElement);
                }
            }
            else if (matchingVinElement.Count > 0)
            {
                map = string.IsNullOrEmpty(manufacturer)
                          ? _repository.GetHsnTsnByVinNew(matchingVinElement)
                          : _repository.GetHsnTsnByVinAndManufacturerNew(matchingVinElement, manufacturer);
            }
            else if (!string.IsNullOrEmpty(manufacturer))
            {
                map = _repository.GetHsnTsnByManufacturerNew(manufacturer);
            }

            foreach (var d in map)
            {
                // Each key is the plain concatenation of Hsn and Tsn with no separator, e.g. Hsn
                // "12" and Tsn "34" give "1234".
                kba.Add(d.Hsn + d.Tsn);
            }

            return kba;
        }
    }
}
