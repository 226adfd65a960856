/*
 * Adds a barcode and a client number to a scanned document's container before it is processed
 * further. Process runs two steps in order. The first takes the barcode from the document's file
 * name and stores it both as a field and as the container's Barcode. The second picks a client
 * from the client service, using the default profile's settings when there are several, and writes
 * its external number as a field. When a profile setting allows it, the second step also looks the
 * number up in a value list and adds that entry as one more field.
 */
using System;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;

namespace valreza.Jalretor.WebServiceClients.ScanMonitor
{
    [Programmability("Erweiterte Eigenschaften in Document Tabelle füllen (Mandant & Barcode) - ScanMonitor", 999999)]
    [Obsolete("Kann nach Merge 4.11 entfernt werden", false)]
    public class FileImportFromScanMonitor : IPreInputFileProcessing
    {
        /// <summary>
        /// One logger shared by all instances, used only for the errors about the default client.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileImportFromScanMonitor));

        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            // A container that is not a DocumentContainer becomes null here; the other three
            // parameters are never read.
            var dcInput = documentContainer as DocumentContainer;
            CreateBarcode(dcInput);
            CreateClientNumber(dcInput);
        }

        private void CreateBarcode(DocumentContainer dcInput)
        {
            // DocumentContainer.DocumentFields.Add
            var df = new DocumentField();
            df.FieldName = "Barcode";
            df.InternalNameOfField = "Barcode";

            // The barcode is the header's file name without folder or extension, so
            // "C:\scan\4711.pdf" yields "4711".
            var barcode = Path.GetFileNameWithoutExtension(dcInput.Header.DocumentFileName);
            df.InternalValue = barcode;
            df.Text = barcode;
            // AddOrReplaceDocumentField keeps running this twice from adding a second Barcode
            // field.
            dcInput.AddOrReplaceDocumentField(df);

            // DocumentContainer.Barcode
            dcInput.Barcode = barcode;
        }

        private static void CreateClientNumber(DocumentContainer dcInput)
        {
            var resolver = Kernel.Instance;
            // Settings are read from the default profile taken from the kernel, not from the
            // profile passed to Process.
            var profile = resolver.Get<IProfileService>().GetDefaultProfile();

            var clientService = resolver.Get<IClientService>();

            string clientNumber;

            var clients = clientService.GetClients();

            // No clients yields a null number, one client is used as is, and several need the
            // DEFAULT_MANDANT_NO setting to choose between them.
            if (clients.Count < 1)
            {
                clientNumber = null;
            }
            else if (clients.Count == 1)
            {
                var client = clients.First();
                clientNumber = client.ExternalNumber;
            }
            else
            {
                string defaultMandantNo;
                profile.CustomSettings.TryGetValue(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, out defaultMandantNo);
                if (!string.IsNullOrWhiteSpace(defaultMandantNo))
                {
                    // The configured number must equal a client's ExternalNumber exactly; a
                    // missing match is logged and thrown, which stops the import.
                    var client = clients.FirstOrDefault(x => x.ExternalNumber == defaultMandantNo);
                    if (client != null)
                    {
                        clientNumber = client.ExternalNumber;
                    }
                    else
                    {
                        _log.ErrorFormat("Der default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo);
                        throw new InvalidOperationException(string.Format("Der default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo));
                    }
                }
                else
                {
                    // A missing or blank setting is only logged, and the document goes on with no
                    // client number.
                    _log.Error("Es wurde kein Default Mandant hinterlegt!");
                    clientNumber = null;
                }
            }

            // DocumentContainer.DocumentFields.Add
            var df = new DocumentField();
            df.FieldName = "MandantNo";
            df.InternalNameOfField = "ExternalClientNumber";
            df.InternalValue = clientNumber;
            df.Text = clientNumber;
            dcInput.AddOrReplaceDocumentField(df);

            // The value-list lookup below runs only when this setting yields true; the call is
            // passed true as its third argument.
            if (ProfileExtension.GetCustomSettingValue(profile, ProfileCustomSettingConstants.Use411ClientSyncLogic, true)) // Profile.CustomSettings.Use411ClientSyncLogic
            {
                if (clientNumber != null)
                {
                    var fieldService = resolver.Get<IFieldService>();
                    var valueListService = resolver.Get<IValueListService>();

                    var field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    // Only the first value list of the CompanyOrganizationvalreZa3 field is
                    // searched.
                    IDatabaseSearchCache dbc = valueListService.CreateDatabaseSearchCache(field.ValueLists[0], false);

                    // The client number is the lookup key; when nothing matches, no extra field is
                    // added.
                    var valueList = dbc.GetEntryByKey(clientNumber);
                    if (valueList != null)
                    {
                        var df1 = new DocumentField()
                        {
                            FieldId = field.Id,
                            FieldName = field.Name,
                            InternalNameOfField = field.InternalName,
                        };

                        df1.Set(valueList);

                        dcInput.AddOrReplaceDocumentField(df1);
                    }
                }
            }
        }
    }
}
