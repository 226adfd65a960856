/*
 * Builds FullTextRecognitionConfiguration objects, which hold one column configuration per
 * searchable column, for a value list, for address search or from a search cache. Every column
 * passes through InitializeDefaults. It reads app settings keyed by a value-list suffix and fills
 * in ignore words, literal and regex replacements, whitespace and special-character flags, and a
 * minimum word length. For value lists, GetConfiguration also filters columns by their recognition
 * flags. It attaches field types, dropping format types that only describe plain text. Services
 * are resolved from the global IoC kernel on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    public static class FullTextRecognitionConfigurationFactory
    {
        /// <summary>
        /// Erstellt und initialisiert die Volltexterkennungs-Konfiguration für einen bestimmten Wertelistentyp.
        /// </summary>
        /// <param name="valueList"></param>
        /// <returns></returns>
        public static FullTextRecognitionConfiguration GetConfiguration(IValueList valueList)
        {
            // Columns are appended in the order of the value list's column descriptions, so the
            // configuration keeps that order.
            FullTextRecognitionConfiguration ret = new FullTextRecognitionConfiguration();

            foreach (ValueListColumnDescription columnDesc in valueList.ValueListDescription
                .ValueListColumnDescriptions)
            {
                // Columns of an ignored type are skipped before the per-column flag is looked at.
                if (columnDesc.ValueListColumnType.IgnoreForRecognitionAndCompletion())
                    continue;

                // The flag is a nullable bool: false skips the column, true keeps it, and null
                // defers to UseColumnValueForRecognition on this value list.
                if (columnDesc.UseForColumnValueForRecognition == false)
                    continue;
                if (columnDesc.UseForColumnValueForRecognition == null)
                    if (!columnDesc.UseColumnValueForRecognition(valueList))
                        continue;

                IFullTextSearchColumnConfiguration cfg = CreateFullTextColumnConfigurationForValueList(
                    valueList,
                    columnDesc);
                // The configuration is added before ColumnName and FieldTypes are set; it is the
                // same object, so the later assignments still show up in the list.
                ret.ColumnConfigurations.Add(cfg);
                cfg.ColumnName = columnDesc.ColumnName;

                // FieldTypes is always a new list, so it stays empty rather than null when the
                // column has no field type ids.
                cfg.FieldTypes = new List<FieldType>();
                if (columnDesc.FieldTypeIds != null && columnDesc.FieldTypeIds.Any())
                {
                    // The service is resolved only when there are ids to look up; an empty id list
                    // never touches the kernel.
                    IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
                    foreach (int fieldTypeId in columnDesc.FieldTypeIds)
                    {
                        FieldType ft = fieldTypeService.GetFieldtype(fieldTypeId);
                        // Each id is resolved separately, and MustAdd decides whether that field
                        // type goes into the column configuration.
                        bool mustAdd = MustAdd(ft);
                        if (mustAdd)
                        {
                            cfg.FieldTypes.Add(ft);
                        }
                    }
                }
            }

            return ret;
        }

        private static IFullTextSearchColumnConfiguration CreateFullTextColumnConfigurationForValueList(
            IValueList valueList,
            ValueListColumnDescription columnDesc)
        {
            var cfg = new DefaultFullTextColumnConfiguration(columnDesc.ColumnName);

            InitializeDefaults(cfg, valueList.InternalName);

            return cfg;
        }

        /// <summary>
        /// Non-format field types are always kept. A format field type is dropped when all of its
        /// formats are named "TextText" or "Text", or when all of them use TextFormatProvider.
        /// Because All is true on an empty sequence, a format type with no assigned formats is
        /// dropped too.
        /// </summary>
        private static bool MustAdd(FieldType fieldType)
        {
            if (fieldType is FormatFieldType)
            {
                FormatFieldType formatFt = fieldType as FormatFieldType;

                if (formatFt.AssignedFormats.All(
                    c => c.InternalName == "TextText" || c.InternalName == "Text"))
                {
                    return false;
                }

                if (formatFt.AssignedFormats.All(
                    c => c.FormatProvider is valreza.CaptureIntelligence.Services.FormatProvider.TextFormatProvider))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Each given name gets a column with the defaults for the "Global" suffix, because no
        /// value-list name is passed. An empty list gives a configuration with no columns.
        /// </summary>
        public static FullTextRecognitionConfiguration GetConfigurationForAddressSearch(
            List<string> columnNames)
        {
            FullTextRecognitionConfiguration ret = new FullTextRecognitionConfiguration();

            foreach (string columnName in columnNames)
            {
                DefaultFullTextColumnConfiguration cfg = new DefaultFullTextColumnConfiguration(columnName);

                ret.ColumnConfigurations.Add(cfg);
                InitializeDefaults(cfg);
            }

            return ret;
        }

        public static FullTextRecognitionConfiguration GetDefault(IDatabaseSearchCache cache)
        {
            FullTextRecognitionConfiguration ret = new FullTextRecognitionConfiguration();
            
            // The cast expects the concrete DatabaseSearchCache and throws InvalidCastException
            // for any other IDatabaseSearchCache implementation.
            DatabaseSearchCache dsCache = (DatabaseSearchCache) cache;

            // One column is created per key of ColumnDisplaySettings; when that dictionary is
            // null, the result has no columns.
            if (dsCache.ColumnDisplaySettings != null)
            {
                foreach (KeyValuePair<string, ColumnDisplaySettings> pair in dsCache.ColumnDisplaySettings)
                {
                    DefaultFullTextColumnConfiguration cfg = new DefaultFullTextColumnConfiguration(pair.Key);
                    InitializeDefaults(cfg);
                    ret.ColumnConfigurations.Add(cfg);
                }
            }

            return ret;
        }

        /// <summary>
        /// The container's word lists are filled in place, so calling this twice on one container
        /// adds every entry twice.
        /// </summary>
        private static void InitializeDefaults(
            ITextNormalizationContainer normalizationContainer,
            string internalValueListName = null)
        {
            // The value-list name becomes the settings-key suffix: null or whitespace gives
            // "Global", and "Supplier_ValueList" gives "Supplier".
            if (string.IsNullOrWhiteSpace(internalValueListName))
                internalValueListName = "Global";
            else
                internalValueListName = internalValueListName.Replace("_ValueList", "");


            IAppSettingsService appSettingsService = IoC_Kernel.Kernel.Instance.Get<IAppSettingsService>();
            AppSettings settings = appSettingsService.GetSettings();

            // With no settings, nothing is changed and the container keeps whatever values it was
            // built with.
            if (settings != null)
            {
                string check =
                    $"{AppSettingConstants.IGNORE_VALUELIST_NORMALIZATIONDEFAULTS}_{internalValueListName}";
                bool ignoreNormalizationDefaults = false;
                // The key is the ignore constant, an underscore, and the suffix; when it is
                // missing, the default false applies and the built-in lists are added.
                ignoreNormalizationDefaults = settings.GetAppSettingValue<bool>(check, false);

                if (!ignoreNormalizationDefaults)
                {
                    // These ignore words are lowercase, while the literal and regex replacements
                    // below are uppercase.
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("in");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("gmbh");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("straße");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("strasse");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("platz");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("weg");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("allee");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("büro");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("limited");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("sarl");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ohg");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("dipl");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("dipl.ing");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("co");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("kg");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("us$");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ltd");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ek");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ag");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ev");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("se");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("ug");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("kg");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("limited");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("autohaus");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("audi");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("bmw");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("bradeto");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("dalrodex");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("volkswagen");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("vw");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("toyota");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("lackierer");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("lackiererei");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("service");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("street");
                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("square");

                    normalizationContainer.IgnoreWordsConfiguration.Words.Add("cokg");

                    // Literal replacements are added as search/replace pairs; "AV " carries its
                    // trailing space, so it only matches AV followed by a space.
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("Ö", "OE");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("Ä", "AE");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("Ü", "UE");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("VV", "W");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("STRASSE", "STR");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("STRAßE", "STR");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("AV ", "AVENUE ");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("RAMPE", "JALBENO");
                    normalizationContainer.ReplaceWordsConfiguration.Replacements.Add("RN", "M");

                    // CompanyReplacements deletes legal-form suffixes such as GMBH, GMBH & CO KG,
                    // LTD, LIMITED, S.A.S., SARL, OHG, GBR, and E.G. at the end. It also accepts 8
                    // or R in place of &, and 8 in place of S in S.A.S.
                    normalizationContainer.RegexReplacementConfiguration.Replacements.Add(CompanyReplacements, "");
                    // Removes a leading word of 1 to 19 letters that ends in BÜRO, BURO or BUERO
                    // and is followed by a space, e.g. "ANWALTSBÜRO " or "ANWALTS-BUERO ".
                    normalizationContainer.RegexReplacementConfiguration.Replacements.Add(
                        @"^[A-Z]{1,19}-?B(Ü|U|UE)RO ",
                        "");
                    // Removes a leading "Dipl" or "Dr" title followed by "Ing", with at most one
                    // character in between, e.g. "Dipl.Ing" or "DrIng".
                    normalizationContainer.RegexReplacementConfiguration.Replacements.Add("^D(ipl|r).?Ing", "");
                }

                // These two flags are read even when the built-in defaults are ignored; each
                // defaults to true when its suffixed key is missing.
                normalizationContainer.IgnoreWhitespace =
                    settings.GetAppSettingValue<bool>(
                        $"{AppSettingConstants.ValueList_Normalisation_IgnoreWhitespace}_{internalValueListName}",
                        true);
                normalizationContainer.RemoveSpecialChars =
                    settings.GetAppSettingValue<bool>(
                        $"{AppSettingConstants.ValueList_Normalisation_RemoveSpecialChars}_{internalValueListName}",
                        true);

                // found starts false, so the first lookup always runs. The chain then tries the
                // suffixed length key, then the unsuffixed key, and finally the fixed value 4.
                bool found = false;

                if (!found)
                {
                    // For example, the key is FULLTEXTSEARCH_LENGTH followed by "_Supplier". If it
                    // is missing or not an integer, the unsuffixed key is tried next.
                    check = $"{AppSettingConstants.FULLTEXTSEARCH_LENGTH}_{internalValueListName}";
                    found = SetLengthByAppSettings(normalizationContainer, settings, check);
                }

                if (!found)
                {
                    check = $"{AppSettingConstants.FULLTEXTSEARCH_LENGTH}";
                    found = SetLengthByAppSettings(normalizationContainer, settings, check);
                }

                if (!found)
                {
                    normalizationContainer.MinimumWordLength = 4;
                }
            }
        }

        /// <summary>
        /// Returns true only when the key exists and its value parses as an int. Any parsed value,
        /// including zero or a negative one, is taken as the minimum word length.
        /// </summary>
        private static bool SetLengthByAppSettings(
            ITextNormalizationContainer ret,
            AppSettings settings,
            string checkstring)
        {
            bool found = false;
            if (settings[checkstring] != null)
            {
                string val = settings[checkstring].Value;
                int length;
                if (int.TryParse(val, out length))
                {
                    ret.MinimumWordLength = length;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// This public static field is read each time InitializeDefaults runs, so changing it
        /// affects every configuration built afterwards.
        /// </summary>
        public static string CompanyReplacements = @"(GMBH(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|LTD\.?|LIMITED|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|E(\.)G(\.)$|O\.?H\.?G\.?|GBR)";
    }
}
