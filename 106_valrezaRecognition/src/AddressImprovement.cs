/*
 * Matches the sender address read from a document against a supplier table and, when a row is
 * accepted, writes the corrected values back into the page's recognition results. Improve first
 * resolves a data connection. Unless a fuzzy configuration takes over, it loads the current field
 * texts into an AddressData through InitializeFields and tries a fixed chain of single-column
 * lookups: number, postal code, VAT id, city, phone and tax number. Each query's output goes to
 * the shared IAddressImprover, and the first lookup whose improver reports success calls
 * FinalizeResults to create, update or remove fields, then ends the chain. The res* and string
 * fields are per-call state that InitializeFields fills and the later steps read, so
 * InitializeFields must run before any lookup.
 */
using System.Data;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ScriptDataConnection;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using valreza.Core.DataConnection;
using System.Windows.Forms;
using valreza_Recognition = global::valreza.Recognition.valreza_Recognition;
using valreza.AF.Common.PageOcr;
using pyStr = valreza.AF.Common.Extensions.StringNormalizationAndCorrectionExtensions;
using pyOcr = valreza.CaptureThis.Common.Extensions.OcrExtensions;
using System.Linq;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Recognition.Improvements;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.AF.Common;
using System.ComponentModel;
using valreza.Recognition.ConfigurationForms;
using System.Runtime.CompilerServices;

namespace valreza.Recognition
{
    /// <summary>
    /// Serializable and configured through the SerializeToScript properties below. The settings
    /// choose the recognition field names to read and write, and the table and column names used in
    /// the generated SQL.
    /// </summary>
    [Serializable]
    public class AddressImprovement : ImprovementBase
    {
        /// <summary>
        /// Name of the fuzzy improvement set that CheckWithIDatabaseConnection looks up by exact,
        /// case-sensitive comparison.
        /// </summary>
        private string fuzzySet = "Absender Daten ermitteln";
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Fuzzy Set:", 8)]
        public string FuzzySet 
        {
            get { return this.fuzzySet;  }
            set { this.fuzzySet = value; }
        }

        /// <summary>
        /// Set once Initialize has built the column definitions and never cleared, so column names
        /// changed after the first Initialize call do not reach definitions.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Default minimum match percentage for Levenshtein matching, exposed through
        /// MinLevenstheinPoints.
        /// </summary>
        private int minLevenstheinPoints = 74;

        /// <summary>
        /// Six column definitions in a fixed order: zip, city, company, company soundex, street,
        /// street soundex. Improve writes query text into index 0, so zip must stay first.
        /// </summary>
        private Recognition.ScriptDataConnection.DataValidationColumnDefinition[] definitions;

        private FuzzyType fuzzySearchType;

        /// <summary>
        /// Field names (…FieldName) name recognition results on the page; column names
        /// (…ColumnName) name columns of the table queried by BuildQuery and BuildCityQuery.
        /// </summary>
        private string zipFieldName  = "BillZipCode";
        private string zipColumnName = "Zip";

        private string cityFieldName  = "BillCity";
        private string cityColumnName = "City";

        private string streetFieldName  = "BillStreet";
        private string streetColumnName = "Street";
        private string streetSoundexColumnName = "StreetSoundex";

        private string companyFieldName  = "BillCompany";
        private string countryFieldName  = "BillCountry";
        private string countryColumnName = "Country";

        private string companyColumnName = "Name1";
        private string companySoundexColumnName = "Name1Soundex";

        private string supplierIdColumnName = "SupplierId";
        private string supplierIdFieldName = "SupplierRefId";

        /// <summary>
        /// Table named in the FROM clause of every Build*Query method; it is inserted into the SQL
        /// text as given.
        /// </summary>
        private string table = "SupplierDataSoundex";

        private string faxFieldName = "BillFaxNo";
        private string phoneFieldName = "BillPhoneNo";
        private string vatIdFieldName = "SalesTaxNo";
        private string webFieldName = "Website";
        private string taxNoFieldName = "TaxNo";
        private string eMailFieldName = "BilleMail";
        /// <summary>
        /// Empty by default, which disables the number lookup in Improve, because InitializeFields
        /// only reads resNumber when this name is set.
        /// </summary>
        private string numberFieldname = "";

        /// <summary>
        /// Each res* field holds the recognition result read for one field, and the string next to
        /// it holds that result's text, with phone and fax normalized. InitializeFields resets all
        /// of them at the start of every run, so no value carries over from an earlier call.
        /// </summary>
        private RecognitionResult resNumber = null;
        private string number = "";

