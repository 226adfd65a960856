/*
 * Enriches an imported document with values from a companion text file, then adds a barcode and
 * resolves the client. Process reads tagged values such as Mandant and Belegart from the text file
 * and adds them as document fields. It then derives the barcode from the document file name and
 * passes the Mandant value to CreateClientNumber. CreateClientNumber chooses an external client
 * number from the configured clients, the tag value or the default profile's setting. It stores
 * that number as the MandantNo field and, where a matching client exists, as the ClientId
 * property. When the Use411 setting is on, it also fills the organisation field from a value-list
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;
using valreza.Workflow.Core;

namespace Bookkeepers.Input
{
	[Obsolete("Kann nach Merge 4.11 entfernt werden",false)]
    [Programmability("Erweiterte Eigenschaften in Document Tabelle füllen (Mandant & Barcode) - Bookkeepers", 999999)]
    public class FileImport : IPreInputFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileImport));
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            // The container must be a DocumentContainer; any other type gives null here and the
            // next line throws a NullReferenceException.
            var dcInput= documentContainer as DocumentContainer;
            // The incoming fileName is replaced by the path of the companion text file, which
            // GetNewFileName derives from the container's origin hint.
            fileName = dcInput.PropOriginHint.GetNewFileName("txt");
            if (!File.Exists(fileName))
            {
                throw new Exception("Mandant file is missing");
            }

            List<string> propertyList = new List<string>();
            propertyList.Add("Belegart");
            propertyList.Add("Berater");
            propertyList.Add("Mandant");
            propertyList.Add("Buchungsmonat");
            propertyList.Add("Buchungsjahr");
            propertyList.Add("DokumentEingangsTyp");

            // Tags missing from the file are simply absent from the result, so only the tags that
            // were found become fields below.
            Dictionary<string, string> properties = GetPropertiesFromInputFile(propertyList, fileName);
            foreach (KeyValuePair<string, string> property in properties)
            {
                // Each found tag becomes a field named after the tag, with Page -1.
                dcInput.FieldCollection.Add(property.Key,new DocumentField(){FieldName = property.Key,Text = property.Value,Page = -1});
            }

            // The barcode depends only on the document file name, so it can be built before the
            // client is resolved.
            CreateBarcode(dcInput);
            // A missing Mandant tag passes null, which single-client setups never use.
            string mandant;
            properties.TryGetValue("Mandant", out mandant);
            CreateClientNumber(dcInput,mandant);

            
        }

         private void CreateBarcode(valreza.Workflow.Core.DocumentContainer dcInput)
        {
            DocumentField barcode = new DocumentField();
            barcode.FieldName = "Barcode";
            barcode.InternalNameOfField = "Barcode";
            // Only the part before the first underscore is kept, for example "4711_scan.pdf" gives
            // "4711".
            var ba = GetBarcodeFromFileName(dcInput.Header.DocumentFileName);
            barcode.InternalValue = ba;
            barcode.Text = ba;
            dcInput.AddOrReplaceDocumentField(barcode);
            dcInput.Barcode = ba;
        }
        /// <summary>
        /// Resolves the client in this order: with exactly one configured client, that client's
        /// number is used and clientNumber is ignored. With more clients, clientNumber is used,
        /// falling back to the default profile's DEFAULT_MANDANT_NO. The result, possibly null, is
        /// always written as the MandantNo field.
        /// </summary>
        private void CreateClientNumber(DocumentContainer dcInput, string clientNumber)
        {
            string externalClientNo ;
            DocumentField externalClientNumber = new DocumentField();
            externalClientNumber.FieldName = "MandantNo";
            externalClientNumber.InternalNameOfField = "ExternalClientNumber";


                
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();

            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            // No configured clients leaves the number null, so neither the ClientId property nor
            // the organisation field is set.
            if(clients.Count < 1 )
            {
                externalClientNo = null;
            }
            else if (clients.Count == 1)
            {
                Client client = clients.First();

                externalClientNo = client.ExternalNumber;
            }
            else // mehr als 1 Mandant
            {
				// Several clients: the tag value from the text file decides. It is not checked
				// against the client list here; a value that matches no client still becomes the
				// MandantNo text.
				externalClientNo = clientNumber;

                if (string.IsNullOrEmpty(externalClientNo))
                {
                    //Default Mandanten verwenden ...
                    var defaultMandantNo = profile.GetCustomSettingText(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO);
                    if (!string.IsNullOrWhiteSpace(defaultMandantNo))
                    {
                        // The default number must match a client's ExternalNumber exactly (ordinal
                        // string equality); otherwise the else branch throws and the import of
                        // this document stops.
                        Client defaultClient = (from x in clients where (x.ExternalNumber == defaultMandantNo) select x).FirstOrDefault<Client>();
                        if (defaultClient != null)
                        {
                            externalClientNo = defaultClient.ExternalNumber;

                            // ClientId is written here and again by the block after this branch
                            // for the same number, so either write alone would give the same
                            // result.
                            if (dcInput.PropertyCollection.ContainsKey("ClientId"))
                            {
                                dcInput.PropertyCollection["ClientId"].Value = defaultClient.Id.ToString();
                            }
                            else
                            {
                                dcInput.PropertyCollection.Add("ClientId",new DocumentProperty()
	                            {
		                            Name = "ClientId",Value = defaultClient.Id.ToString()
	                            });
                            }
                        }
                        else
                        {
                            //zu verwendender Default Mandant nicht gefunden !!!
                            _log.ErrorFormat("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo);
                            throw new InvalidOperationException(string.Format("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo));
                        }
                    }
                    else
                    {
                        // Without a configured default, the document continues with no client
                        // number instead of failing.
                        _log.Error("Es wurde kein Default Mandant hinterlegt!");
                        externalClientNo = null;
                    }

                }
            }

			// set externalClientNo to Documentcontainer property!
			if(!string.IsNullOrEmpty(externalClientNo)) 
			{
				// Matches by exact ExternalNumber; when no client matches, ClientId is left as it
				// was.
				Client client = (from x in clients where (x.ExternalNumber == externalClientNo) select x).
									FirstOrDefault<Client>();

				if(client != null)
				{
					if(dcInput.PropertyCollection.ContainsKey("ClientId"))
					{
						dcInput.PropertyCollection["ClientId"].Value = client.Id.ToString();
					}
					else
					{
						dcInput.PropertyCollection.Add("ClientId",new DocumentProperty()
						{
							Name = "ClientId",Value = client.Id.ToString()
						});
					}
				}
			}

			// This field is replaced even when the number is null, so a MandantNo field taken from
			// the file is overwritten.
			externalClientNumber.InternalValue = externalClientNo;
            externalClientNumber.Text = externalClientNo;
            dcInput.AddOrReplaceDocumentField(externalClientNumber);


            // The organisation field is only filled when this profile setting is on and a client
            // number was resolved.
            var use411 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true);
            if (use411)
            {
                
                if (externalClientNo!=null)
                {
                    var container = GetProfile(dcInput);
                
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    Field orgUnit = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    // Assumes the CompanyOrganizationvalreZa3 field exists and has at least one
                    // value list; otherwise this throws.
                    IDatabaseSearchCache clientNoCache = valueListService.CreateDatabaseSearchCache(orgUnit.ValueLists[0], false);
                    // The external client number is the lookup key; when no row matches, no
                    // organisation field is added.
                    var row = clientNoCache.GetEntryByKey(externalClientNo, -1, null);
                    if (row != null)
                    {
                        DocumentField tfecDocumentField = new DocumentField()
                        {
                            FieldId = orgUnit.Id,
                            FieldName = orgUnit.Name,
                            InternalNameOfField = orgUnit.InternalName
                        };

                        // The field is filled from the matched row before it replaces any existing
                        // field of the same name.
                        tfecDocumentField.Set(row);
                        dcInput.AddOrReplaceDocumentField(tfecDocumentField);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the profile in this order: by AssignedProfileId when it is above 0, else by
        /// AssignedProfileName when it is not blank, else the default profile.
        /// </summary>
        private static Profile GetProfile(DocumentContainer container)
        {
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile;
            if (container.Header.AssignedProfileId > 0)
                profile = profileService.GetById(container.Header.AssignedProfileId);
            else
            {
                if (!string.IsNullOrWhiteSpace(container.Header.AssignedProfileName))
                {
                    profile = profileService.GetByName(container.Header.AssignedProfileName);
                }
                else
                {
                    profile = profileService.GetDefaultProfile();
                }
            }
            return profile;
        }

        private string GetBarcodeFromFileName(string fileName)
        {
            var fiSplits = Path.GetFileNameWithoutExtension(fileName).Split('_');
            return fiSplits.ElementAt(0);
        }

        /// <summary>
        /// Tests every line against every tag and keeps the first value found for each tag, so a
        /// later line with the same tag is ignored. For example, the line
        /// "&lt;Mandant&gt;123&lt;/Mandant&gt;" gives Mandant = "123".
        /// </summary>
        private Dictionary<string, string> GetPropertiesFromInputFile(List<string> properties, string fileName)
        {
            var retval = new Dictionary<string, string>();
            var sLines = File.ReadAllLines(fileName);
            foreach (var sLine in sLines)
            {
                foreach (var sKey in properties)
                {
                    // ".*" is greedy, so a line holding the same tag twice yields everything from
                    // the first opening tag to the last closing tag.
                    var rr = System.Text.RegularExpressions.Regex.Match(sLine, "<" + sKey + ">(?<g1>.*)</" + sKey + ">");
                    if (rr.Success)
                    {
                        var gValue = rr.Groups["g1"];
                        if (gValue != null)
                        {
                            if (!retval.ContainsKey(sKey))
                            {
                                retval.Add(sKey, gValue.Value);
                            }
                        }
                    }
                }
            }
            return retval;
        }
    }
}
