/*
 * Chooses, for a profile field, the name of the free-form script result that should fill it and
 * the label keyword names that go with it. The IFreeFormFieldMapper from the IoC kernel is asked
 * first. Only when it returns nothing does a fixed chain of checks on the field's internal name
 * and then its display name apply. Keyword names are appended to the caller's list, so the list
 * content and the returned name together form the answer. Some branches pick among several result
 * names depending on which are present in the free-form result set, and some depend on the profile
 * name.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.AF.Common;

namespace valreza.Recognition.LearningSolution
{
    public class FreeFormNameMapper
    {
        /// <summary>
        /// Returns null when ffResults is null or no rule matches. The keyword list is passed by
        /// ref so that a null list can be replaced with a new one the caller then sees.
        /// </summary>
        public static string GetScriptFieldName(Field field, ref List<string> keywordNames, RecognitionResultSetBase ffResults, Profile profile)
        {
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }

            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            if (keywordNames == null)
            {
                keywordNames = new List<string>();
            }

            // Checked after the argument checks, so a missing result set yields null rather than
            // an exception, and before the resolver is consulted.
            if (ffResults == null) return null;

            var resolver = IoC_Kernel.Kernel.Instance.Get<IFreeFormFieldMapper>();
            // A non-empty answer from the resolver wins outright, and anything it put into the
            // keyword list stays there.
            var localvarresult = resolver.GetScriptFieldName(field, ref keywordNames, ffResults, profile);
            if (!String.IsNullOrEmpty(localvarresult))
            {
                return localvarresult;
            }

            // Internal-name rules come first. Most of them return immediately with their keywords,
            // so only the first matching rule counts.
            var internalName = field.InternalName;

            if (internalName == "InvoiceNumber")
            {
                keywordNames.Add("Label_Rechnungsnummer");
                keywordNames.Add("RechnungsnummerLabel");
                keywordNames.Add("Label_Rechnungsnummers");
                // The script result for InvoiceNumber is named InvoiceNo, which is the name
                // GetNamesToBeReplaced maps to DocumentNumber for post-distributor profiles.
                return "InvoiceNo";
            }

            if (internalName == "InvoiceDate")
            {
                keywordNames.Add("Label_Rechnungsdatum");
                keywordNames.Add("RechnungsdatumLabel");
                return "InvoiceDate";
            }

            if (internalName == "Discount")
            {
                keywordNames.Add("Label_Discount");
                return "Discount";
            }

            if (internalName == "Gross")
            {
                //Gesamtbetrag
                keywordNames.Add("Label_Gesamtbetrag");
                keywordNames.Add("GrossLabel");

                // An Endbetrag result is preferred when the result set has one. For example, a
                // document whose free-form results contain Endbetrag returns "Endbetrag" with the
                // two gross label keywords; otherwise the answer is "Gross".
                if (ffResults.Fields != null)
                {
                    if (ffResults.Fields.ContainsKey("Endbetrag")) return "Endbetrag";
                }
                return "Gross";
            }


            if (internalName == "Net")
            {
                keywordNames.Add("Label_Netto");
                keywordNames.Add("NetLabel");

                // Net and NetTotal share the same keywords and the same choice: Nettobetrag if
                // present, otherwise NetCash.
                if (ffResults != null && ffResults.Fields != null && (ffResults.Fields.ContainsKey("Nettobetrag"))) return "Nettobetrag";
                return "NetCash";
            }

            if (internalName == "NetTotal")
            {
                keywordNames.Add("Label_Netto");
                keywordNames.Add("NetLabel");

                if (ffResults != null && ffResults.Fields != null && (ffResults.Fields.ContainsKey("Nettobetrag"))) return "Nettobetrag";
                return "NetCash";
            }


            if (internalName == "Net2")
            {
                keywordNames.Add("Label_Netto2");
                keywordNames.Add("NetLabel2");
                return "NetCash2";
            }

            if (internalName == "VatTotal")
            {
                keywordNames.Add("Label_Mwst");
                keywordNames.Add("VATLabel");

                // Without a Mehrwertsteuer result this branch returns nothing. Control then
                // continues to the later checks with the two VAT keywords already in the list.
                if (ffResults != null && ffResults.Fields != null && (ffResults.Fields.ContainsKey("Mehrwertsteuer"))) return "Mehrwertsteuer";
            }

            if (internalName == "VAT")
            {
                keywordNames.Add("Label_Mwst");
                keywordNames.Add("VATLabel");

                if (ffResults != null && ffResults.Fields != null && (ffResults.Fields.ContainsKey("Mehrwertsteuer"))) return "Mehrwertsteuer";
                return "VAT";
            }

            if (internalName == "VAT2")
            {
                keywordNames.Add("Label_Mwst2");
                keywordNames.Add("VATLabel2");
                return "VAT2";
            }

            if (internalName == "ServiceDate")
            {
                keywordNames.Add("Label_Leistungsdatum");
                return "Leistungsdatum";
            }
            if (internalName == "ReceiptDate")
            {
                keywordNames.Add("Label_Annahmedatum");
                return "Annahmedatum";
            }
            // From here on, several rules also match the field's display name, so a field named
            // Hersteller maps to Hersteller whatever its internal name is.
            if (internalName == "CarManufacturer" || field.Name == "Hersteller")
            {
                keywordNames.Add("Label_Hersteller");

                return "Hersteller";

            }

            if (internalName == "HSN" || field.Name == "HSN")
            {
                keywordNames.Add("Label_Hsn");
                return "HSN";
            }
            if (internalName == "TSN" || field.Name == "TSN")
            {
                keywordNames.Add("Label_Tsn");
                return "TSN";
            }
            if (field.InternalName == "VIN")
            {
                keywordNames.Add("Label_Fahrgestellnummer");
                return "Fahrgestellnummer";
            }
            if (field.InternalName == "LicensePlateNo")
            {
                keywordNames.Add("Label KFZKennzeichen");
                return "KFZ Kennzeichen";
            }
            if (internalName == "Mileage")
            {
                keywordNames.Add("Label_Laufleistung");
                return "Laufleistung";
            }
            if (internalName == "FirstLicensingDate")
            {
                keywordNames.Add("Label Erste Zulassung");
                return "Erste Zulassung";
            }
            // A Sentence field maps to Typ only when its display name is Fahrzeugtyp.
            if (internalName == "Sentence" && field.Name == "Fahrzeugtyp")
            {
                keywordNames.Add("Label_Typ");
                return "Typ";
            }

            if (internalName == "Fahrzeugtyp")
            {
                keywordNames.Add("Label_Typ");
                return "Typ";
            }

            // UPE returns a name but adds no keyword.
            if (internalName == "UPE")
            {
                return "UPE";
            }

            if (internalName == "CostOfLabour")
            {
                keywordNames.Add("Label Summe Arbeitslohn");

                // For the Fremdgutachten profile the cost fields map to English result names, and
                // otherwise to the German sum names. For example, CostOfMaterial becomes
                // CostOfSpareparts there and Summe Ersatzteile elsewhere.
                if (profile.Name == "Fremdgutachten")
                {
                    return "Wages";
                }
                return "Summe Lohnkosten";
            }

            if (internalName == "CostOfMaterial")
            {
                keywordNames.Add("Label Summe Ersatzteile");

                if (profile.Name == "Fremdgutachten")
                {
                    return "CostOfSpareparts";
                }
                return "Summe Ersatzteile";
            }

            if (internalName == "CostOfPainting")
            {
                keywordNames.Add("Label Summe Lackierung");
                keywordNames.Add("Label Summe Lackierung1");
                keywordNames.Add("Label Summe Lackierung2");
                if (profile.Name == "Fremdgutachten")
                {
                    return "CostOfPainting";
                }
                return "Summe Lackkosten";
            }

            if (internalName == "CostOfAdditionalCosts")
            {
                keywordNames.Add("Label Summe Nebenkosten");

                if (profile.Name == "Fremdgutachten")
                {
                    return "AdditionalCost";
                }
                return "Summe Nebenkosten";
            }

            // The remaining rules match on the display name and add the keyword "None". This keeps
            // the keyword list non-empty, so a caller that skips empty lists still uses the name.
            if (field.Name.Equals("Hubraum"))
            {
                keywordNames.Add("None");
                return "Hubraum";
            }

            if (field.Name.Equals("Leistung"))
            {
                keywordNames.Add("None");
                return "Leistung";
            }

            if (field.Name.Equals("Anzahl Türen"))
            {
                keywordNames.Add("None");
                return "Anzahl Türen";
            }

            if (field.Name.Equals("Wiederbeschaffungswert"))
            {
                keywordNames.Add("None");
                return "Wiederbeschaffungswert";
            }

            if (field.Name.Equals("Erwarteter Restwert"))
            {
                keywordNames.Add("None");
                return "Restwert";
            }

            if (field.Name.Equals("Farbe"))
            {
                keywordNames.Add("None");
                return "Farbe";
            }

            if (field.Name.Equals("Motorart"))
            {
                keywordNames.Add("None");
                return "Motorart";
            }

            if (field.Name.Equals("Aufbau"))
            {
                keywordNames.Add("None");
                return "Aufbau";
            }

            if (field.Name.Equals("Schadenbeschreibung"))
            {
                keywordNames.Add("None");
                return "Schadenbeschreibung";
            }

            if (field.Name.Equals("Serienausstattung"))
            {
                keywordNames.Add("None");
                return "Serienausstattung";
            }

            if (field.Name.Equals("Sonderausstattung"))
            {
                keywordNames.Add("None");
                return "Sonderausstattung";
            }

            // The first of the listed names present in the result set is returned. If none is
            // present, control falls through, and the method can end with null after adding
            // "None".
            if (field.Name.Equals("Typ"))
            {
                keywordNames.Add("None");
                if (ffResults != null && ffResults.Fields != null)
                {
                    if (ffResults.Fields.ContainsKey("Typ")) return "Typ";
                    if (ffResults.Fields.ContainsKey("Haupttyp_DAT")) return "Haupttyp_DAT";
                    if (ffResults.Fields.ContainsKey("Haupttyp_Audatex")) return "Haupttyp_Audatex";
                }
            }

            if (field.Name.Equals("Untertyp"))
            {
                keywordNames.Add("None");
                if (ffResults != null && ffResults.Fields != null)
                {
                    if (ffResults.Fields.ContainsKey("Untertyp")) return "Untertyp";
                    if (ffResults.Fields.ContainsKey("Untertyp_DAT")) return "Untertyp_DAT";
                    if (ffResults.Fields.ContainsKey("Untertyp_Audatex")) return "Untertyp_Audatex";
                }
            }

            if (field.Name.Equals("Fahrzeugart"))
            {
                keywordNames.Add("None");
                if (ffResults != null && ffResults.Fields != null)
                {
                    if (ffResults.Fields.ContainsKey("Fahrzeugart")) return "Fahrzeugart";
                    if (ffResults.Fields.ContainsKey("Fahrzeugart_DAT")) return "Fahrzeugart_DAT";
                }
            }

            if (field.Name.Equals("Fahrzeugzustand"))
            {
                keywordNames.Add("Label_Fahrzeugzustand");
                return "Fahrzeugzustand";
            }

            // No rule matched, but the list may still hold keywords from a branch that did not
            // return.
            return null;
        }
    }

    /// <summary>
    /// Makes the common FullTextHelper available in this namespace without adding any members.
    /// </summary>
    public class FullTextHelper : valreza.CaptureThis.Common.Tools.FullTextHelper
    {
    }
}