        private RecognitionResult resZip = null;
        private string zip = "";

        private RecognitionResult resCity = null;
        private string city = "";

        private RecognitionResult resStreet = null;
        private string street = "";

        private RecognitionResult resCompany = null;
        private string company = "";

        private RecognitionResult resCountry = null;
        private string country = "";

        private RecognitionResult resPhoneNo = null;
        private string phoneNo = "";

        private RecognitionResult resFaxNo = null;
        private string faxNo = "";

        private RecognitionResult resWebPage = null;
        private string web = "";

        private RecognitionResult resEMail = null;
        private string email = "";

        private RecognitionResult resVatId = null;
        private string vatId = "";

        private RecognitionResult resTaxNo = null;
        private string taxNo = "";
        
        /// <summary>
        /// Receives the query column and the column definitions in Initialize.
        /// </summary>
        [Browsable(false)]
        private Recognition.ScriptDataConnection.DataInput input = new Recognition.ScriptDataConnection.DataInput();

        /// <summary>
        /// One improver instance serves every lookup in Improve; its Succeed flag is read right
        /// after each of its Improve calls to decide whether the chain stops.
        /// </summary>
        private IAddressImprover improver = new StandardAddressImprover();

        [SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "Fuzzy settings", "Select the fuzzy algorithm to improve the fields:", 0)]
        public FuzzyType FuzzySearchType
        {
            get { return this.fuzzySearchType; }
            set { this.fuzzySearchType = value; }
        }

        /// <summary>
        /// Name of the recognition result holding the postal code; its text drives the postal-code
        /// lookup in Improve.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The postal code field name", 3)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string ZipFieldName
        {
            get { return this.zipFieldName;  }
            set { this.zipFieldName = value; }
        }

