/*
 * Renames recognition fields that still carry bill-side names to their sender-document names, as a
 * profile update. Execute loads all fields once and passes each old name to CheckAndChangeField,
 * which looks the new name up in a lazily built map, writes it to both Name and InternalName and
 * saves the field through the field service. Any saved rename sets a flag that ProfileChanged
 * hands to the caller, which decides whether the profile is stored again. If the loaded fields
 * already carry the new names, nothing matches and the flag stays false.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Workflow.Supervisor.Updates
{
    public class UpdateSenderDocumentFieldsB20330 : UpdateWithProfileBase
    {
        #region Members

        /// <summary>
        /// Starts false and turns true only after a field has been saved; it is never reset, so an
        /// instance keeps reporting a change made by any earlier Execute.
        /// </summary>
        private bool _profileChanged = false;
        /// <summary>
        /// Old field name to new name; null until first read through
        /// BillToSenderDocumentNameMapping.
        /// </summary>
        private Dictionary<string, string> _billToSenderDocumentNameMapping;
        private IFieldService _fieldService;

        #endregion

        #region Properties

        /// <summary>
        /// Builds the map on first access, so callers never get null.
        /// </summary>
        private Dictionary<string, string> BillToSenderDocumentNameMapping
        {
            get
            {
                InitializeBillToSenderDocumentNameMapping();

                return _billToSenderDocumentNameMapping;
            }
        }

        /// <summary>
        /// Resolved from the IoC kernel on first use and reused for every later read and update.
        /// </summary>
        private IFieldService FieldService
        {
            get
            {
                if (_fieldService == null)
                {
                    _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                }

                return _fieldService;
            }
        }
        #endregion

        #region CTOR

        public UpdateSenderDocumentFieldsB20330(Profile profile) : base(profile)
        {
        }

        #endregion

        #region IUpdate Members

        /// <summary>
        /// The 24 names passed here are exactly the keys of the map, so a call can only stop early
        /// when no field with that name exists.
        /// </summary>
        public override void Execute()
        {
            List<Field> fields = FieldService.GetFields();

            CheckAndChangeField(fields, "AccountNo1");
            CheckAndChangeField(fields, "AccountNo2");
            CheckAndChangeField(fields, "AccountNo3");
            CheckAndChangeField(fields, "AccountNo4");
            CheckAndChangeField(fields, "AccountNo5");
            CheckAndChangeField(fields, "BankCode1");
            CheckAndChangeField(fields, "BankCode2");
            CheckAndChangeField(fields, "BankCode3");
            CheckAndChangeField(fields, "BankCode4");
            CheckAndChangeField(fields, "BankCode5");
            CheckAndChangeField(fields, "BillCity");
            CheckAndChangeField(fields, "BillCountry");
            CheckAndChangeField(fields, "BilleMail");
            CheckAndChangeField(fields, "BillIban1");
            CheckAndChangeField(fields, "BillIban2");
            CheckAndChangeField(fields, "BillIban3");
            CheckAndChangeField(fields, "BillIban4");
            CheckAndChangeField(fields, "BillIban5");
            CheckAndChangeField(fields, "BillCompany");
            CheckAndChangeField(fields, "BillPhoneNo");
            CheckAndChangeField(fields, "BillStreet");
            CheckAndChangeField(fields, "TaxNo");
            CheckAndChangeField(fields, "SalesTaxNo");
            CheckAndChangeField(fields, "BillZipCode");
        }

        private void CheckAndChangeField(List<Field> fields, string fieldName)
        {
            // Matches Name with ordinal, case-sensitive Equals and takes only the first field with
            // that name.
            var senderDocumentIdField = fields.Find(x => x.Name.Equals(fieldName));

            if (senderDocumentIdField == null)
            {
                return;
            }

            if (!BillToSenderDocumentNameMapping.ContainsKey(fieldName))
            {
                return;
            }

            string newFieldName = BillToSenderDocumentNameMapping[fieldName];

            // Both names get the same new value, so lookups by name and by internal name then use
            // the sender-document name.
            senderDocumentIdField.Name = newFieldName;
            senderDocumentIdField.InternalName = newFieldName;

            // Each renamed field is saved on its own as soon as it is changed, so an exception
            // here leaves the fields saved before it already renamed.
            FieldService.Update(senderDocumentIdField);

            _profileChanged = true;
        }

        public override bool ProfileChanged()
        {
            return _profileChanged;
        }

        #endregion
        /// <summary>
        /// Runs only while the field is null, so the map is built once per instance; for example
        /// "AccountNo1" maps to "SenderAccountNo1Document" and "BillCompany" to
        /// "SenderNameDocument".
        /// </summary>
        private void InitializeBillToSenderDocumentNameMapping()
        {
            if (_billToSenderDocumentNameMapping != null)
            {
                return;
            }

            _billToSenderDocumentNameMapping = new Dictionary<string, string>()
            {
                { "AccountNo1", "SenderAccountNo1Document" },
                { "AccountNo2", "SenderAccountNo2Document" }, 
                { "AccountNo3", "SenderAccountNo3Document" }, 
                { "AccountNo4", "SenderAccountNo4Document" }, 
                { "AccountNo5", "SenderAccountNo5Document" },
                { "BankCode1", "SenderBankCode1Document" }, 
                { "BankCode2", "SenderBankCode2Document" }, 
                { "BankCode3", "SenderBankCode3Document" },
                { "BankCode4", "SenderBankCode4Document" }, 
                { "BankCode5", "SenderBankCode5Document" }, 
                { "BillCity", "SenderCityDocument" },
                { "BillCountry", "SenderCountryDocument" }, 
                { "BilleMail", "SenderEmailDocument" }, 
                { "BillIban1", "SenderIban1Document" },
                { "BillIban2", "SenderIban2Document" },
                { "BillIban3", "SenderIban3Document" },
                { "BillIban4", "SenderIban4Document" }, 
                { "BillIban5", "SenderIban5Document" }, 
                { "BillCompany", "SenderNameDocument" },
                { "BillPhoneNo", "SenderPhoneDocument" }, 
                { "BillStreet", "SenderStreetDocument" }, 
                { "TaxNo", "SenderTaxNoDocument" }, 
                { "SalesTaxNo", "SenderVatIdDocument" }, 
                { "BillZipCode", "SenderZipDocument" }
            };
        }
    }
}
