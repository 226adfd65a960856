/*
 * Core module update to 4.6.2, run in a fixed order. It runs the bundled SQL script, sets every
 * profile active, and then, only when the default profile is the BUCHHALTUNG profile, removes the
 * InvoiceDate and InvoiceNumber fields from each line item type. The result always reports
 * success.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Collections.Generic;
using System.Linq;


namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(major: 4, minor: 6, build: 2, revision: 0), VersionDescription("4.6.2 - LogEntries cleanup und foreignkey (Achtung dauert ggf. ein paar Minuten...)")]
    public class UpdateV_4_6_2 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_2));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {   
            WriteInfoToUI("Run SQL-Script");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_2, throwIfScriptFileNotFound: false, runInTransaction: false);

            WriteInfoToUI("Update Profiles...");
            SqlScriptRunner.RunScriptFile("UPDATE [Profiles] SET IsActive = 1", throwIfScriptFileNotFound: false, runInTransaction: false);

            WriteInfoToUI("RemoveInvoiceDateAndInvoiceNumberFromBookingTable");
            IProfileService profileService = serviceFactory.Get<IProfileService>();
            // Only the default profile decides whether the line item types are changed.
            var profileResult = profileService.GetDefaultProfile();
            RemoveInvoiceDateAndInvoiceNumberFromBookingTable(serviceFactory, profileResult);

            return new StandardVersionUpdateResult() { Success = true };
        }

        private static void RemoveInvoiceDateAndInvoiceNumberFromBookingTable(AF.Core.Services.IServiceFactory serviceFactory, Learning.Domain.Entities.Profiles.Profile profile)
        {
            // The name comparison ignores case. For any other default profile, line item types are
            // left untouched.
            if (string.Equals(profile.Name, CaptureThis.Common.Profiles.ProfileNameConstants.BUCHHALTUNG, System.StringComparison.InvariantCultureIgnoreCase))
            {
                var lineItemTypeService = serviceFactory.Get<ILineItemTypeService>();
                List<LineItemType> bookingLineItemTypes = lineItemTypeService.GetLineItemTypes();

                foreach (LineItemType lineItemType in bookingLineItemTypes)
                {
                    // Columns are filled from the type's fields first, so the Fields dictionary is
                    // populated before it is searched.
                    if (!lineItemType.AreColumnsFilled)
                    {
                        List<Learning.Domain.Entities.Recognition.Field> fields = lineItemTypeService.GetFields(lineItemType.Id);
                        lineItemType.FillColumns(fields);
                    }

                    bool changed = false;

                    // FirstOrDefault on a dictionary returns a default pair with a null Value when
                    // nothing matches, which is why Value is tested instead of the pair itself.
                    var invoiceDateRecord = lineItemType.Fields.FirstOrDefault(x => x.Value.InternalName == "InvoiceDate");
                    if (invoiceDateRecord.Value != null)
                    {
                        lineItemType.Fields.Remove(invoiceDateRecord.Key);
                        changed = true;
                    }

                    var invoiceNumberRecord = lineItemType.Fields.FirstOrDefault(x => x.Value.InternalName == "InvoiceNumber");
                    if (invoiceNumberRecord.Value != null)
                    {
                        lineItemType.Fields.Remove(invoiceNumberRecord.Key);
                        changed = true;
                    }

                    // A type is saved only when at least one of the two fields was removed.
                    if (changed) lineItemTypeService.Update(lineItemType);

                }

                // The reload is forced so that cached line item types reflect the removed fields.
                lineItemTypeService.LoadLineItemTypesIntoCache(force: true);
            }
        }
    }
}