        /// <summary>
        /// Used as both a selected and the filtering column in BuildQuery, and set as the query
        /// column of input in Initialize.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The postal code column name", 3)]
        public string ZipColumnName
        {
            get { return this.zipColumnName;  }
            set { this.zipColumnName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The city field name", 4)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string CityFieldName
        {
            get { return this.cityFieldName;  }
            set { this.cityFieldName = value; }
        }

        /// <summary>
        /// An empty value drops the city column from the select lists of BuildQuery and
        /// BuildCityQuery.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The city column name", 4)]
        public string CityColumnName
        {
            get { return this.cityColumnName;  }
            set { this.cityColumnName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The street field name", 2)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string StreetFieldName
        {
            get { return this.streetFieldName;  }
            set { this.streetFieldName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The street column name", 2)]
        public string StreetColumnName
        {
            get { return this.streetColumnName;  }
            set { this.streetColumnName = value; }
        }

        /// <summary>
        /// Has no ShowConfiguration attribute, so it is set only through the serialized script; it
        /// feeds the last column definition.
        /// </summary>
        [SerializeToScript]
        public string StreetSoundexColumnName
        {
            get { return this.streetSoundexColumnName;  }
            set { this.streetSoundexColumnName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The company field name", 1)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string CompanyFieldName
        {
            get { return this.companyFieldName;  }
            set { this.companyFieldName = value; }
        }


        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The country field name", 1)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string CountryFieldName
        {
            get { return this.countryFieldName;  }
            set { this.countryFieldName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The country column name", 1)]
        public string CountryColumnName
        {
            get { return this.countryColumnName;  }
            set { this.countryColumnName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The company column name", 1)]
        public string CompanyColumnName
        {
            get { return this.companyColumnName;  }
            set { this.companyColumnName = value; }
        }

        /// <summary>
        /// Set only through the serialized script, like StreetSoundexColumnName; it feeds the
        /// company soundex definition at index 3.
        /// </summary>
        [SerializeToScript]
        public string CompanySoundexColumnName
        {
            get { return this.companySoundexColumnName;  }
            set { this.companySoundexColumnName = value; }
        }

        /// <summary>
        /// An empty value drops the supplier id from the select lists of BuildQuery and
        /// BuildCityQuery.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Specify the columns", "The supplier id column name", 0)]
        public string SupplierIdColumnName
        {
            get { return this.supplierIdColumnName;  }
            set { this.supplierIdColumnName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The supplier id field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string SupplierIdFieldName
        {
            get { return this.supplierIdFieldName;  }
            set { this.supplierIdFieldName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Fuzzy settings", "If levenshtein is used specify the minimum percentage for a match:", 1)]
        public int MinLevenstheinPoints
        {
            get { return this.minLevenstheinPoints;  }
            set { this.minLevenstheinPoints = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Data connection", "Select the data table", 0)]
        public string Table
        {
            get { return this.table;  }
            set { this.table = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The fax field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string FaxFieldName
        {
            get { return this.faxFieldName;  }
            set { this.faxFieldName = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The phone field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string PhoneFieldName
        {
            get { return this.phoneFieldName ; }
            set { this.phoneFieldName  = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The vat id field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string VatIdFieldName
        {
            get { return this.vatIdFieldName ; }
            set { this.vatIdFieldName  = value; }
        }


        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The website field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string WebFieldName
        {
            get { return this.webFieldName ; }
            set { this.webFieldName  = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The tax no field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string TaxNoFieldName
        {
            get { return this.taxNoFieldName ; }
            set { this.taxNoFieldName  = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The email field name", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string EMailFieldName
        {
            get { return this.eMailFieldName ; }
            set { this.eMailFieldName  = value; }
        }
        /// <summary>
        /// Field whose text is matched against the table's Number column; leave it empty to skip
        /// the number lookup.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Specify the fields", "The id field name for the query", 10)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string NumberFieldname
        {
            get { return this.numberFieldname; }
            set { this.numberFieldname = value; }
        }

        /// <summary>
        /// Builds the column definitions from the current column names and hands them to input,
        /// with the zip column as query column. Improve calls it only once, the first time it gets
        /// past the data-connection checks.
        /// </summary>
        private void Initialize()
        {
            definitions    = new Recognition.ScriptDataConnection.DataValidationColumnDefinition[6];

            Recognition.ScriptDataConnection.DataValidationColumnDefinition zip = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            zip.ColumnName  = zipColumnName;

            Recognition.ScriptDataConnection.DataValidationColumnDefinition city = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            city.ColumnName = cityColumnName;

            Recognition.ScriptDataConnection.DataValidationColumnDefinition company     = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            company.ColumnName   = companyColumnName;

            Recognition.ScriptDataConnection.DataValidationColumnDefinition companyFuz  = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            companyFuz.ColumnName = companySoundexColumnName;

            Recognition.ScriptDataConnection.DataValidationColumnDefinition street      = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            street.ColumnName    = streetColumnName;

            Recognition.ScriptDataConnection.DataValidationColumnDefinition streetFuz   = new Recognition.ScriptDataConnection.DataValidationColumnDefinition();
            streetFuz.ColumnName = streetSoundexColumnName;

            // Order matters: Improve treats definitions[0] as the postal code definition.
            this.definitions[0] = zip;
            this.definitions[1] = city;
            this.definitions[2] = company;
            this.definitions[3] = companyFuz;
            this.definitions[4] = street;
            this.definitions[5] = streetFuz;

            this.input.QueryColumn      = ZipColumnName;
            this.input.ColumnDefinition = definitions;

            this.initialized            = true;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Counts rows in the fixed view V_RECO_LIEFERANTEN by POST_CODE, independent of Table and
        /// the column settings; an empty or null zip yields an empty string.
        /// </summary>
        private string CreateCountQuery(string zip)
        {
            string ret = "";

            if (string.IsNullOrEmpty(zip))
                return "";

            ret = "select Count(*) from V_RECO_LIEFERANTEN  where POST_CODE = '" + EscapeSqlValue(zip) + "'";
            return ret;
        }

        /// <summary>
        /// Applies the same filter as CreateCountQuery but returns all columns; an empty or null
        /// zip gives an empty string.
        /// </summary>
        private string CreateQuery(string zip)
        {
            string ret = "";

            if (string.IsNullOrEmpty(zip))
                return "";

            ret = "select * from V_RECO_LIEFERANTEN  where POST_CODE = '" + EscapeSqlValue(zip) + "'";

            return ret;
        }

        /// <summary>
        /// Selects all columns of Table by the Number column. Unlike the other builders it has no
        /// empty check, so an empty number produces a query for Number = ''.
        /// </summary>
        private string BuildNumberQuery(string number)
        {
            string sql = "select * from " + this.table + "  where Number = '" + EscapeSqlValue(number) + "'";

            return sql;
        }

        /// <summary>
        /// Returns an empty string for an empty zip, which Improve treats as skipping this lookup.
        /// The select list is street, zip, optional supplier id, optional city, then company, and
        /// only the zip filters rows. With the defaults and zip 80331 it builds: select
        /// Street,Zip,SupplierId,City,Name1 from SupplierDataSoundex  where Zip = '80331'.
        /// </summary>
        private string BuildQuery(string zip, string city, string street, string company)
        {
            string sql = "";
            string supId = "";
            string cityCol = "";

            if (string.IsNullOrEmpty(zip))
                return "";

            // Each optional column carries its own trailing comma, so an empty name leaves no
            // doubled comma in the list.
            if (!string.IsNullOrEmpty(cityColumnName))
            {
                cityCol = cityColumnName + ",";
            }

            if (!string.IsNullOrEmpty(supplierIdColumnName))
            {
                supId = supplierIdColumnName + ",";
            }

            sql = "select " + streetColumnName + "," + zipColumnName + "," + supId + cityCol + companyColumnName + " from " + this.table + "  where " + zipColumnName + " = '" + EscapeSqlValue(zip) + "'";

            return sql;
        }

        /// <summary>
        /// Selects all columns of Table for one supplier id; unlike the other builders, the
        /// statement ends with a semicolon.
        /// </summary>
        private string BuildSupplierIdQuery(string supplierId)
        {
            string sql = "";

            sql = "select * from " + this.table + "  where " + supplierIdColumnName + " = '" + EscapeSqlValue(supplierId) + "';";

            return sql;
        }

        /// <summary>
        /// Applies one AddressDataField produced by the improver to the page's results. RemoveField
        /// deletes the result, CreateField adds one only when none exists, and otherwise the
        /// existing result is updated in place.
        /// </summary>
        private void CheckField(valreza.Recognition.ImproveAndNormalize.AddressDataField addressDataField)
        {
            // Fields with no name, such as the id field when SupplierIdFieldName is empty, are
            // left untouched.
            if (string.IsNullOrEmpty(addressDataField.Name)) return;

            if (addressDataField.RemoveField)
            {
                RemoveRecognitionResult(addressDataField.Name);

                return;
            }

            RecognitionResult res = GetRecognitionResult(addressDataField.Name);

            // When CreateField is set but a result already exists, control goes to the update
            // branch instead, so no duplicate is added.
            if (addressDataField.CreateField && res == null)
            {
                RecognitionResult result = CreateRecognitionResult(addressDataField.Value, addressDataField.Name, RecognitionType.Text, null);
                // Validity is copied to the new result only when it is true.
                if(addressDataField.Valid)
                    result.Valid = true;
                _results.AddResult(result);
            }
            else
            {
                // EmptyRegion clears the location and both recognized flags before the text is
                // replaced, so the result no longer points at a page area.
                if (addressDataField.EmptyRegion && res != null)
                {
                    res.Region        = Rectangle.Empty;
                    res.Recognized    = false;
                    res.SetToRecognized = false;

                }

                // An existing result can be marked valid but is never reset to invalid. Its text
                // is always overwritten with the improver's value, even an empty one.
                if (addressDataField.Valid && res != null) res.Valid = true;

                if (res != null) res.Text = addressDataField.Value;

            }
        }

        /// <summary>
        /// Writes all twelve address fields back through CheckField; the bank entries collected in
        /// BankDatas are not passed here.
        /// </summary>
        private void FinalizeResults(AddressData addressData)
        {
            CheckField(addressData.City);
            CheckField(addressData.Country);
            CheckField(addressData.EMail);
            CheckField(addressData.Fax);
            CheckField(addressData.Id);
            CheckField(addressData.Name);
            CheckField(addressData.Phone);
            CheckField(addressData.Street);
            CheckField(addressData.TaxNo);
            CheckField(addressData.VatId);
            CheckField(addressData.Website);
            CheckField(addressData.ZipCode);
        }

        private AddressData InitializeFields()
        {
            AddressData addressData = new AddressData();

            resZip     = null;
            resCity    = null;
            resStreet  = null;
            resCompany = null;
            resCountry = null;
            resPhoneNo = null;
            resFaxNo   = null;
            resWebPage = null;
            resEMail   = null;
            resVatId   = null;
            resTaxNo   = null;
            resNumber  = null;

            number = "";
            zip    = "";
            city   = "";
            street = "";
            company= "";
            country= "";
            phoneNo= "";
            faxNo  = "";
            web    = "";
            email  = "";
            vatId  = "";
            taxNo  = "";

            // The id field is named after the supplier id field, but its value comes from the
            // number field, which is read below only when NumberFieldname is set.
            addressData.Id.Name = supplierIdFieldName;

            resZip = GetRecognitionResult(zipFieldName);
            addressData.ZipCode.Name = zipFieldName;
            if (resZip != null) 
            {
                zip    = resZip.Text;
                addressData.ZipCode.Value = zip;
            }

            resCity = GetRecognitionResult(cityFieldName);
            addressData.City.Name = cityFieldName;
            if (resCity != null)
            {
                city   = resCity.Text;
                addressData.City.Value = city;
            }
            

            resStreet = GetRecognitionResult(streetFieldName);
            addressData.Street.Name = streetFieldName;
            if (resStreet != null)
            {
                street = resStreet.Text;
                addressData.Street.Value = street;
            }

            resCompany = GetRecognitionResult(companyFieldName);
            addressData.Name.Name = companyFieldName;
            if (resCompany != null)
            {
                company     = resCompany.Text;
                addressData.Name.Value = company;
            }

            resFaxNo = GetRecognitionResult(faxFieldName);
            addressData.Fax.Name = faxFieldName;
            if (resFaxNo != null)
            {
                // Strips dots, hyphens, ampersands, commas, spaces, colons, angle brackets,
                // asterisks, apostrophes, exclamation marks, parentheses and slashes, plus a
                // leading 00 or + followed by two digits. For example, +49 (89) 123-45 becomes
                // 8912345.
                faxNo = Regex.Replace(resFaxNo.Text, "\\.|-|&|,| |:|>|\\*|'|<|!|\\(|\\)|^(00|\\+)[1-9][0-9]|\\/", "");
                addressData.Fax.Value = faxNo;
            }

            resPhoneNo = GetRecognitionResult(phoneFieldName);
            addressData.Phone.Name = phoneFieldName;
            if (resPhoneNo != null)
            {
                // Applies the same normalization as for the fax number; BuildPhoneQuery applies it
                // again to the raw text.
                phoneNo = Regex.Replace(resPhoneNo.Text, "\\.|-|&|,| |:|>|\\*|'|<|!|\\(|\\)|^(00|\\+)[1-9][0-9]|\\/", "");
                addressData.Phone.Value = phoneNo;
            }

            resWebPage = GetRecognitionResult(webFieldName);
            addressData.Website.Name = webFieldName;
            if (resWebPage != null)
            {
                web = resWebPage.Text;
                addressData.Website.Value = web;
            }

            resEMail = GetRecognitionResult(eMailFieldName);
            addressData.EMail.Name = eMailFieldName;
            if (resEMail != null)
            {
                email = resEMail.Text;
                addressData.EMail.Value = email;
            }

            resVatId = GetRecognitionResult(vatIdFieldName);
            addressData.VatId.Name = vatIdFieldName;
            if (resVatId != null)
            {
                vatId = resVatId.Text;
                addressData.VatId.Value = vatId;
            }

            resTaxNo = GetRecognitionResult(taxNoFieldName);
            addressData.TaxNo.Name = taxNoFieldName;
            if (resTaxNo != null)
            {
                taxNo = resTaxNo.Text;
                addressData.TaxNo.Value = taxNo;
            }


            resCountry = GetRecognitionResult(countryFieldName);
            addressData.Country.Name = countryFieldName;
            if (resCountry != null)
            {
                country    = resCountry.Text;
                addressData.Country.Value = country;
            } 

            // Only when a number field is configured does its text become both number and the id
            // value passed to the improver.
            if (!string.IsNullOrEmpty(numberFieldname))
            {
                resNumber = GetRecognitionResult(numberFieldname);
                if (resNumber != null)
                {
                    number = resNumber.Text;
                    addressData.Id.Value = number;
                }
            }

            // Bank pairs are collected only when the city field name contains Bill
            // (case-sensitive). Slots 1 to 7 are checked, a BankCodeN without a matching
            // AccountNoN is skipped, and each entry keeps its slot number in Index.
            if (!string.IsNullOrEmpty(cityFieldName) && cityFieldName.IndexOf("Bill") > -1)
            {
                RecognitionResult bankCode = null;
                RecognitionResult accountNo = null;

                for (int I = 1; I < 8; I++)
                {
                    bankCode = GetRecognitionResult("BankCode" + I.ToString());
                    if (bankCode != null)
                    {
                        accountNo = GetRecognitionResult("AccountNo" + I.ToString());
                        if(accountNo != null)
                        {
                            BankData bankData = new BankData();
                            AddressDataField Acc  = new AddressDataField();
                            bankData.AccountNo.Value = accountNo.Text;
                            bankData.AccountNo.Name = accountNo.ItemName;
                            bankData.BankCode.Value = bankCode.Text;
                            bankData.BankCode.Name = bankCode.ItemName;
                            bankData.Index = I;

                            addressData.BankDatas.Add(bankData);
                        }
                    }
                }
            }

            return addressData;
        }

        /// <summary>
        /// Identifies the connection loaded by GetDataConnection. It is read only on the first
        /// InitializeDataCon call that reaches GetDataConnection, so later changes are not picked
        /// up.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get { return this.connectionIdentifier;  }
            set { this.connectionIdentifier = value; }
        }

        private Guid connectionIdentifier = Guid.Empty;

        /// <summary>
        /// Set after the first GetDataConnection call, so that connection is fetched once per
        /// instance.
        /// </summary>
        private bool initializedDatacCon = false;

        /// <summary>
        /// Filled from the configuration arguments in InitializeDataCon and cleared at the start of
        /// every call.
        /// </summary>
        private IDbConnection conn = null;

        /// <summary>
        /// Chooses between two sources. If the configuration has data connections and at least one
        /// argument, conn is taken from the connection map by the first argument and the method
        /// returns at once, leaving dataCon as it was. Otherwise DataConnections must exist, or a
        /// DataConnectionException naming connectionIdentifier is thrown. This check runs on every
        /// call, before the once-only guard.
        /// </summary>
        private void InitializeDataCon()
        {
            conn = null;

            if (this.Configuration != null &&
                this.Configuration.DataConnections != null &&
                this.Configuration.Args != null)
            {
                if (this.Configuration.Args.Any())
                {
                    conn = this.Configuration.DataConnections.DataConnections[this.Configuration.Args[0]];
                    return;
                }
            }

            if (this.DataConnections == null)
            {
                throw new DataConnectionException(string.Format(valreza_Recognition.ResultSorterDataConnectionExistException, connectionIdentifier.ToString()),
                                                         null,
                                                         ExceptionHandlingDefaultActions.Trace);
            }

            if (initializedDatacCon)
                return;

            dataCon = GetDataConnection(connectionIdentifier);

            initializedDatacCon = true;
        }

        private IScriptDataConnection dataCon = null;
        /// <summary>
        /// Flag consulted by CheckWithIDatabaseConnection together with the fuzzy set lookup; it
        /// starts as true.
        /// </summary>
        private bool ret = true;

        /// <summary>
        /// Used when a fuzzy configuration exists and runs no query. It succeeds when a set named
        /// FuzzySet is found and the ret field is true, and fails otherwise. Inside it, this.ret
        /// refers to the field, because the local ret shadows it.
        /// </summary>
        private ImprovementResult CheckWithIDatabaseConnection()
        {
            ImprovementResult ret = new ImprovementResult();
            if (this.Configuration != null && this.Configuration.FuzzyConfig != null)
            {
                // FirstOrDefault returns null when no set has that name, which leads to the failed
                // result below.
                FuzzyImprovementSet imprSet = this.Configuration.FuzzyConfig.Sets.FirstOrDefault(c => c.Name == this.FuzzySet);
                if (imprSet != null)
                {
                    if (this.ret)
                        return new ImprovementResult(true);
                }
            }

            return new ImprovementResult(false);
        }

        /// <summary>
        /// Searches the OCR words on the current page for VAT ids and tax numbers returned by a
        /// lookup, and adds a result for the first exact match. It acts only when the output
        /// succeeded, the page exists, the target field name is set and no result for that field
        /// was read yet. Finding a VAT id returns at once, so the tax number search is skipped in
        /// that call.
        /// </summary>
        public void FindVatId(ScriptDataConnection.DataOutput output)
        {
            SinglePageResultReader page = ocrResults.GetPage(Page);

            if (output != null && output.Succeed && page != null)
            {
                if (!string.IsNullOrEmpty(vatIdFieldName))
                {
                    if (resVatId == null)
                    {
                        if (output.QueryResult != null && output.QueryResult.ContainsKey("Vatid"))
                        {
                            string[] vat = output.QueryResult["Vatid"];
                            foreach (string vatid in vat)
                            {
                                // The comparison is an exact, case-sensitive match against single
                                // OCR words, so a value split across several words is not found.
                                OcrItem item = page.Words.FirstOrDefault(c => c.Text == vatid);
                                if (item != null)
                                {
                                    // Also sets resVatId and vatId, so the VAT id lookup that
                                    // follows in Improve can query by the found id if the current
                                    // lookup fails.
                                    RecognitionResult res = pyOcr.ToRecognitionResult(item, vatIdFieldName, 100, RecognitionType.Text);

                                    _results.AddResult(res);

                                    vatId = res.Text;

                                    resVatId = res;

                                    return;
                                }
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(taxNoFieldName))
                {
                    if (resTaxNo == null)
                    {
                        if (output.QueryResult != null && output.QueryResult.ContainsKey("TaxNumber"))
                        {
                            string[] tax = output.QueryResult["TaxNumber"];
                            foreach (string tId in tax)
                            {
                                OcrItem item = page.Words.FirstOrDefault(c => c.Text == tId);
                                if (item != null)
                                {
                                    // Also sets resTaxNo and taxNo, which enables the tax number
                                    // lookup at the end of Improve.
                                    RecognitionResult res = pyOcr.ToRecognitionResult(item, taxNoFieldName, 100, RecognitionType.Text);

                                    _results.AddResult(res);

                                    taxNo = res.Text;

                                    resTaxNo = res;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the data connection first. It then either hands off to the fuzzy-set check or
        /// requires an enabled dataCon, and runs the lookups in a fixed priority. The first lookup
        /// whose improver succeeds finalizes the results and returns true.
        /// </summary>
        public override ImprovementResult Improve()
        {
            InitializeDataCon();

            // With a fuzzy configuration present the method ends here, before Initialize and
            // InitializeFields, so no field is read or changed.
            if (this.Configuration != null && this.Configuration.FuzzyConfig != null)
            {
                return CheckWithIDatabaseConnection();
            }
            else
            {
                // dataCon is set only by the GetDataConnection path of InitializeDataCon, not by
                // the argument path that sets conn.
                if (dataCon == null || !dataCon.Enabled) return new ImprovementResult(false);
            }
            

            if (!initialized)
            {
                Initialize();
            }

            bool success          = false;
            FuzzyType fuzzyType   = FuzzyType.None;

            // Must come before the lookups, because it fills the res* fields that decide which
            // lookups run.
            AddressData addressData = InitializeFields();

            DataOutput output = null;
            string sql    = "";
            ImprovementResult ret = new ImprovementResult();

            bool vatEnough = false;

            // VatEnough comes from the configuration and is passed unchanged to every improver
            // call; without a configuration it stays false.
            if (this.Configuration != null)
            {
                vatEnough = this.Configuration.VatEnough;
            }

            // Lookup 1, by number, runs only when NumberFieldname is set and its result exists;
            // FindVatId is not called for this lookup.
            if (resNumber != null)
            {
                definitions[0].QueryText = number;
                sql = BuildNumberQuery(number);
                if (sql != "")
                {
                    // The cast requires QueryResults to return a DataOutput.
                    output = (DataOutput)dataCon.QueryResults(sql);
                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        // Writes the improver's AddressData back into the results before
                        // returning. On failure nothing is written here, and the next lookup
                        // reuses the same addressData object.
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Lookup 2, by postal code.
            if (resZip != null)
            {
                definitions[0].QueryText = pyStr.RemoveCountryPrefix(resZip.Text);

                // If the text still starts with a letter, 0 or 1 followed by a hyphen, the first
                // two characters are dropped and zip is updated as well; for example, D-80331
                // becomes 80331.
                if (Regex.IsMatch(definitions[0].QueryText, "^[A-Za-z01]-"))
                {
                    definitions[0].QueryText = definitions[0].QueryText.Substring(2);
                    zip = definitions[0].QueryText;
                }

                // The query uses zip, passed through RemoveCountryPrefix again. zip holds the
                // stripped value when the pattern matched, and the raw result text otherwise.
                sql = BuildQuery(pyStr.RemoveCountryPrefix(zip), city, street, company);
                if (sql != "")
                {
                    output = (DataOutput)dataCon.QueryResults(sql);

                    // Runs before the improver; a VAT id it finds sets resVatId, which enables
                    // lookup 3 if this one fails.
                    FindVatId(output);

                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Lookup 3, by VAT id. For LCID 7177, non-digit characters are removed first, and this
            // change is written into the result itself, so it persists even if the lookup fails.
            if (resVatId != null)
            {
                if (LCID == 7177)
                {
                    resVatId.Text = pyStr.RemoveNonNumberChars(resVatId.Text);
                }

                sql = BuildVatIdQuery(resVatId.Text);
                if (!string.IsNullOrEmpty(sql))
                {
                    output = (DataOutput)dataCon.QueryResults(sql);
                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Lookup 4, by city, selects the same columns as the postal code lookup.
            if (resCity != null)
            {
                sql = BuildCityQuery(resCity.Text);
                if (!string.IsNullOrEmpty(sql))
                {
                    output = (DataOutput)dataCon.QueryResults(sql);
                    FindVatId(output);
                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Lookup 5, by phone; the text is normalized again inside BuildPhoneQuery.
            if (resPhoneNo != null)
            {
                sql = BuildPhoneQuery(resPhoneNo.Text);
                if (!string.IsNullOrEmpty(sql))
                {
                    output = (DataOutput)dataCon.QueryResults(sql);
                    FindVatId(output);
                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Lookup 6, by tax number. FindVatId can only add a VAT id here, because resTaxNo is
            // already set.
            if (resTaxNo != null)
            {
                sql = BuildTaxNoQuery(resTaxNo.Text);
                if (!string.IsNullOrEmpty(sql))
                {
                    output = (DataOutput)dataCon.QueryResults(sql);
                    FindVatId(output);
                    improver.Improve(output, dataCon, addressData, vatEnough);
                    if (improver.Succeed)
                    {
                        FinalizeResults(addressData);

                        return new ImprovementResult(true);
                    }
                }
            }

            // Reached when every applicable lookup failed or was skipped. success and fuzzyType
            // are never changed above, so this always reports false with FuzzyType.None.
            return new ImprovementResult(success, fuzzyType);
        }

        /// <summary>
        /// Completes the SalesTaxNo result from a known VAT id. The prefix is DE for country text
        /// D, FR or GB for those same texts, and empty otherwise. A result that starts with a digit
        /// 1-9 and occurs inside vatId gets the prefix and is marked valid; an exact match is
        /// marked valid unchanged. Example: country D, result 123456789 and vatId DE123456789 give
        /// DE123456789, marked valid. It reads the result named SalesTaxNo directly, not through
        /// VatIdFieldName.
        /// </summary>
        private void BuildVatId(RecognitionResult resCountry, string vatId)
        {
            if (resCountry == null || string.IsNullOrEmpty(resCountry.Text)) return;
            RecognitionResult res = GetRecognitionResult("SalesTaxNo");

            if (res == null || string.IsNullOrEmpty(res.Text)) return;

            string st = "";
            if (resCountry.Text == "D")
            {
                st = "DE";
            }

            if (resCountry.Text == "FR")
            {
                st = "FR";
            }
            else if (resCountry.Text == "GB")
            {
                st = "GB";
            }

            if (Regex.IsMatch(res.Text, "^[1-9]") && vatId.IndexOf(res.Text) > -1)
            {
                res.Text = st + res.Text;
                res.Valid = true;
            }
            else if (res.Text == vatId)
            {
                res.Valid = true;
            }
        }

        /// <summary>
        /// Spaces are removed before escaping, so DE 123 456 789 is queried as DE123456789. An
        /// empty or null id returns an empty string, and the lookup is skipped.
        /// </summary>
        private string BuildVatIdQuery(string vatid)
        {
            string sql = "";
            if (string.IsNullOrEmpty(vatid)) return "";

            sql = "select * from " + this.table + "  where Vatid = '" + EscapeSqlValue(vatid.Replace(" ", "")) + "'";

            return sql;
        }

        /// <summary>
        /// Works like BuildVatIdQuery but filters on the TaxNumber column.
        /// </summary>
        private string BuildTaxNoQuery(string taxNo)
        {
            string sql = "";
            if (string.IsNullOrEmpty(taxNo)) return "";

            sql = "select * from " + this.table + "  where TaxNumber = '" + EscapeSqlValue(taxNo.Replace(" ", "")) + "'";

            return sql;
        }

        /// <summary>
        /// Applies the same character-stripping pattern as InitializeFields and compares against
        /// the PhoneFuzzy column; the pattern also removes apostrophes.
        /// </summary>
        private string BuildPhoneQuery(string phone)
        {
            string sql = "";
            if (string.IsNullOrEmpty(phone)) return "";

            sql = "select * from " + this.table + "  where PhoneFuzzy = '" + Regex.Replace(phone, "\\.|-|&|,| |:|>|\\*|'|<|!|\\(|\\)|^(00|\\+)[1-9][0-9]|\\/", "") + "'";

            return sql;
        }

        /// <summary>
        /// Builds the same select list as BuildQuery but filters on the city column; an empty or
        /// null city returns an empty string.
        /// </summary>
        private string BuildCityQuery(string city)
        {
            string sql = "";
            string supId = "";
            string cityCol = "";

            if (string.IsNullOrEmpty(city))
                return "";

            if (!string.IsNullOrEmpty(cityColumnName))
            {
                cityCol = cityColumnName + ",";
            }

            if (!string.IsNullOrEmpty(supplierIdColumnName))
            {
                supId = supplierIdColumnName + ",";
            }

            sql = "select " + streetColumnName + "," + zipColumnName + "," + supId + cityCol + companyColumnName + " from " + this.table + "  where " + cityColumnName + " = '" + EscapeSqlValue(city) + "'";

            return sql;
        }
    }
}
