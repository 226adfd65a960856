/*
 * Holds process-wide names and shared objects for recognition: constants with column, field, table
 * and keyword file names, plus static slots for pluggable interfaces, flags, a single FuzzySearch
 * instance and a pattern for quantity units. Nothing here is computed. Callers assign GetNetCash
 * and OcrCommunication and read the rest.
 */
using valreza.AF.Common.Fuzzy;
using valreza.Recognition.Learning;
using valreza.Recognition.Recognition.LineItems.LearningInterfaces;

namespace valreza.Recognition
{
    public static class StaticVariables
    {
        #region Public constants

        /// <summary>
        /// Anchored at the start, it matches N°, NR, NR., NO or NO. at the beginning of the text.
        /// It is case-sensitive unless the caller passes an option.
        /// </summary>
        public const string InvoiceNoStartReplacement = @"^(N°|NR(\.)?|NO(\.)?)";

        public const string Data_SupplierIdColumnName = "SupplierId";
        public const string Data_ClientIdColumnName = "ClientId";

        #region SupplierData
        public const string Data_Name1ColumnName = "Name1";
        public const string Data_Name1SoundexColumnName = "Name1Soundex";

        public const string Data_Name2ColumnName = "Name2";
        public const string Data_Name2SoundexColumnName = "Name2Soundex";

        public const string Data_StreetColumnName = "Street";
        public const string Data_StreetSoundexColumnName = "StreetSoundex";

        public const string Data_CityColumnName = "City";
        public const string Data_AlternativeCityColumnName = "AlterCity";
        public const string Data_ZipColumnName = "Zip";

        /// <summary>
        /// Its value is plain "Soundex", unlike the Name1, Name2 and Street soundex columns whose
        /// values repeat their prefix.
        /// </summary>
        public const string Data_CitySoundexColumnName = "Soundex";
        public const string Data_CountryColumnName = "Country";
        #endregion

        //Field
        public const string Field_LabelBrut = "GrossLabel";
        public const string Field_LabelNet = "NetLabel";
        public const string Field_LabelVat = "VATLabel";
        /// <summary>
        /// The values differ from the constant names: the total is "Gross" and the net amount is
        /// "NetCash".
        /// </summary>
        public const string Field_TotalAmount = "Gross";
        public const string Field_NetAmount = "NetCash";
        public const string Field_VatAmount = "VAT";
        public const string Field_TaxRate = "TaxRate";
        public const string Field_Currency = "Currency";
        public const string Field_Discount = "Discount";
        public const string Field_AddCost = "AddCost";

        public const string Field_InvoiceDate = "InvoiceDate";
        public const string Field_InvoiceNo = "InvoiceNo";

        public const string Data_VatIdColumnName = "Vatid";

        public const string Data_PhoneColumnName = "Phone";
        public const string Data_PhoneFuzzyColumnName = "PhoneFuzzy";

        public const string Data_FaxColumnName = "Fax";
        public const string Data_FaxFuzzyColumnName = "FaxFuzzy";

        public const string Data_BankCodeColumnName = "BankCode";
        public const string Data_AccountNoColumnName = "AccountNo";
        public const string Field_LabelAccountNo = "AccountNoLabel";

        public const string Data_TaxNoColumnName = "TaxNumber";

        public const string Data_WebsiteColumnName = "Website";
        public const string Data_EMailColumnName = "EMail";

        public const string Field_BillCompany1 = "BillCompany1";
        public const string Field_BillZipCode1 = "BillZipCode1";
        public const string Field_BillCity1 = "BillCity1";
        public const string Field_BillStreet1 = "BillStreet1";
        public const string Field_BillSupplierRefId1 = "SupplierRefId1";
        public const string Field_BillCountry1 = "BillCountry1";

        public const string Field_BillCompany2 = "BillCompany2";
        public const string Field_BillZipCode2 = "BillZipCode2";
        public const string Field_BillCity2 = "BillCity2";
        public const string Field_BillStreet2 = "BillStreet2";
        public const string Field_BillSupplierRefId2 = "SupplierRefId2";
        public const string Field_BillCountry2 = "BillCountry2";

        public const string Field_BillCompany3 = "BillCompany3";
        public const string Field_BillZipCode3 = "BillZipCode3";
        public const string Field_BillCity3 = "BillCity3";
        public const string Field_BillStreet3 = "BillStreet3";
        public const string Field_BillSupplierRefId3 = "SupplierRefId3";
        public const string Field_BillCountry3 = "BillCountry3";

