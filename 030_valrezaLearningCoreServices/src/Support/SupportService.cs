/*
 * Packages everything needed to reproduce one processed document into a single zipped support
 * file, restores such a file into the current database, and offers a dialog that exports the
 * viewer image, the OCR file and developer text. SaveData opens the document through the given
 * document manager. It then gathers the stored document row, client, sender address, supplier,
 * training data, log, profile, version and licensing data, each in its own try block, and writes
 * the zipped result through a temporary file. ImportSupportData reverses this inside one unit of
 * work: it matches or recreates the client, prefixes the sender number, writes supplier, address,
 * document, files and log, and returns a report. The static LogService flags are changed only
 * during the log import and are reset in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core.Util.Compression;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Licensing;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using Ninject;

namespace valreza.Learning.Core.Services.Support
{
    /// <summary>
    /// Gets ServiceFactory, RepositoryFactory and CreateUnitOfWork from ServiceBase. Several
    /// lookups go through the global Kernel.Instance instead, outside any unit of work created
    /// here.
    /// </summary>
    public class SupportService : ServiceBase.ServiceBase, ISupportService
    {
        /// <summary>
        /// Shared logger; every per-part failure in SaveData and the non-fatal import errors are
        /// logged here as warnings or errors instead of being thrown to the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupportService));

        /// <summary>
        /// Collects the support data for docGuid and writes it zipped to destination. It returns
        /// the collected object even when the user cancels the write. Only the container load and
        /// the profile lookup run outside try blocks, so a document that cannot be opened ends the
        /// call with an exception before any file is written. Every other part that fails is logged
        /// and simply stays unset in the package.
        /// </summary>
        public SupportData SaveData(Guid docGuid, string destination, IDocumentManager manager, string comment)
        {
            var data = new SupportData();
            // Dokumentdaten
            data.DocumentContainer = GetDocumentContainer(docGuid, manager);

            data.Comment = comment;

            // ProfileId
            int profileId = data.DocumentContainer.Header.AssignedProfileId;
            // Stays the client id passed to the address and supplier lookups when GetClient throws
            // or finds no client.
            int clientId = Client.NonClientId;
            var profileService = this.ServiceFactory.Get<IProfileService>();
            // The profile is resolved by the name stored in the header, so the id found in the
            // current database is compared with the stored id below.
            Profile profile = profileService.GetByName(data.DocumentContainer.Header.AssignedProfileName);
            // With no stored id (zero or negative), the looked-up id is used. Otherwise the stored
            // id is kept for the lookups below, and only the packaged header is rewritten.
            // Example: header id 7, profile found with id 3: profileId stays 7 locally, and the
            // header stores 3.
            if (profileId <= 0)
            {
                profileId = profile.Id;
            }
            else
            {
                data.DocumentContainer.Header.AssignedProfileId = profile.Id;
            }
            // Dokument
            try
            {
                // Loads the stored document row with its file records. A document that is still in
                // processing is only warned about; it is packaged anyway.
                data.Document = GetDocument(docGuid);
                if (data.Document != null && data.Document.Status == (int)DocumentStatus.InProcessing)
                {
                    _log.Warn("Dokument in Bearbeitung sollte nicht gesichert werden!");
                }
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // Client
            try
            {
                // The resolved client id feeds GetAddress and GetSupplier, so this step must run
                // before them.
                data.Client = GetClient(data.DocumentContainer, profileId);
                if (data.Client != null) clientId = data.Client.Id;
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // Address
            try
            {
                data.Address = GetAddress(data.DocumentContainer, profileId, clientId);
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // Supplier
            try
            {
                data.Supplier = GetSupplier(data.DocumentContainer, profileId, clientId);
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // TrainingData
            try
            {
                var trainingDataService = this.ServiceFactory.Get<ITrainingDataService>();
                // Training data is requested for whatever GetSupplier produced, which is null when
                // no supplier was found or the lookup threw.
                data.TrainingData = trainingDataService.GetTrainingData(data.Supplier);
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // LogData
            try
            {
                var logService = this.ServiceFactory.Get<ILogService>();
                // The version line is inserted before the log is read back, so the packaged log
                // already contains the entry naming the build that wrote this file.
                WriteVersionToLog(docGuid, data);
                var protocol = logService.GetLogEntriesByArchiveId(docGuid.ToString(), "");
                data.LogData = protocol;
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // The profile looked up at the start is packaged. ImportSupportData later compares its
            // custom settings with the target system's default profile.
            try
            {
                data.Profile = profile;
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            try
            {
                // The file version and the link timestamp are stored as separate values next to
                // the version line that WriteVersionToLog writes into the log.
                data.ProductVersion = VersionHelper.GetAssemblyFileVersion();
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            try
            {
                data.BuildDateTime = BuildDateTool.RetrieveLinkerTimestamp();
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            try
            {
                // Licensing status and app settings come from the global kernel, not from this
                // service's factory.
                var licensingService = Kernel.Instance.Get<ILicensingService>();
                LicensingStatus licensingStatus = licensingService.GetLicensingStatus();
                data.LicensingStatus = licensingStatus;
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            try
            {
                var appSettingsService = Kernel.Instance.Get<IAppSettingsService>();
                AppSettings appSettings = appSettingsService.GetSettings();
                data.AppSettings = appSettings;
            }
            catch (Exception ex1)
            {
                _log.Warn(ex1);
            }

            // The zip is first written to destination plus .tmp, so an existing file at
            // destination stays untouched until the size comparison and any user choice below.
            byte[] zipObject = data.ZipObject();
            string tmpDestination = destination + ".tmp";
            File.WriteAllBytes(tmpDestination, zipObject);
            if (File.Exists(destination))
            {
                var fi = new FileInfo(destination);
                var fi2 = new FileInfo(tmpDestination);

                // Only a size difference leads to a question. Files of equal size are replaced
                // without asking, by the delete-and-move below.
                if (fi.Length != fi2.Length)
                {
                    string message = $"Datei {destination} existiert bereits mit abweichender Größe. Soll diese überschrieben (Ja) oder neu angelegt werden (Nein)?";
                    // In a non-interactive process no dialog appears, and the existing file is
                    // overwritten.
                    if (Environment.UserInteractive)
                    {
                        // Yes falls through to the overwrite below. No and Cancel leave the method
                        // early.
                        DialogResult b = MessageBoxAdapter.Show(message, destination, MessageBoxButtons.YesNoCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // NEIN: Neugenerieren
                        if (b == DialogResult.No)
                        {
                            // The data goes to the next free name that FileNameTools finds; the
                            // returned object does not record which name was used.
                            destination = FileNameTools.GetNextFreeFilename(destination);
                            File.Move(tmpDestination, destination);
                            return data;
                        }
                        else if (b == DialogResult.Cancel) // Abbruch
                        {
                            // Cancel removes the temporary file and keeps the old one; the
                            // collected data is still returned to the caller.
                            File.Delete(tmpDestination);
                            return data;
                        }
                    }
                }
                // File.Move does not overwrite an existing target, so the old file has to be
                // deleted before the temporary file is moved into place.
                if (File.Exists(destination))
                {
                    File.Delete(destination);
                }
            }
            File.Move(tmpDestination, destination);
            return data;
        }

        /// <summary>
        /// Inserts a Debug entry for the document that names the assembly file version, followed by
        /// the link timestamp in yyyy.MM.dd HH:mm format in parentheses. The barcode comes from the
        /// packaged document via ?., so it is null when GetDocument failed. The kernel's log
        /// service is used here, not the one SaveData fetched.
        /// </summary>
        private static void WriteVersionToLog(Guid docGuid, SupportData data)
        {
            string barcode = data.Document?.Barcode;
            var logService = Kernel.Instance.Get<ILogService>();
            DateTime dateTime = BuildDateTool.RetrieveLinkerTimestamp();
            System.Version assemblyFileVersion = VersionHelper.GetAssemblyFileVersion();
            string currentVersion = assemblyFileVersion + " (" + dateTime.ToString("yyyy.MM.dd HH:mm") + ")";
            string version = $"Capturethis Version für Support Datei: {currentVersion}";
            logService.Insert(docGuid.ToString(), version, barcode, "Debug", EnvironmentTools.UserName, "Global");
        }

        /// <summary>
        /// Reads the document row by its guid string and attaches every stored file record to it,
        /// so the packaged Document carries its own file list.
        /// </summary>
        private Document GetDocument(Guid docGuid)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var dRepo = this.RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                Document document = dRepo.GetById(docGuid.ToString());
                IList<DocumentFile> documentFiles = dRepo.GetDocumentFiles(docGuid.ToString());
                foreach (DocumentFile documentFile in documentFiles)
                {
                    document.AddDocumentFiles(documentFile);
                }
                unitOfWork.Commit();
                return document;
            }
        }

        /// <summary>
        /// Resolution order: if the profile defines a client number field and the container has an
        /// ExternalClientNumber result, the client is looked up by that text. Otherwise, a profile
        /// with exactly one client yields that client. Any other case yields null.
        /// </summary>
        private Client GetClient(DocumentContainer documentContainer, int profileId)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var service = this.ServiceFactory.Get<IClientService>(unitOfWork);
                Field clientNumberField = service.GetClientNumberField(profileId);
                if (clientNumberField != null)
                {
                    DocumentField documentField = documentContainer.GetResultByInternalName("ExternalClientNumber");
                    if (documentField != null)
                    {
                        Client client = service.GetByExternalNumber(documentField.Text);
                        unitOfWork.Commit();
                        return client;
                    }
                }
                // Fallback when no client number can be used: zero clients or several clients for
                // the profile give null, because no single client can be chosen.
                var clients = service.GetClientsByProfile(profileId);
                if (clients.Count == 1)
                {
                    return clients[0];
                }
                unitOfWork.Commit();
            }
            return null;
        }

        /// <summary>
        /// Returns the sender address stored under the SupplierRefId text for the given client and
        /// profile. This happens only when the profile has a supplier number field and the
        /// container has that result; otherwise the result is null. Unlike GetSupplier, blank text
        /// is not skipped here.
        /// </summary>
        private Address GetAddress(DocumentContainer documentContainer, int profileId, int clientId)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var service = this.ServiceFactory.Get<IClientService>(unitOfWork);
                Field supplierNumberField = service.GetSupplierNumberField(profileId);
                if (supplierNumberField != null)
                {
                    DocumentField documentField = documentContainer.GetResultByInternalName("SupplierRefId");
                    if (documentField != null)
                    {
                        var addressService = this.ServiceFactory.Get<IAddressService>(unitOfWork);
                        Address address = addressService.GetByClient(documentField.Text, clientId, profileId, AddressType.Sender);
                        unitOfWork.Commit();
                        return address;
                    }
                }
                unitOfWork.Commit();
            }
            return null;
        }

        /// <summary>
        /// Same preconditions as GetAddress, plus a non-blank SupplierRefId text. The supplier
        /// service resolves it as a sender for the given profile and client.
        /// </summary>
        private Supplier GetSupplier(DocumentContainer documentContainer, int profileId, int clientId)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                var service = this.ServiceFactory.Get<ISupplierService>(unitOfWork);
                var clientService = this.ServiceFactory.Get<IClientService>(unitOfWork);
                Field supplierNumberField = clientService.GetSupplierNumberField(profileId);
                if (supplierNumberField != null)
                {
                    DocumentField documentField = documentContainer.GetResultByInternalName("SupplierRefId");
                    if (documentField != null && !string.IsNullOrWhiteSpace(documentField.Text))
                    {
                        Supplier supplier = service.GetSupplier(documentField.Text, profileId, clientId, AddressType.Sender);
                        unitOfWork.Commit();
                        return supplier;
                    }
                }
                unitOfWork.Commit();
            }
            return null;
        }

        /// <summary>
        /// Builds a request container that carries only the document id, the parts to load and the
        /// Unlock action, and lets the document manager fill it. The container returned is the
        /// LinkedDocument from the call result, not the request object.
        /// </summary>
        private DocumentContainer GetDocumentContainer(Guid documentGuid, IDocumentManager documentManager)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = documentGuid;
            // These flags decide which parts are requested from the archive: document file, field
            // collection, user-changed tracking fields, extended data and the log data of the
            // current station. A part that is not flagged here is not requested.
            container.Header.ItemizedMemberList = RelevantDocumentData.DocumentFile | RelevantDocumentData.FieldCollection | RelevantDocumentData.UserChangedTrackingFields | RelevantDocumentData.ExtendedData | RelevantDocumentData.DocumentLogDataCurrentStation;
            container.Header.CurrentAction = DocumentControlAction.Unlock;
            RemoteCallResult remoteCallResult = documentManager.OpenDocument(container, null);
            if (remoteCallResult.Success)
            {
                return remoteCallResult.LinkedDocument;
            }
            // Any unsuccessful open ends SaveData with this exception before anything is written.
            throw new ArgumentException($"Dokument {documentGuid} konnte nicht richtig geladen werden. Möglicherweise ist das Archiv beschädigt oder z.Z. nicht erreichbar!");
        }

        /// <summary>
        /// Restores a support file into the current database. When isCustomerDatabase is true, the
        /// client, supplier and address are matched or created. Otherwise they are detached, and
        /// the document's SupplierId becomes 0. Everything runs in one unit of work that is
        /// committed at the end. Most steps catch and log their own errors so the restore can
        /// continue, and the returned report holds the barcode, the document id and the profile
        /// setting differences.
        /// </summary>
        public ImportSupportDataReport ImportSupportData(string source, bool isCustomerDatabase = false)
        {
            // A missing name or file throws before anything is read. An undecompressible file or
            // one without a document container throws too, so nothing is written for them.
            if (string.IsNullOrWhiteSpace(source))
            {
                throw new ArgumentException("Bitte geben Sie einen Dateinamen an.");
            }
            if (!File.Exists(source))
            {
                throw new FileNotFoundException($"Eine Datei mit dem Namen {source} existiert nicht.");
            }
            byte[] scData = File.ReadAllBytes(source);
            var report = new ImportSupportDataReport();
            // The file content is decompressed and cast back to SupportData, the type that
            // SaveData zipped.
            var supportData = (SupportData)scData.UnzipObject();
            if (supportData == null)
            {
                throw new OperationCanceledException($"Die Datei {source} konnte nicht entpackt werden.");
            }
            // Target-side client id. It starts at -1 (not resolved), becomes 0 for a non-customer
            // database, and is positive for a real client. It gates the supplier and address
            // handling below.
            int culturedebitorId = -1;
            // Stays empty unless the profile has a supplier number field and the container a
            // SupplierRefId result. Empty text skips the address step and clears the document's
            // sender number.
            string supplierRefIdText = "";
            DocumentContainer documentContainer = supportData.DocumentContainer;
            if (documentContainer == null)
            {
                throw new OperationCanceledException($"Kein DocumentContainer enthalten. Datei: {source}");
            }
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                // Profil holen
                var profileService = this.ServiceFactory.Get<IProfileService>(unitOfWork);
                // The profile is looked up by name in the target database, and its Id, not the
                // packaged one, is used for all later client, supplier and address lookups.
                Profile profile = profileService.GetByName(documentContainer.Header.AssignedProfileName);

                // Prüfe Kundennummer, wenn eine Kundendatenbank übergeben wird
                // sicherstellen, dass die Kundennummer dem verwendeten Profil entspricht sonst nicht überschreiben.
                var cs = this.ServiceFactory.Get<IClientService>(unitOfWork);
                // Client handling happens only when the target profile defines a client number
                // field. Otherwise culturedebitorId stays -1, and the packaged client and the
                // document's client id are left unchanged.
                Field clientnumberField = cs.GetClientNumberField(profile.Id);
                if (clientnumberField != null)
                {
                    // Prüfe zuerst am Client
                    DocumentField extClNrDf = documentContainer.GetResultByInternalName("ExternalClientNumber");
                    // The customer-database path needs a non-blank ExternalClientNumber. In every
                    // other case the else branch below detaches the client.
                    if (isCustomerDatabase && extClNrDf != null && !string.IsNullOrWhiteSpace(extClNrDf.Text))
                    {
                        string externalClientNumber = extClNrDf.Text;
                        // A client with the same external number in the target database is taken
                        // as it is.
                        Client clientnumber = cs.GetByExternalNumber(externalClientNumber);
                        if (clientnumber != null)
                        {
                            culturedebitorId = clientnumber.Id;
                        }
                        else
                        {
                            // If no such client exists, the user is warned, and the import tries
                            // to recreate the packaged client id so that the document's client
                            // reference stays valid.
                            MessageBoxAdapter.Show("Achtung dies ist nicht die korrekte Kundendatenbank. Der Mandant " + externalClientNumber +
                                " ist nicht vorhanden! Bitte nach dem Import die Berechtigungen und Mandantenfilter anpassen.",

                                null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            // When both are present, the packaged client's id replaces the
                            // document's own ClientId.
                            if (supportData.Client != null && supportData.Document != null)
                            {
                                supportData.Document.ClientId = supportData.Client.Id;
                            }
                            if (supportData.Document != null && supportData.Document.ClientId > 0)
                            {
                                // Hole Max ID aus DB, wenn diese größer oder gleich als die Dokument ClientId ist,
                                // gibt es einen Konsistenzfehler der  nicht verschleiert werden kann!
                                int clientId = supportData.Document.ClientId;
                                // A client that already exists under the wanted id is reused
                                // without changes.
                                Client client = cs.Get(clientId);
                                if (client == null)
                                {
                                    bool cloneOk = false;
                                    // Only an id above the current maximum can be reached by
                                    // inserting clients. Example: maximum 40, wanted 43. The
                                    // inserts produce 41 and 42, which are renamed SC41 and SC42
                                    // and kept, and then 43, which is accepted. With a wanted id
                                    // of 55, ten inserts stop at 50, and the fallback below runs.
                                    int maxid = cs.GetClients().Max(x => x.Id);
                                    if (clientId > maxid)
                                    {
                                        for (int i = 1; i <= 10; i++)
                                        {
                                            var c = CreateNewClient(externalClientNumber, supportData, profile);
                                            // The temporary external number is the tick count
                                            // modulo 10000 (0 to 9999), and the name carries the
                                            // current time. Both are kept for the client that hits
                                            // the wanted id.
                                            c.ExternalNumber = "SC: " + (DateTime.Now.Ticks % 10000).ToString();
                                            c.Name = "Created By Support " + DateTime.Now.ToString();
                                            cs.Insert(c);
                                            // Inserted ids cannot be taken back once the wanted id
                                            // is overshot. The loop stops, and the fallback below
                                            // creates one more client and points the document at
                                            // it.
                                            if (c.Id > clientId)
                                            {
                                                supportData.Document.ClientId = Client.NonClientId;
                                                cloneOk = false;
                                                _log.ErrorFormat("ClientId {0} bereits überschritten! Fehler!", clientId);
                                                break;
                                            }

                                            if (c.Id == clientId)
                                            {
                                                cloneOk = true;
                                                cs.Update(c);
                                                _log.InfoFormat("Client mit der Id {0} korrekt angelegt!", c.Id);
                                                culturedebitorId = c.Id;
                                                break;
                                            }
                                            else
                                            {
                                                // A client that misses the wanted id stays in the
                                                // table under SC plus its own id.
                                                c.ExternalNumber = "SC" + c.Id.ToString();
                                                cs.Update(c);
                                                _log.InfoFormat("Client umsonst angelegt! (Niedrigere Id = {0})", c.Id);
                                            }
                                        }
                                    }

                                    // Runs when the wanted id was at or below the maximum, was
                                    // overshot, or was not reached in ten inserts: one more client
                                    // is created from the packaged data, and the document gets its
                                    // id.
                                    if (!cloneOk)
                                    {
                                        var newClient = CreateNewClient(externalClientNumber, supportData, profile);
                                        cs.Insert(newClient);
                                        culturedebitorId = newClient.Id;
                                        supportData.Document.ClientId = culturedebitorId;
                                    }
                                }
                                else
                                {
                                    culturedebitorId = client.Id;
                                }
                            }
                            else
                            {
                                // When the document has no positive client id, a new client is
                                // built from the packaged client, or from the external number when
                                // no client was packaged.
                                Client newClient = CreateNewClient(externalClientNumber, supportData, profile);
                                cs.Insert(newClient);
                                culturedebitorId = newClient.Id;
                            }
                        }
                        // A non-positive id at this point only breaks into an attached debugger;
                        // the import carries on with that id.
                        if (culturedebitorId <= 0)
                        {
                            DebugTools.BreakIfDebuggerIsAttached();
                        }
                        // The packaged client is replaced by the record read back from the target
                        // database under the resolved id.
                        supportData.Client = cs.Get(culturedebitorId);
                        if (supportData.Document != null) supportData.Document.ClientId = culturedebitorId;
                    }
                    else
                    {
                        // On a customer database without a usable ExternalClientNumber the id
                        // stays -1; otherwise it becomes 0. In both cases the packaged client is
                        // dropped, and the document takes that id.
                        culturedebitorId = isCustomerDatabase ? culturedebitorId : 0;
                        supportData.Client = null;
                        if (supportData.Document != null) supportData.Document.ClientId = culturedebitorId;
                        if (!isCustomerDatabase)
                        {
                            //ExternalClientNumber / ExternalClientNumber2 / Debitor Number aus Documentcontainer entfernen
                            //Debitor-/Kreditornr. ist ansonsten gesetzt, endet aber z.B. nach Wiederherstellung in der Liste "Bearbeitung"
                            string fieldName = "ExternalClientNumber";
                            // Each of the three fields is searched by internal name and removed by
                            // its dictionary key. SingleOrDefault throws when two entries share
                            // the internal name. When nothing matches, the default pair has a null
                            // key, and nothing is removed.
                            Dictionary<string, DocumentField> fc = supportData.DocumentContainer.FieldCollection;
                            var kv = fc.SingleOrDefault(fc1 => !string.IsNullOrEmpty(fc1.Value.InternalNameOfField) && fc1.Value.InternalNameOfField.Equals(fieldName));
                            if (!string.IsNullOrEmpty(kv.Key) && kv.Value != null)
                            {
                                fc.Remove(kv.Key);
                            }
                            fieldName = "ExternalClientNumber2";
                            kv = fc.SingleOrDefault(fc1 => !string.IsNullOrEmpty(fc1.Value.InternalNameOfField) && fc1.Value.InternalNameOfField.Equals(fieldName));
                            if (!string.IsNullOrEmpty(kv.Key) && kv.Value != null)
                            {
                                fc.Remove(kv.Key);
                            }
                            fieldName = "DebitorNumber";
                            kv = fc.SingleOrDefault(fc1 => !string.IsNullOrEmpty(fc1.Value.InternalNameOfField) && fc1.Value.InternalNameOfField.Equals(fieldName));
                            if (!string.IsNullOrEmpty(kv.Key) && kv.Value != null)
                            {
                                fc.Remove(kv.Key);
                            }
                        }
                    }

                }
                // Wenn SupplierRefId an SuppliernummerField, dann Präfix verwenden

                Field supplierNumberField = cs.GetSupplierNumberField(profile.Id);
                // documentContainer is the same object as supportData.DocumentContainer, so
                // setting this result below also changes the restored field data.
                DocumentField supplierNumberControl = documentContainer.GetResultByInternalName("SupplierRefId");
                if (supplierNumberField != null)
                {
                    if (supplierNumberControl != null)
                    {
                        supplierRefIdText = supplierNumberControl.Text;

                        if (!string.IsNullOrWhiteSpace(supplierRefIdText))
                        {
                            // Hänge Präfix an
                            string creditorNumberPrefix = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "");
                            string debitorNumberPrefix = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "");

                            // The creditor prefix is added only when the text starts with neither
                            // prefix. Example: creditor prefix K, debitor prefix D, text 1001
                            // becomes K1001, while K1001 or D77 stay as they are. An empty prefix
                            // matches every text, so then nothing is added.
                            if (!supplierRefIdText.StartsWith(creditorNumberPrefix) && !supplierRefIdText.StartsWith(debitorNumberPrefix))
                            {
                                supplierRefIdText = creditorNumberPrefix + supplierRefIdText;
                                supplierNumberControl.Set(supplierRefIdText);
                            }
                        }
                    }
                }


                // Stays -1 unless a supplier is found or inserted for the target client. The
                // document's SupplierId is derived from it further down.
                int supplierId = -1;

                try
                {
                    // Supplier handling needs a customer database plus both a packaged supplier
                    // and training data. The packaged supplier's id is set to -1 before any lookup
                    // or insert.
                    if (isCustomerDatabase && supportData.Supplier != null && supportData.TrainingData != null)
                    {
                        supportData.Supplier.Id = -1;
                        if (culturedebitorId != Client.NonClientId)
                        {
                            var sis = this.ServiceFactory.Get<ISupplierService>(unitOfWork);
                            try
                            {
                                supportData.Supplier.CustomerSupplierNumber = supplierRefIdText;
                                // Looks up the sender by the possibly prefixed number for the
                                // target profile and client. A null result leads to a warning and
                                // an insert. An EntityNotFoundException leads to the same insert
                                // in the catch below.
                                Supplier clones = sis.TryGetSupplier(supplierRefIdText, profile.Id, culturedebitorId, AddressType.Sender, true);
                                if (clones == null)
                                {
                                    MessageBoxAdapter.Show("Absender/Supplier " + supplierRefIdText + " existiert nicht! Kundendatenbank sollte eingespielt werden!", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    // A packaged parent sender group that does not exist in the
                                    // target is cleared to 0 before the insert, and the user is
                                    // told.
                                    if (supportData.Supplier.ParentSendergroupId > 0)
                                    {
                                        // Ein Containersupplier ist vorhanden, existiert aber im Setup nicht!!
                                        // Eventuell Unter Lieferanten anlegen
                                        Supplier container = sis.GetSupplier(supportData.Supplier.ParentSendergroupId, true);
                                        if (container == null)
                                        {
                                            supportData.Supplier.ParentSendergroupId = 0;
                                            MessageBoxAdapter.Show("Absendercontainer existiert nicht! Kundendatenbank sollte eingespielt werden!", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        }
                                    }
                                    // Only a positive client id allows the insert. With a zero or
                                    // negative id, supplierId stays -1.
                                    if (culturedebitorId > 0)
                                    {
                                        sis.InsertWithExistenceCheck(supportData.Supplier, profile.Id, culturedebitorId, AddressType.Sender);
                                        supplierId = supportData.Supplier.Id;
                                    }
                                }
                                else
                                {
                                    supplierId = clones.Id;
                                }
                            }
                            catch (EntityNotFoundException exNotFound)
                            {
                                // Insert
                                _log.Warn(exNotFound);
                                sis.InsertWithExistenceCheck(supportData.Supplier, profile.Id, culturedebitorId, AddressType.Sender);
                                supplierId = supportData.Supplier.Id;
                            }
                        }
                    }

                    // Address copying has the same gate, whether or not a supplier was found. An
                    // existing address for the prefixed number is overwritten. Otherwise the
                    // packaged address is inserted and linked to supplierId, which may still be
                    // -1.
                    if (isCustomerDatabase && culturedebitorId != Client.NonClientId)
                    {
                        if (supportData.Address != null && !string.IsNullOrWhiteSpace(supplierRefIdText))
                        {
                            supportData.Address.Id = -1;

                            var addressService = this.ServiceFactory.Get<IAddressService>(unitOfWork);
                            Address address = addressService.GetByClient(supplierRefIdText, culturedebitorId, profile.Id, AddressType.Sender);
                            if (address != null)
                            {
                                int oldId = address.Id;
                                // WriteDataTo copies the packaged values into the stored address.
                                // The saved id is put back afterwards so that the update targets
                                // the existing row.
                                supportData.Address.WriteDataTo(address);
                                address.Id = oldId;
                                addressService.Update(address);
                            }
                            else
                            {
                                addressService.Insert(supplierRefIdText, supportData.Address, culturedebitorId, profile.Id, AddressType.Sender, supplierId);
                            }
                        }
                    }

                    // On a non-customer database, the packaged address and supplier are removed
                    // from the in-memory data.
                    if (!isCustomerDatabase)
                    {
                        supportData.Address = null;
                        supportData.Supplier = null;
                    }

                }
                catch (Exception ex)
                {
                    // A failure anywhere in the supplier and address part is only logged; the
                    // document is still restored below.
                    _log.Error(ex);
                }

                if (supportData.Document != null)
                {
                    var dRepo = this.RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                    var hmRepo = this.RepositoryFactory.Get<IHealthMonitorRepository>(unitOfWork);

                    _log.InfoFormat("Restore Document: '{0}'", supportData.Document.Id);
                    // Whether a row with this id already exists decides between update and insert
                    // below. Its ClientId is also preferred for the second supplier lookup.
                    Document clonedDocument = dRepo.GetById(supportData.Document.Id);

                    // The sender number becomes the possibly prefixed text, or an empty string
                    // when no SupplierRefId was available.
                    supportData.Document.SenderNumber = supplierRefIdText;

                    if (isCustomerDatabase)
                    {
                        // With no supplier resolved above, a second lookup uses the client of the
                        // existing row, or the restored document's client for a new row. If that
                        // also fails, the user is warned and the packaged SupplierId is left as it
                        // is. A blank number sets SupplierId to the unresolved value.
                        if (supplierId <= 0)
                        {
                            if (!string.IsNullOrEmpty(supplierRefIdText))
                            {
                                int forClientId = (clonedDocument != null) ? clonedDocument.ClientId : supportData.Document.ClientId;
                                var sService = Kernel.Instance.Get<ISupplierService>();
                                Supplier supplier = sService.TryGetSupplier(supplierRefIdText, profile.Id, forClientId, AddressType.Sender);

                                if (supplier != null)
                                {
                                    supportData.Document.SupplierId = supplier.Id;
                                }
                                else
                                {
                                    MessageBoxAdapter.Show("Absender/Supplier " + supplierRefIdText + " existiert nicht! Aktuelle Kundendatenbank sollte eingespielt werden!", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                }

                            }
                            else
                            {
                                // Sicherstellen dass mindesten eine Id gesetzet wird.
                                supportData.Document.SupplierId = supplierId;
                            }
                        }
                        else
                        {
                            // Wenn öbige Supplerbehandlung vorhanden, dann muss nur die Id gesetzt werden
                            supportData.Document.SupplierId = supplierId;
                        }
                    }
                    else
                    {
                        // Keine Richtige Kundendatenbank eingespielt
                        // SupplierId auf 0 Setzen
                        supportData.Document.SupplierId = 0;
                    }

                    if (clonedDocument != null)
                    {
                        dRepo.Update(supportData.Document);
                    }
                    else
                    {
                        dRepo.Insert(supportData.Document);
                    }

                    if (supportData.DocumentContainer != null)
                    {
                        //Tracefile für den Support speichern
                        if (supportData.DocumentContainer.ExtendedData.ContainsKey("SupportData"))
                        {
                            // When the extended data contains a SupportData entry, its bytes are
                            // unzipped into the document path given by the health monitor
                            // repository. That folder is deleted and recreated first; a failed
                            // delete is only logged, and the unzip then goes into the existing
                            // folder.
                            string imageFilePath = hmRepo.GetDocumentPath(supportData.Document.Workflow, supportData.Document.Id);
                            try
                            {
                                if (Directory.Exists(imageFilePath))
                                {
                                    string res = FileSystem.DeleteDirectory(imageFilePath, true, true);
                                    _log.Error(res);
                                }
                            }
                            catch (Exception e1)
                            {
                                _log.Error(e1);
                            }
                            if (!Directory.Exists(imageFilePath))
                            {
                                Directory.CreateDirectory(imageFilePath);
                            }

                            byte[] zopm = supportData.DocumentContainer.ExtendedData["SupportData"];
                            // An empty byte array skips the unzip but keeps the freshly created
                            // folder.
                            if (zopm.Length > 0)
                            {
                                try
                                {
                                    // entpacken
                                    zopm.UnzipToFolder(imageFilePath);
                                }
                                catch (Exception e2)
                                {
                                    _log.Error(e2);
                                }
                            }
                        }


                        var documentService = Kernel.Instance.Get<IDocumentService>();
                        // All file records stored under the document id are deleted before the
                        // packaged ones are inserted, so the files are replaced rather than
                        // merged.
                        documentService.DeleteDocumentFiles(supportData.DocumentContainer.Header.DocumentId.ToString() ?? "");

                        // When the container lists no files but still carries a single
                        // DocumentFile, a file entry is created from it under the original file
                        // name.
                        if (!supportData.DocumentContainer.DocumentFiles.Any())
                        {
                            if (supportData.DocumentContainer.DocumentFile != null)
                            {
                                _log.Warn("Keine DocumentFiles im DocumentContainer vorhanden - Erstelle aus DocumentContainer.DocumentFile");
                                supportData.DocumentContainer.GetOrCreateDocumentFile(supportData.DocumentContainer.OriginalDocumentFileName, supportData.DocumentContainer.DocumentFile);
                            }
                        }

                        if (!supportData.DocumentContainer.DocumentFiles.Any())
                        {
                            _log.Error("Keine DocumentFiles im DocumentContainer vorhanden");
                        }
                        else
                        {
                            // Each file's id is set to 0 before InsertDocumentFiles, so no file
                            // keeps the id it had in the source database.
                            foreach (DocumentContainerFile documentFile in supportData.DocumentContainer.DocumentFiles)
                            {
                                documentFile.Id = 0;
                            }
                            documentService.InsertDocumentFiles(supportData.DocumentContainer);
                        }
                    }
                    else
                    {
                        _log.Error("Kein DocumentContainer gesetzt!");
                    }
                }
                else
                {
                    _log.Error("Keine Dokumentdaten vorhanden!");
                }

                try
                {
                    // Barcode and document id go into the report before any log call, so they are
                    // set even when clearing or inserting the log fails.
                    var logService = this.ServiceFactory.Get<ILogService>(unitOfWork);
                    string documentId = documentContainer.Header.DocumentId.ToString();
                    string barcode = "";
                    // The container's own barcode takes precedence; otherwise the Barcode field
                    // result is used, and an empty string remains when neither exists.
                    if (!string.IsNullOrWhiteSpace(documentContainer.Barcode))
                    {
                        barcode = documentContainer.Barcode;
                    }
                    else
                    {
                        var r = documentContainer.GetResultByInternalName("Barcode");
                        if (r != null) barcode = r.Text;
                    }
                    report.Barcode = barcode;
                    report.DocumentId = documentId;

                    // Disable BugFix für logentries mit gleicher Id
                    LogService.DisableChangedStationCheck = true;
                    LogService.LastLogEntryStationname = null;

                    // The document's existing log in the target is cleared and replaced by one
                    // Info line about the restore, followed by all packaged entries in their
                    // stored order.
                    logService.ClearLogByArchiveId(documentId);
                    logService.Insert(documentId, "Dokument über Support-Funktion wiederhergestellt", barcode, "Info", EnvironmentTools.UserName, "Global");
                    if (supportData.LogData != null)
                    {
                        // letzte Error Meldung finden
                        List<string> lastErrors = new List<string>();
                        // Highest revision among entries of the recognition station; without such
                        // entries, DefaultIfEmpty gives the type's default value. Only Error
                        // entries of that revision with a non-blank DocumentIssue are collected.
                        // Example: errors A in revision 1 and B, B in revision 2 give the issue
                        // text B.
                        int maxrevision = supportData.LogData.Where(x => x.Stationname == TranslationKeys.Erkennung).Select(x => x.Revision).DefaultIfEmpty().Max();

                        foreach (LogEntry logEntry in supportData.LogData)
                        {
                            logService.Insert(logEntry);
                            if (logEntry.Revision == maxrevision && logEntry.Stationname == TranslationKeys.Erkennung && !string.IsNullOrWhiteSpace(logEntry.DocumentIssue) && logEntry.LogType.Equals("Error"))
                            {
                                lastErrors.Add(logEntry.DocumentIssue);
                            }
                        }
                        // Duplicates are removed before joining with commas. An empty list gives
                        // an empty string, which is still written as the document issue.
                        string issue = string.Join(",", lastErrors.Distinct());
                        var drepo = this.RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                        drepo.SetDocumentIssue(documentId, issue);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                finally
                {
                    LogService.DisableChangedStationCheck = false;
                    LogService.LastLogEntryStationname = null;
                }

                // Dokument ggf. Freigeben
                if (supportData.Document != null)
                {
                    try
                    {
                        // Only when the DebugTools machine check passes is a document restored in
                        // processing state set back to Ready with an Available lock, and saved
                        // again.
                        if (DebugTools.IsValrezaPC() && supportData.Document.Status == (int)DocumentStatus.InProcessing)
                        {
                            bool updateDocumentNeeded = false;

                            if (!(supportData.Document.Status == (int)DocumentStatus.Ready))
                            {
                                supportData.Document.Status = (int)DocumentStatus.Ready;
                                updateDocumentNeeded = true;
                            }

                            if (!(supportData.Document.Lock == (int)DocumentLock.Available))
                            {
                                supportData.Document.Lock = (int)DocumentLock.Available;
                                updateDocumentNeeded = true;
                            }

                            if (updateDocumentNeeded)
                            {
                                var dRepo = this.RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                                dRepo.Update(supportData.Document);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                if (supportData.Document != null)
                {
                    try
                    {
                        var serviceStatistic = this.ServiceFactory.Get<IStatisticService>(unitOfWork);
                        // The restored document's id is queued for the supplier statistics; a
                        // failure is only logged.
                        var archiveIdList = new List<String>{supportData.Document.Id};
                        serviceStatistic.InsertStatisticServiceQueueForSupplierStatistic(archiveIdList);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                // The packaged profile's custom settings are compared with the target's default
                // profile, not with the profile found by name. The difference text is appended to
                // the report details and also written to the console.
                Profile documentProfile = supportData.Profile;
                if (documentProfile != null)
                {

                    var defaultProfileService = Kernel.Instance.Get<IProfileService>();
                    Profile realProfile = defaultProfileService.GetDefaultProfile();
                    string diff = DictionaryDiff.CompareDictionaries(documentProfile.CustomSettings, realProfile.CustomSettings);
                    report.Details += diff;
                    Console.WriteLine(diff);
                }

                // fertigstellen
                unitOfWork.Commit();
            }

            return report;
        }

        /// <summary>
        /// Builds an active, unsaved client for the target profile. External number and name are
        /// copied from the packaged client when one exists; otherwise the external number is the
        /// passed number, and the name is Support-M followed by it. Callers insert the client and
        /// may overwrite both values.
        /// </summary>
        private static Client CreateNewClient(string clientExternalNumber, SupportData supportData, Profile profile)
        {
            var c = new Client();
            c.IsActive = true;
            c.ProfileId = profile.Id;
            if (supportData.Client != null)
            {
                c.ExternalNumber = supportData.Client.ExternalNumber;
                c.Name = supportData.Client.Name;
            }
            else
            {
                c.ExternalNumber = clientExternalNumber;
                c.Name = "Support-M" + clientExternalNumber;
            }
            return c;
        }

        /// <summary>
        /// If the viewer has no OCR results yet, the first OCR type in enum order with an existing
        /// multipage result for the document is loaded into it. The viewer's file name and OCR
        /// results are then passed to the private overload. A null viewer passes an empty name and
        /// null results, which the overload reports as errors.
        /// </summary>
        public string SaveDataForSupport(DocumentContainer documentContainer, IImageviewer viewer, string devInfo)
        {
            string result = "";
            string viewerFileName = "";
            MultiPageResultReader resultReader = null;
            if (viewer != null && viewer.OcrResults == null)
            {
                var mpr = Kernel.Instance.Get<IOcrFileService>();
                foreach (OcrType item in Enum.GetValues(typeof(OcrType)))
                {
                    string documentId = documentContainer.Header.DocumentId.ToString();
                    if (mpr.MultipageExists(documentId, item))
                    {
                        viewer.OcrResults = mpr.GetMultipage(documentId, item);
                        break;
                    }
                }
            }

            if (viewer != null)
            {
                viewerFileName = viewer.FileName;
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                resultReader = viewer.OcrResults;
#pragma warning restore CS0618 // Typ oder Element ist veraltet
            }
            result = SaveDataForSupport(documentContainer, viewerFileName, resultReader, devInfo);
            return result;
        }

        /// <summary>
        /// Asks for a base file name and writes, next to it, a copy of the viewer image, the OCR
        /// file (or the viewer's XML companion as a fallback) and devInfo as a .txt file. Each part
        /// fails independently. The result is a success text, a cancel text, or a translated
        /// message listing the parts that failed.
        /// </summary>
        private string SaveDataForSupport(DocumentContainer documentContainer, string viewerFileName, MultiPageResultReader ocr, string devInfo)
        {
            string errImage = string.Empty;
            string errOCR = string.Empty;
            string errInfo = string.Empty;
            string sb = string.Empty;
            var translationService = Kernel.Instance.Get<ITranslationService>();
            try
            {
                using (var sf = new SaveFileDialog())
                {
                    sf.Title = translationService.Translate(TranslationKeys.Support_Informationen_speichern, "Support-Informationen speichern unter:");
                    sf.AddExtension = false;

                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        string supportname = sf.FileName;
                        // Any extension the user typed is removed, because each written file gets
                        // its own extension appended. Example: case.zip becomes case, and the
                        // files become case plus the image extension, case.xml and case.txt.
                        if (supportname.Contains("."))
                        {
                            supportname = Path.ChangeExtension(supportname, null);
                        }

                        // Image
                        try
                        {
                            if (string.IsNullOrEmpty(viewerFileName))
                                throw new Exception(translationService.Translate(TranslationKeys.Keine_Bilddatei_geladen, "Keine Bilddatei geladen"));
                            if (!File.Exists(viewerFileName))
                                throw new Exception(translationService.Translate(TranslationKeys.Bilddatei_existiert_nicht, "Bilddatei existiert nicht"));

                            // File.Copy without an overwrite flag throws when the target already
                            // exists, so an existing file shows up as an image error.
                            File.Copy(viewerFileName, supportname + Path.GetExtension(viewerFileName));
                        }
                        catch (Exception err)
                        {
                            errImage = err.Message;
                        }

                        try
                        {
                            // When the OCR file is missing, the name GetNewFileName derives with
                            // xml from the viewer file is copied instead. errOCR keeps the
                            // original OCR message only when this fallback also fails.
                            if (ocr == null || string.IsNullOrEmpty(ocr.Filename))
                                throw new Exception(translationService.Translate(TranslationKeys.Keine_OCR_Datei_geladen));
                            if (!File.Exists(ocr.Filename))
                                throw new Exception(translationService.Translate(TranslationKeys.OCR_Datei_existiert_nicht));

                            File.Copy(ocr.Filename, supportname + Path.GetExtension(ocr.Filename));
                        }
                        catch (Exception err)
                        {
                            // Copy standard Xml-File
                            try
                            {
                                if (!(string.IsNullOrEmpty(viewerFileName)) && File.Exists(viewerFileName.GetNewFileName("xml")))
                                {
                                    File.Copy(viewerFileName.GetNewFileName("xml"), supportname + ".xml");
                                }
                                else throw new Exception();
                            }
                            catch
                            {
                                errOCR = err.Message;
                            }
                        }

                        try
                        {
                            // Empty devInfo counts as an error, and no text file is written.
                            if (string.IsNullOrEmpty(devInfo))
                                throw new Exception(translationService.Translate(TranslationKeys.Daten_nicht_gespeichert));

                            var w = new StreamWriter(supportname + ".txt");
                            w.WriteLine(devInfo);
                            w.Flush();
                            w.Close();
                        }
                        catch (Exception err)
                        {
                            errInfo = err.Message;
                        }

                        // Any error builds a translated header followed by one block for each
                        // failed part with its error text. When all three parts succeeded, sb
                        // stays empty.
                        if (!(string.IsNullOrEmpty(errImage) && string.IsNullOrEmpty(errOCR)) || !string.IsNullOrEmpty(errInfo))
                        {
                            if (!(string.IsNullOrEmpty(errImage) && string.IsNullOrEmpty(errOCR)) || !string.IsNullOrEmpty(errInfo))
                            {
                                sb = string.Format(translationService.Translate(TranslationKeys.F_Daten_speichern_NM) + ":", Environment.NewLine);
                                sb = sb + Environment.NewLine + Environment.NewLine;
                            }

                            if (!string.IsNullOrEmpty(errImage))
                                sb = sb + translationService.Translate(TranslationKeys.F_Bilddatei_speichern_NM) + Environment.NewLine + translationService.Translate(TranslationKeys.Fehlermeldung) + ":" + Environment.NewLine + errImage + Environment.NewLine + Environment.NewLine;
                            if (!string.IsNullOrEmpty(errOCR))
                                sb = sb + translationService.Translate(TranslationKeys.F_OCR_speichern_NM) + Environment.NewLine + translationService.Translate(TranslationKeys.Fehlermeldung) + ":" + Environment.NewLine + errOCR + Environment.NewLine + Environment.NewLine;
                            if (!string.IsNullOrEmpty(errInfo))
                                sb = sb + translationService.Translate(TranslationKeys.F_Dokument_speichern_NM) + Environment.NewLine + translationService.Translate(TranslationKeys.Fehlermeldung) + ":" + Environment.NewLine + errInfo + Environment.NewLine + Environment.NewLine;
                        }
                    }
                    else
                    {
                        // Closing the dialog without OK returns the cancel text instead of the
                        // success text.
                        sb = translationService.Translate(TranslationKeys.Speichern_durch_Benutzer_abgebrochen);
                    }
                }
            }
            catch
            {
                // A failure outside the per-part blocks, such as while showing the dialog, returns
                // a generic open-failure text with an empty error section.
                sb = translationService.Translate(TranslationKeys.Fehler_beim_oeffnen) + Environment.NewLine + Environment.NewLine + translationService.Translate(TranslationKeys.Fehlermeldung) + ":" + Environment.NewLine;
            }

            // An empty sb means every part was written, and the translated success text is
            // returned.
            if (string.IsNullOrEmpty(sb)) return translationService.Translate(TranslationKeys.Daten_gespeichert);
            else    return sb;
        }
    }
}
