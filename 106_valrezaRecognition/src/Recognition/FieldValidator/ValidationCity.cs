/*
 * Validates a city name against a zip/city lookup obtained lazily from ZipCityManager for the
 * container chosen by ZipCityContainerGuid. Validate normalizes the text with ReplaceUmlaut,
 * upper-casing and the optional pre-correction. It then tries an exact lookup in the configured
 * table and column, a soundex lookup, and a series of repairs: text before a hyphen, hyphens
 * turned into spaces, text before a slash, and swapping a leading O and G. The first hit returns a
 * result with confidence 100; otherwise the method returns null.
 */
using System;
using valreza.Core.DataConnection;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.ScriptDataConnection;
using valreza.Recognition;
using valreza.Recognition.Configuration;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    internal class ValidationCity : FieldValidationBase
    {
        /// <summary>
        /// Defaults to the sender container from ScriptConfiguration and is read only when the
        /// lookup is first built.
        /// </summary>
        private Guid zipCityContainerGuid = ScriptConfiguration.senderGuid;
        private Guid connectionIdentifier = Guid.Empty;
        /// <summary>
        /// Set to true once a lookup is built. While Configuration is null it stays false, so the
        /// build is retried on the next call.
        /// </summary>
        private bool initializedDatacCon = false;
        private bool useFuzzy = true;
        private string table = "CITY";
        private string cityColumnName = "City";
        private string soundexColumnName = "Soundex";
        /// <summary>
        /// Lookup returned by ZipCityManager. It is also handed to ValidateCitySoundex as an
        /// IScriptDataConnection.
        /// </summary>
        private ZipCityConnectionTest dataCon;

        /// <summary>
        /// Changing this after the first successful build has no effect, because the lookup is
        /// built only once.
        /// </summary>
        [SerializeToScript()]
        public Guid ZipCityContainerGuid
        {
            get { return zipCityContainerGuid; }
            set { zipCityContainerGuid = value; }
        }

        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }

        /// <summary>
        /// Builds the lookup from the container's Lcids, on the first call where a Configuration is
        /// present.
        /// </summary>
        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                if (this.Configuration != null)
                {
                    dataCon = ZipCityManager.GetInstance(Configuration.GetContainer(zipCityContainerGuid).Lcids);
                    initializedDatacCon = true;
                }
            }
        }

        /// <summary>
        /// When false, only the soundex stage is skipped; the hyphen, slash and O/G repairs still
        /// run.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use Fuzzy logic (soundex) to find field:", 4)]
        public bool UseFuzzy
        {
            get { return useFuzzy; }
            set { useFuzzy = value; }
        }

        /// <summary>
        /// Selects the table to use (if not the dedault CITY table is chosed)
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "Data connection", "Select a data table", 0)]
        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>
        /// Selects the column to use if Fuzzy is enabled (if not the dedault City column is chosed)
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "Data connection", "Select the city column name:", 0)]
        public string CityColumnName
        {
            get { return cityColumnName; }
            set { cityColumnName = value; }
        }

        /// <summary>
        /// Selects the Soundex column to use if Fuzzy is enabled (if not the dedault Soundex column is chosed)
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "Data connection", "Select the soundex column name:", 0)]
        public string SoundexColumnName
        {
            get { return soundexColumnName; }
            set { soundexColumnName = value; }
        }

        /// <summary>
        /// Method to validate a field
        /// </summary>
        /// <param name="Item">OCR Item</param>
        /// <param name="Fieldname">Fieldname</param>
        /// <returns>The recognition result, or null if the city could not be validated</returns>
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            // Returns null without any lookup when there are no data connections or the lookup
            // could not be built.
            if (DataConnections == null)
                return null;

            InitializeDataCon();

            if (dataCon == null)
                return null;

            string ocrText = Item.Text.ReplaceUmlaut().ToUpper();

            // An empty primary soundex rejects the item before any lookup, even if the text itself
            // would match exactly. This check reads the uncorrected item.
            if (Item.OcrSoundex == "")
                return null;

            if (preCorrection != null)
                ocrText = preCorrection.Correct(ocrText);


            // An exact hit returns the normalized text passed through CorrectCase. The soundex,
            // hyphen and slash fallbacks return the item without a replacement value.
            if (dataCon.ValueExist(ocrText, cityColumnName, table))
            {
                return Item.ToRecognitionResult(Fieldname, 100, StaticFunctions.CorrectCase(ocrText, false), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
            }
            else if (useFuzzy && ValidateCitySoundex(Item, dataCon))
            {
                return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.FieldDynamicSoundex);
            }
            // Example: "FRANKFURT-OST" first tries "FRANKFURT", then "FRANKFURT OST".
            if (ocrText.IndexOf('-') > -1)
            {
                string city = ocrText.Substring(0, ocrText.IndexOf('-'));
                if (ocrText != "")
                {
                    if (dataCon.ValueExist(city, cityColumnName, table))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
                    }
                }
                city = ocrText.Replace('-', ' ');
                if (dataCon.ValueExist(city, cityColumnName, table))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
                }
            }
            // ocrText is overwritten with the part before the first slash, so the O/G checks below
            // work on that part; for example, "BERLIN/X" becomes "BERLIN".
            if (ocrText.IndexOf('/') > -1)
            {
                ocrText = ocrText.Substring(0, ocrText.IndexOf('/'));
                if (ocrText != "")
                {

                    if (dataCon.ValueExist(ocrText, cityColumnName, table))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
                    }
                }
            }
            // OC(L)LN(BACH) -> OG(L)LN(BACH)
            // GC(L)LN(BACH) -> OC(L)LN(BACH)
            if (ocrText.StartsWith("O"))
            {
                // The leading letter is exchanged to repair an O/G confusion in the OCR, and the
                // repaired spelling becomes the result value.
                if (dataCon.ValueExist("G" + ocrText.Substring(1), cityColumnName, table))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, "G" + ocrText.Substring(1), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
                }
            }
            if (ocrText.StartsWith("G"))
            {
                if (dataCon.ValueExist("O" + ocrText.Substring(1), cityColumnName, table))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, "O" + ocrText.Substring(1), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexDoubleLayered);
                }
            }
            return null;
        }

        public override string ToString()
        {
            return "City";
        }

        /// <summary>
        /// Checks the item's soundex codes against the soundex column in the order OcrSoundex,
        /// OcrSoundex2, OcrSoundex3, and returns true on the first hit. A primary code that is null
        /// or only one character long fails at once. An empty secondary code is skipped, but a
        /// one-character OcrSoundex2 ends the search with false before OcrSoundex3 is tried.
        /// </summary>
        public bool ValidateCitySoundex(OcrItem Item, IScriptDataConnection conn)
        {
            string ocrSoundex = Item.OcrSoundex;
            if (ocrSoundex == null || ocrSoundex.Length <= 1)
                return false;

            if (conn.ValueExist(ocrSoundex, soundexColumnName, table))
            {
                return true;
            }
            else
            {
                ocrSoundex = Item.OcrSoundex2;
                if (!string.IsNullOrEmpty(ocrSoundex))
                {
                    if (ocrSoundex.Length < 2)
                        return false;
                    if (conn.ValueExist(ocrSoundex, soundexColumnName, table))
                    {
                        return true;
                    }
                }
                ocrSoundex = Item.OcrSoundex3;
                if (!string.IsNullOrEmpty(ocrSoundex))
                {
                    if (ocrSoundex.Length < 2)
                        return false;
                    if (conn.ValueExist(ocrSoundex, soundexColumnName, table))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
