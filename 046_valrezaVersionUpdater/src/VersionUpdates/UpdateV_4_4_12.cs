/*
 * Brings the data to the 4.4.12 level in three steps. It runs the UpdateV_4_4_12 SQL resource and
 * makes sure five currency fields exist. It makes sure a doctype named "Zahlungsavis" exists, with
 * standard doctype RemittanceAdvice. It then gives every doctype returned by GetDoctypes the
 * Barcode, ExternalClientNumber and SupplierRefId fields where they are not yet active. The field
 * and doctype steps check before they add, so anything already in place is reused rather than
 * inserted again. All services come from the IServiceFactory passed to ExecuteUpdate.
 */
namespace valreza.VersionUpdater.VersionUpdates
{
    using System.Linq;

    using valreza.AF.Common.Logging;
    using valreza.AF.Core.Services;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Doctypes;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.VersionUpdater.Attributes;
    using valreza.VersionUpdater.Interfaces;
    using valreza.VersionUpdater.Properties;

    /// <summary>
    /// Feld für Zahlungsavis
    /// </summary>
    [Version(4, 4, 12, 0, 0, false)]
    [VersionDescription("Dokumenttyp Zahlungsavis anlegen")]
    public class UpdateV_4_4_12 : VersionUpdaterBase
    {
        #region Static Fields

        /// <summary>
        /// The _log.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_12));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the module.
        /// </summary>
        public override string Module
        {
            get
            {
                // Returns the fixed string "CaptureThis.Core"; UpdateV_4_4_13 returns the same
                // value.
                return "CaptureThis.Core";
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The execute update.
        /// </summary>
        /// <param name="serviceFactory">
        /// The service factory.
        /// </param>
        /// <returns>
        /// The <see cref="IVersionUpdateResult"/>.
        /// </returns>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The SQL script runs before any service work; if it throws, no field or doctype below
            // is touched.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_12);

            var fieldService = serviceFactory.Get<IFieldService>();
            var ftService = serviceFactory.Get<IFieldTypeService>();

            // The currency field type is looked up once and shared by the five calls below, which
            // differ only in the internal name.
            var currencyFieldType = ftService.GetFieldTypeByInternalName("Currency");
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AmountForPaymentModification1", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AmountForPaymentModification2", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AmountForPaymentModification3", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AmountForPaymentModification4", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AmountForPaymentNet", false, true, FieldValueType.Value.Value);

            var doctypeService = serviceFactory.Get<IDoctypeService>();
            // Only a null result leads to a new doctype being built and inserted; a non-null
            // result is kept as it is, so this step does not insert the name a second time.
            var doctype = doctypeService.TryGetDoctypeByName("Zahlungsavis");
            
            if (doctype == null)
            {
                doctype = new Doctype
                {
                    Name = "Zahlungsavis",
                    StandardDoctype = CaptureThis.Common.Doctypes.StandardDoctype.RemittanceAdvice
                };
                doctypeService.Insert(doctype);
            }

            // Add standard doctype fields
            AddMinimumDoctypeFields(doctypeService, fieldService);

            // Success is always true here; a failure in any step above leaves the method through
            // an exception instead.
            return new StandardVersionUpdateResult
                {
                    Success = true
                };
        }
        #endregion

        #region Methods

        /// <summary>
        /// The add minimum doctype fields.
        /// </summary>
        /// <param name="doctypeService">
        /// The doctype service.
        /// </param>
        /// <param name="fieldService">
        /// The field service.
        /// </param>
        /// <remarks>
        /// Fügt die Mindestfelder für einen Dokumenttyp hinzu
        /// </remarks>
        private static void AddMinimumDoctypeFields(IDoctypeService doctypeService, IFieldService fieldService)
        {
            // All three fields must already exist: each is dereferenced by Id inside the loop, so
            // a null from any lookup throws a NullReferenceException as soon as there is at least
            // one doctype.
            var barcodeField = fieldService.GetFieldByInternalName("Barcode");
            var clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            var senderField = fieldService.GetFieldByInternalName("SupplierRefId");
            var allDoctypes = doctypeService.GetDoctypes();
            // For each doctype, a field is added only when no active field carries its Id.
            // Example: a doctype whose active fields hold Barcode but not ExternalClientNumber or
            // SupplierRefId gets two AddFieldToDoctype calls, one per missing field, and none for
            // Barcode.
            foreach (var doctype in allDoctypes)
            {
                if (!doctype.ActiveFields.Any(x => x.Id == barcodeField.Id))
                {
                    doctypeService.AddFieldToDoctype(barcodeField.Id, doctype.Id);
                }

                if (!doctype.ActiveFields.Any(x => x.Id == clientField.Id))
                {
                    doctypeService.AddFieldToDoctype(clientField.Id, doctype.Id);
                }

                if (!doctype.ActiveFields.Any(x => x.Id == senderField.Id))
                {
                    doctypeService.AddFieldToDoctype(senderField.Id, doctype.Id);
                }
            }
        }
        #endregion
    }
}