        /// <summary>
        /// Has the same value as Field_BillSupplierRefId, so both constants name one field.
        /// </summary>
        public const string Field_BillSupplierId = "SupplierRefId";
        public const string Field_BillCompany = "BillCompany";
        public const string Field_BillZipCode = "BillZipCode";
        public const string Field_BillCity = "BillCity";
        public const string Field_BillStreet = "BillStreet";
        public const string Field_BillSupplierRefId = "SupplierRefId";
        public const string Field_BillCountry = "BillCountry";

        public const string Field_ClientId = "ClientId";
        public const string Field_RecCompany = "RecCompany";
        public const string Field_RecZipCode = "RecZipCode";
        public const string Field_RecCity = "RecCity";
        public const string Field_RecStreet = "RecStreet";
        public const string Field_RecCountry = "RecCountry";

        public const string Field_BillPhone = "BillPhoneNo";
        public const string Field_BillPhonePrefix = "fBillPhoneNoPrefix";
        public const string Field_BillFax = "BillFaxNo";
        public const string Field_BillFaxPrefix = "fBillFaxNoPrefix";

        public const string Field_VatId = "SalesTaxNo";
        public const string Field_BillEMail = "BilleMail";
        public const string Field_Website = "Website";

        public const string Field_TaxNo = "TaxNo";
        public const string Field_AccountNo = "AccountNo";
        public const string Field_BankCode = "BankCode";

        public const string Field_AccountNo1 = "AccountNo1";
        public const string Field_BankCode1 = "BankCode1";

        public const string Field_AccountNo2 = "AccountNo2";
        public const string Field_BankCode2 = "BankCode2";

        public const string Field_AccountNo3 = "AccountNo3";
        public const string Field_BankCode3 = "BankCode3";
        
        public const string Field_DocType = "DocType";

        public const string Field_LabelInvoiceNo = "RechnungsnummerLabel";

        //Data tables
        public const string Data_CityTable = "CITY";
        public const string Data_SupplierDataTable = "SupplierDataSoundex";

        public const string Data_SupplierDatabase = "SupplierData_Valreza";

        //keyword files
        public const string KeywordFile_Label_GrossAmount = "Label_Gesamtbetrag";
        public const string KeywordFile_Label_NetAmount = "Label_Netto";
        public const string KeywordFile_Label_VatAmount = "Label_Mwst";

        /// <summary>
        /// Stays null until some caller assigns an implementation.
        /// </summary>
        public static IGetNetCash GetNetCash = null;
        
        #endregion

        // Interface to obtain the OCR Method based on the optical character recognition engine used
        public static IOcrCommunication OcrCommunication = null;

        /// <summary>
        /// These flags start false and are plain static fields, so a change applies to every caller
        /// in the process.
        /// </summary>
        public static bool EnableTestInterface = false;

        public static bool ExportEachSupplier = false;

        /// <summary>
        /// One shared FuzzySearch instance created with the class. FindMatchingKeyword uses its
        /// Levenshtein comparison. Being readonly, the reference itself cannot be swapped.
        /// </summary>
        public static readonly FuzzySearch FuzzySearch = new FuzzySearch();

        public static bool LineItemQa = false;

        /// <summary>
        /// Matches only a whole token, because ^ and $ anchor it, that is one of a fixed list of
        /// unit words and abbreviations, e.g. "Stück", "kg" or "Liter". "Stück 5" does not match.
        /// Case matters, so forms such as STK and Stk are listed separately. (S|5) also accepts the
        /// digit 5 in place of a leading S, as in "5tck".
        /// </summary>
        internal static string unitRegex = "^(((St\\.?)|(ZE)|((S|5)t(ue|ü|u)ck)|(Pa)|(kg)|(Pack)|(Packungen)|(Paletten)|((S|5)tck)|(ST)|((S|5)TK)|(AW)|((S|5)TD)|((S|5)TUNDEN?)|(Tag(e)?)|(SAVL))|(STK)|(PK)|(Pg)|(Kiste(n)?)|(Stk)|(Stück)|(Stueck)|STUECK|Bg|(DS)|(Dose(n)?)|(RO)|(BE)|(PO)|(KT)|(EI)|(BT)|(ML)|(SH)|(BD)|(GL)|AW|STD|L|STCK|Stck|Fl|FL|Flasche(n)?|Ltr|Satz|LTR|Liter)$";

        #region Static Properties

        /// <summary>
        /// Fixed message text. As a static field rather than a constant, it can be reassigned at
        /// run time.
        /// </summary>
        internal static string NoResultsToSort = "No results to sort";

        #endregion
    }
}
