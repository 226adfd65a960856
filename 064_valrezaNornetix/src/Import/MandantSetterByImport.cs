/*
 * Fills client-related fields of an incoming document before further input processing. Process
 * sets a barcode from the document's file name, then picks a client number from the registered
 * clients and the default profile, storing each result as a document field. When the profile's 411
 * client sync setting is on, which it is if absent, the client number is also looked up in the
 * value list of the CompanyOrganizationvalreZa3 field, and a matching row becomes a further field.
 * Services are resolved from the static IoC kernel at call time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Ninject;

using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.CaptureThis.Common.Assemblies;

using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Nornetix.Import
{
    [Obsolete("Kann nach Merge 4.11 entfernt werden", false)]
    [Programmability("Erweiterte Eigenschaften in Document Tabelle füllen (Mandant & Barcode) - Nornetix", 999999)]
    public class MandantSetterByImport : IPreInputFileProcessing
    {
        /// <summary>
        /// Shared by all instances; used only to report a missing or unmatched default client.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MandantSetterByImport));

        /// <summary>
        /// Doc Table->Field->'Barcode' befüllen anhand des Dateinamens.
        /// </summary>
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            // Both helpers write into this container; the client step does not read the barcode
            // set before it.
            DocumentContainer dcInput = documentContainer as DocumentContainer;

            //eigener Barcode; danach wird dieser vom Barcodeservice nochmal überschrieben
            CreateBarcode(dcInput);

            CreateClientNumber(dcInput);
        }
        
        private void CreateBarcode(DocumentContainer dcInput)
        {
            DocumentField documentFieldBarcode = new DocumentField();
            documentFieldBarcode.FieldName = "Barcode";
            documentFieldBarcode.InternalNameOfField = "Barcode";

            // The container header's file name loses its folder and extension, e.g.
            // "C:\in\Scan_0042.pdf" gives "Scan_0042", which becomes the field's value and text
            // and the container's Barcode.
            var filename = Path.GetFileNameWithoutExtension(dcInput.Header.DocumentFileName);
            documentFieldBarcode.InternalValue = filename;
            documentFieldBarcode.Text = filename;
            dcInput.Barcode = filename;

            // Add-or-replace means a second run on the same container overwrites the Barcode field
            // instead of adding another.
            dcInput.AddOrReplaceDocumentField(documentFieldBarcode);
        }

        /// <summary>
        /// Doc Table->Field->'MandantNo' befüllen. <br/>
        /// </summary>
        private static void CreateClientNumber(DocumentContainer dcInput)
        {
            // The default profile is used here, not the profile passed to Process; it drives both
            // the default client lookup and the 411 switch below.
            var profile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetDefaultProfile();

            string externalCustomerNumber;
            List<Client> clients = IoC_Kernel.Kernel.Instance.Get<IClientService>().GetClients();

            // No clients gives null; exactly one client gives its external number, ignoring any
            // default setting; with several, the profile's default client number decides.
            if (clients.Count < 1)
                externalCustomerNumber = null;
            else if (clients.Count == 1)
            {
                Client singleClient = clients.First();
                externalCustomerNumber = singleClient.ExternalNumber;
            }
            else
            {
                // Es gibt mehr als 1 Mandant - wir suchen nach einem Default Wert
                string defaultMandantNo;
                // A missing key leaves defaultMandantNo null, which leads to the logged error and
                // a null number below.
                profile.CustomSettings.TryGetValue(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, out defaultMandantNo);
                if (!string.IsNullOrWhiteSpace(defaultMandantNo))
                {
                    // Kann eine null Value zurückliefern
                    var client = clients.FirstOrDefault((x) => x.ExternalNumber == defaultMandantNo);
                    if (client != null)
                        externalCustomerNumber = client.ExternalNumber;
                    else
                    {
                        _log.ErrorFormat("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo);
                        // A configured default that matches no client stops processing with an
                        // exception, while a missing default only logs and continues with null.
                        throw new InvalidOperationException(string.Format("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo));
                    }
                }
                else
                {
                    _log.Error("Es wurde kein Default Mandant hinterlegt!");
                    externalCustomerNumber = null;
                }
            }

            // The field is written even when the number is null, so a MandantNo field always
            // exists afterwards.
            DocumentField documentFieldMandantNo = new DocumentField();
            documentFieldMandantNo.InternalNameOfField = "ExternalClientNumber";
            documentFieldMandantNo.FieldName = "MandantNo";
            documentFieldMandantNo.InternalValue = externalCustomerNumber;
            documentFieldMandantNo.Text = externalCustomerNumber;

            dcInput.AddOrReplaceDocumentField(documentFieldMandantNo);
            
            #region Ist.411 Hack: CompanyOrganizationvalreZa3 Wert auf den Mandant setzen
            // Das wird nur als 411 Sync Logic Workaround verwendet. Siehe Ist-Spezifikation:
            // 411 ClientSyncLogic wird also nicht angewendet wenn CompanyOrganizationvalreZa3 gesetzt ist (was in diesem Fall der Fall ist)
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
                if (externalCustomerNumber != null)
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    Field field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    // Only the field's first value list is searched.
                    IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(field.ValueLists[0], false);
                    ValueRow valueRow = cache.GetEntryByKey(externalCustomerNumber, -1, null, true) as ValueRow;
                    // If the key has no entry, or the entry is not a ValueRow, no field is added.
                    if (valueRow != null)
                    {
                        DocumentField documentFieldCustomerNumber = new DocumentField
                        {
                            FieldId = field.Id,
                            FieldName = field.Name,
                            InternalNameOfField = field.InternalName
                        };
                        documentFieldCustomerNumber.Set(valueRow);
                        dcInput.AddOrReplaceDocumentField(documentFieldCustomerNumber);
                    }
                }
            #endregion
        }
    }
}
