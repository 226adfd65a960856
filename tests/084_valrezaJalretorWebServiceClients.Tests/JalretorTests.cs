using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.ValueMapping;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Authentication;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

using Iib = valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;

namespace valreza.Jalretor.WebServiceClients.Tests
{
    public class JalretorTests
    {
        private static readonly List<string> Log = new List<string>();

        // The default profile of the server at 127.0.0.1, with the login whose password is stored as the admin tab stores it.
        private static Profile CreateProfile(JalretorServer server)
        {
            var profile = new Profile { Id = 1, Name = "Jalretor" };
            profile.CustomSettings[UrlCorrector.JalretorURLRootKeyName] = server.Root;
            profile.CustomSettings[ProfileCustomSettingConstants.JalretorLoginUsername] = "buchhaltung";
            profile.CustomSettings[ProfileCustomSettingConstants.JalretorLoginPassword] = new EncryptByVersion().Encrypt("Geheim-7");
            server.Answers["TryWindowsLogin"] = "<TryWindowsLoginResult>false</TryWindowsLoginResult>";
            server.Answers["Save"] = "<SaveResult>true</SaveResult><key>S-42</key>";
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" || m == "GetById" ? profile : null);
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") lock (Log) Log.Add(string.Join("|", a.Take(4))); return null; });
            ServiceFake<ITranslationService>.Bind((m, a) => a.FirstOrDefault() as string);
            ServiceFake<IMailService>.Bind((m, a) => null);
            ServiceFake<IFieldService>.Bind((m, a) => null);
            ServiceFake<IClientService>.Bind((m, a) => m == "Get" ? new Client { Id = (int)a[0], ExternalNumber = "0017", Name = "Muster GmbH" } : null);
            JalretorSessionManager.Instance.Clear();
            return profile;
        }

        private static DocumentContainer CreateInvoice(string barcode)
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            doc.Header.ClientId = 17;
            doc.Barcode = barcode;
            doc.AddOrReplaceDocumentField(new DocumentField { FieldName = "Barcode", InternalNameOfField = "Barcode", Text = barcode, InternalValue = barcode });
            return doc;
        }

        [Fact]
        public void SessionLogsInWithTheDecryptedProfilePasswordAndKeepsTheSession()
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);

                var session = JalretorSessionManager.Instance.CreateSession(profile, 17);
                var again = JalretorSessionManager.Instance.CreateSession(profile, 17);

                Assert.Equal("S-42", session.SessionId);
                Assert.Same(session, again);
                var save = server.RequestOf("Save");
                Assert.Contains("<User>buchhaltung</User>", save);
                Assert.Contains("<Password>Geheim-7</Password>", save);
                Assert.Contains("<Company>17</Company>", save);
                Assert.Equal(1, server.Requests.Count(r => r.Key == "Save"));
            }
        }

        [Fact]
        public void SessionWithoutACompanyLogsInForTheProfilesCompanyAndIsKept()
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);
                profile.CustomSettings[ProfileCustomSettingConstants.JalretorLoginCompanyId] = "17";

                var session = JalretorSessionManager.Instance.CreateSession(profile);

                Assert.Same(session, JalretorSessionManager.Instance.CreateSession(profile));
                Assert.Contains("<Company>17</Company>", server.RequestOf("Save"));
            }
        }

        [Fact]
        public void OnlineArchiveExportUploadsThePdfWithTheSession()
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);
                profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_Write_ArchiveKey] = "false";
                var doc = CreateInvoice("4711");
                var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 scan");
                doc.DocumentFiles.Add(new DocumentContainerFile("4711.pdf", pdf));

                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalretor.WebServiceClients.Archive.ExportDocumentToOnlineArchive, valreza.Jalretor.WebServiceClients")
                    .Process("out", profile, doc, out bool skip);

                Assert.True(skip);
                var upload = server.Requests.Single(r => r.Key.StartsWith("POST "));
                Assert.Equal("POST /services/Document/Transaction/V1/4711", upload.Key);
                Assert.Equal("%PDF-1.4 scan|Session S-42", upload.Value);
            }
        }

        [Fact]
        public void OnlineArchiveExportFailsWhenTheArchiveRefusesTheUpload()
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);
                profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_Write_ArchiveKey] = "false";
                server.Statuses["POST /services/Document/Transaction/V1/4711"] = 500;
                var doc = CreateInvoice("4711");
                doc.DocumentFiles.Add(new DocumentContainerFile("4711.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 scan")));
                var export = new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalretor.WebServiceClients.Archive.ExportDocumentToOnlineArchive, valreza.Jalretor.WebServiceClients");

                Assert.Throws<System.Net.Http.HttpRequestException>(() => export.Process("out", profile, doc, out bool skip));
                Assert.Single(server.Requests, r => r.Key.StartsWith("POST "));
            }
        }

        [Fact]
        public void KodakTriggerFileMovesEachScanWithItsIndexFile()
        {
            var root = Path.Combine(Path.GetTempPath(), "kodak-" + Guid.NewGuid().ToString("N"));
            var scans = Path.Combine(root, "scan", "team1");
            var target = Path.Combine(root, "in");
            Directory.CreateDirectory(scans);
            File.WriteAllText(Path.Combine(scans, "scan01.pdf"), "%PDF");
            var trigger = Path.Combine(scans, "b1.batch");
            File.WriteAllText(trigger, "<batch><document><field name=\"BarcodeId\" value=\"RB000042\"/><field name=\"FileName\" value=\"scan01.pdf\"/><field name=\"ScanUser\" value=\"meier\"/></document></batch>");
            File.SetLastWriteTime(trigger, DateTime.Now.AddMinutes(-1));
            var profile = new Profile { Id = 1 };
            profile.CustomSettings[ProfileCustomSettingConstants.KodakImportDir] = Path.Combine(root, "scan");

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.Jalretor.WebServiceClients.ScanMonitor.FileCopyByTriggerFileFromKodakCapturePro, valreza.Jalretor.WebServiceClients")
                .Process(target, profile);

            Assert.True(File.Exists(Path.Combine(target, "team1", "scan01.pdf")));
            Assert.False(File.Exists(Path.Combine(scans, "scan01.pdf")));
            Assert.True(File.Exists(Path.Combine(scans, "b1.processedBatch")));
            var index = File.ReadAllText(Path.Combine(target, "team1", "scan01.welvorio"));
            Assert.Contains("RB000042", index);
            Assert.Contains("meier", index);
            Directory.Delete(root, true);
        }

        [Fact]
        public void KodakTriggerFileWithAMissingScanIsSetAsideAsFailed()
        {
            var root = Path.Combine(Path.GetTempPath(), "kodak-" + Guid.NewGuid().ToString("N"));
            var scans = Path.Combine(root, "scan");
            Directory.CreateDirectory(scans);
            File.WriteAllText(Path.Combine(scans, "scan01.pdf"), "%PDF");
            var trigger = Path.Combine(scans, "b1.batch");
            File.WriteAllText(trigger, "<batch><document><field name=\"BarcodeId\" value=\"RB000042\"/><field name=\"FileName\" value=\"scan01.pdf\"/></document>"
                + "<document><field name=\"BarcodeId\" value=\"RB000043\"/><field name=\"FileName\" value=\"scan02.pdf\"/></document></batch>");
            File.SetLastWriteTime(trigger, DateTime.Now.AddMinutes(-1));
            ServiceFake<IMailService>.Bind((m, a) => null);
            var profile = new Profile { Id = 1 };
            profile.CustomSettings[ProfileCustomSettingConstants.KodakImportDir] = scans;

            new ScanMonitor.FileCopyByTriggerFileFromKodakCapturePro().Process(Path.Combine(root, "in"), profile);

            Assert.True(File.Exists(Path.Combine(root, "in", "scan01.pdf")));
            // the batch is not read again next pass, where the moved scan would fail
            Assert.Equal(new[] { "b1.err", "b1.errDetails" }, Directory.GetFiles(scans, "b1.*").Select(Path.GetFileName).OrderBy(f => f));
            Directory.Delete(root, true);
        }

        // A personal account line carries no cost accounting data; the empty entry was cleared on an earlier retry.
        [Theory]
        [InlineData("Fehler 32475: Kostenstelle 9999 ist unbekannt", "|K1|400")]
        [InlineData("Fehler 70334: Kostenträger 9999 ist unbekannt", "4100||400")]
        [InlineData("Fehler 31444: Kostenart 9999 ist unbekannt", "4100|K1|")]
        public void CostAccountingErrorNamingNoEntryClearsThatDimensionOnTheLedgerLine(string error, string expected)
        {
            var costs = new Iib.CAccData { CostCenter = "4100", CostObject = "K1", CostElement = "400" };
            var transaction = new Iib.IIBTransaction { AccountAssignmentTab = new[] { new Iib.AccountAssignment { AccountNo = "70001" },
                new Iib.AccountAssignment { AccountNo = "4400", CAccDataTab = new[] { costs, new Iib.CAccData() } } } };

            TransactionExchange.TransactionErrorHelper.HandleTransactionError("S-42", transaction, new OperationCanceledException(error), 1, 3,
                new Profile { Id = 1 }, new Domain.JalretorTransactionContainer(Guid.NewGuid().ToString(), "RB000042"));

            Assert.Equal(expected, string.Join("|", costs.CostCenter, costs.CostObject, costs.CostElement));
        }

        [Fact]
        public void AllocationErrorClearsOnlyTheHashCodeItNamesAndKeepsTheCostCentre()
        {
            var costs = new Iib.CAccData { CostCenter = "4100", Dimension3 = "6278360205745" };
            var transaction = new Iib.IIBTransaction { AccountAssignmentTab = new[] { new Iib.AccountAssignment { AccountNo = "70001" },
                new Iib.AccountAssignment { AccountNo = "4400", CAccDataTab = new[] { costs } } } };

            TransactionExchange.TransactionErrorHelper.HandleTransactionError("S-42", transaction,
                new OperationCanceledException("Fehler 32475: Es liegt ein Aufteilungsfehler vor (Vorerfassungsstapel 6278360205745)"), 1, 3,
                new Profile { Id = 1 }, new Domain.JalretorTransactionContainer(Guid.NewGuid().ToString(), "RB000042"));

            Assert.Equal("4100|", costs.CostCenter + "|" + costs.Dimension3);
        }

        [Fact]
        public void NearestOpenPostingPeriodIsCountedInMonthsAcrossTheYearEnd()
        {
            var open = new[] { "11.2019", "12.2019", "04.2020", "05.2020" }.Select(k => new WebServiceClients.BusinessYearService.PostingPeriodEntry(k)).ToList();

            var period = WebServiceClients.BusinessYearService.GetFirstFreeBookingPeriod(open, new WebServiceClients.BusinessYearService.PostingPeriodEntry(1, 2020));

            Assert.Equal("12.2019", period);
        }

        private static string PostInvoiceThroughTheJalretorExport(Action<DocumentContainer> addBookingRows)
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);
                profile.CustomSettings[ProfileCustomSettingConstants.AlwaysSkipREB] = "true";
                profile.CustomJalretorExportTypeNames.Add("valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport.CustomJalretorExportTest, valreza.Jalretor.WebServiceClients");
                server.Answers["SaveAndPost"] = "<SaveAndPostResult>true</SaveAndPostResult><key>T-1</key><aMessages/>";
                Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new AssemblyService());
                ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", InternalName = "Invoice" } : null);
                ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? new Field { Id = ((string)a[0]).Length, Name = (string)a[0], InternalName = (string)a[0] } : null);
                ServiceFake<ICreditDebitSignService>.Bind((m, a) => null);
                ServiceFake<IAddressService>.Bind((m, a) => null);
                var doc = CreateInvoice("RB000042");
                doc.AddOrReplaceDocumentField(new DocumentField { FieldName = "Gross", InternalNameOfField = "Gross", InternalValue = 119.00m, Text = "119,00" });
                doc.AddOrReplaceDocumentField(new DocumentField { FieldName = "InvoiceNumber", InternalNameOfField = "InvoiceNumber", InternalValue = "RE-2024-7", Text = "RE-2024-7" });
                doc.AddOrReplaceDocumentField(new DocumentField { FieldName = "PersonalAccount", InternalNameOfField = "PersonalAccount", InternalValue = "70001", Text = "70001" });
                doc.AddOrReplaceDocumentField(new DocumentField { FieldName = "Dokumenttyp", InternalNameOfField = "Doctype", InternalValue = 3, Text = "Rechnung" });
                addBookingRows(doc);

                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalretor.WebServiceClients.TransactionExchange.JalretorExport, valreza.Jalretor.WebServiceClients")
                    .Process("out", profile, doc, out bool skip);

                Assert.True(skip);
                return server.RequestOf("SaveAndPost");
            }
        }

        [Fact]
        public void JalretorExportPostsTheInvoiceToTheReceiptBookThroughTheProfilesCustomExport()
        {
            var post = PostInvoiceThroughTheJalretorExport(doc => { });

            Assert.Contains("<aSession>S-42</aSession>", post);
            Assert.Contains("<TransNumber>RE-2024-7</TransNumber><InternalTransNo /><ArchiveKey /><Barcode>RB000042</Barcode>", post);
            Assert.Contains("<AccountNo>70001</AccountNo><Debit>119.00</Debit>", post);
            // the profile's CustomJalretorExport plug-in wrote the invoice number into the OI data
            Assert.Contains("<AdditionalField1>RE-2024-7</AdditionalField1>", post);
        }

        [Fact]
        public void JalretorExportPostsTheBookingRowsOfAnInvoiceOnTheOtherSideOfThePersonalAccount()
        {
            var post = PostInvoiceThroughTheJalretorExport(doc =>
            {
                var table = new LineItemDataTable("Kontierung", 1) { InternalName = "AccountingTable" };
                foreach (var column in new[] { "PostingAccount", "PostingGross" })
                    table.Columns.Add(column, column, new string[0], 0);
                foreach (var gross in new[] { 100.00m, 19.00m })
                {
                    var row = table.CreateNewRow();
                    row.AddDataCell("PostingAccount", "4400", "4400");
                    row.AddDataCell("PostingGross", gross.ToString(), gross);
                }
                doc.LineItemData.Add(1, table);
            });

            Assert.Contains("<AccountNo>70001</AccountNo><Debit>119.00</Debit>", post);
            Assert.Contains("<AccountNo>4400</AccountNo><Credit>119.00</Credit>", post);
        }

        [Fact]
        public void WorkflowStepPluginWritesTheDocumentsApproverIntoTheEntryStepAndPutsItInCirculation()
        {
            using (var server = new JalretorServer())
            {
                var profile = CreateProfile(server);
                profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Feature_Enabled] = "true";
                profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Write_Protocol] = "false";
                profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_Approval_Workflow_StepsToUse] = "1";
                server.Answers["Save"] = "<SaveResult>true</SaveResult><key>S-42</key><messages/>";
                var session = JalretorSessionManager.Instance.CreateSession(profile, 17);
                var doc = new Domain.JalretorTransactionContainer(Guid.NewGuid().ToString(), "RB000042");
                var step1 = doc.WorkflowSteps.GetOrCreate(1);
                step1.User = "mueller";
                step1.Deadline = new DateTime(2024, 6, 30);
                step1.IsInitialized = true;
                var data = new Iib.IIBTransaction { Key = "T-1", WorkflowStepTab = new Iib.WorkflowStep[0],
                    WorkflowTab = new[] { new Iib.Workflow { WFStepTab = new[] { new Iib.WorkflowStep { ActivityAbbreviation = "PREB" } } } } };

                var stepLogic = new AssemblyService().GetInterfaceObject<Workflow.IJalretorWorkflowStepLogic>("valreza.Jalretor.WebServiceClients.Workflow.SimpleJalretorWorkflowSteps, valreza.Jalretor.WebServiceClients");
                using (var service = new Iib.IIBTransactionService().CorrectURL())
                    stepLogic.SetSteps(session, profile, service, data, doc, (message, type) => { });

                var save = server.Requests.Last(r => r.Key == "Save").Value;
                Assert.Contains("<session>S-42</session>", save);
                Assert.Matches("<ActivityAbbreviation>PREB</ActivityAbbreviation>.*<User>mueller</User>.*<Date>2024-06-30T00:00:00</Date>", save);
                Assert.Contains("<InCirculation>true</InCirculation>", save);
            }
        }

        [Fact]
        public void ScanMonitorImportTakesTheBarcodeFromTheFileNameAndTheOnlyClientsNumber()
        {
            var profile = new Profile { Id = 1 };
            profile.CustomSettings[ProfileCustomSettingConstants.Use411ClientSyncLogic] = "false";
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? profile : null);
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClients" ? new List<Client> { new Client { Id = 17, ExternalNumber = "0017" } } : null);
            var doc = new DocumentContainer();
            doc.Header.DocumentFileName = "RB000042.pdf";

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("valreza.Jalretor.WebServiceClients.ScanMonitor.FileImportFromScanMonitor, valreza.Jalretor.WebServiceClients")
                .Process("RB000042.pdf", profile, doc);

            Assert.Equal("RB000042", doc.Barcode);
            Assert.Equal("RB000042", doc.GetFieldByInternalName("Barcode").Text);
            Assert.Equal("0017", doc.GetFieldByInternalName("ExternalClientNumber").Text);
        }

        [Fact]
        public void KodakFileImportSetsTheBarcodeAndHandsTheFileNameToTheClientNumberLogic()
        {
            var calls = new List<string>();
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") calls.Add(a[1] + "|" + a[2] + "|" + a[3]); return null; });
            ServiceFake<IClientService>.Bind((m, a) => { if (m == "CreateClientNumberInContainer") calls.Add((string)a[1]); return null; });
            Kernel.Instance.Rebind<IBarcodeService>().ToConstant(new BarcodeService());
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            doc.DocumentFiles.Add(new DocumentContainerFile("RB000042_0017.pdf", new byte[] { 1 }));

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("valreza.Jalretor.WebServiceClients.ScanMonitor.FileImportFromKodakCapturePro, valreza.Jalretor.WebServiceClients")
                .Process("RB000042_0017.pdf", new Profile { Id = 1 }, doc);

            Assert.Equal("RB000042_0017", doc.Barcode);
            Assert.Equal(new[] { "RB000042_0017.pdf", "Import successful|RB000042_0017|Success" }, calls);
        }

        [Fact]
        public void AdviceClientSavesThePaymentAdviceAndReturnsItsKey()
        {
            using (var server = new JalretorServer())
            {
                CreateProfile(server);
                server.Answers["Save"] = "<SaveResult>true</SaveResult><Key>AV-9</Key><Messages/>";
                var advice = new JalretorAdvice.Advice { AdviceNumber = 4711, AdviceNumberSpecified = true, Amount = 250.50m, AmountSpecified = true };

                var key = new PaymentAdvice.AdviceServiceClient().Save("S-42", advice);

                Assert.Equal("AV-9", key);
                var save = server.RequestOf("Save");
                Assert.Contains("<Session>S-42</Session>", save);
                Assert.Contains("<AdviceNumber>4711</AdviceNumber>", save);
                Assert.Contains("<Amount>250.50</Amount>", save);
            }
        }

        [Fact]
        public void BookingModuleIsLoadedFromTheAssemblyAsTheRecognitionLoadsIt()
        {
            Kernel.Instance.LoadModule("valreza.Jalretor.WebServiceClients.dll");

            var setter = Kernel.Instance.TryGet<IDefaultWorkflowUserSetter>();

            Assert.IsType<BookingHelper.DefaultWorkflowUserSetter>(setter);
            Assert.Same(setter, Kernel.Instance.TryGet<IDefaultWorkflowUserSetter>());
        }

        [Fact]
        public void BookingPostProcessingKeepsADocumentWithoutBookingRowsFromTheAutomaticExport()
        {
            var profile = new Profile { Id = 1, Name = "Buchhaltung" };
            var updates = new List<string>();
            Log.Clear();
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") lock (Log) Log.Add(string.Join("|", a.Take(4))); return null; });
            ServiceFake<ITranslationService>.Bind((m, a) => a.FirstOrDefault() as string);
            ServiceFake<IFieldService>.Bind((m, a) => null);
            ServiceFake<IBookingTableRecognitionService>.Bind((m, a) => m == "CheckDoctype" ? (object)true : null);
            ServiceFake<IDocumentService>.Bind((m, a) => { if (m == "UpdateCanProcessDark") updates.Add(a[0] + "=" + a[1]); return null; });
            ServiceFake<ICustomSettingProcessor>.Bind((m, a) => null);
            var archiveId = Guid.NewGuid().ToString();
            var document = new RecognitionDocument { ArchiveId = archiveId, ProfileId = 1, Mode = CaptureThis.Common.ManagerMode.Recognition };
            document.Results["Barcode"] = new CaptureThis.Common.Recognition.RecognitionResult { FieldName = "Barcode", Text = "RB000042" };

            var postProcessing = new AssemblyService().GetInterfaceObject<IPostProcessing>("valreza.Jalretor.WebServiceClients.Recognition.BookingPostProcessing, valreza.Jalretor.WebServiceClients");
            postProcessing.Process(document, profile);

            Assert.False(document.CanProcessDark);
            Assert.False(document.AllSafe);
            Assert.Equal(new[] { archiveId + "=False" }, updates);
            Assert.Contains(Log, l => l.Contains(valreza.Translation.TranslationKeys.AutomatischerExport_nicht_moeglich) && l.EndsWith("|Error"));
        }

        [Fact]
        public void CostCentresBecomeValueListRowsWithSearchTextsClientAndMappedAddedFields()
        {
            ServiceFake<IValueMappingService>.Bind((m, a) => m == "GetAllForContext" ? new List<ValueMappingEntry> { new ValueMappingEntry { InputValue = "BEREICH", OutputValue = "Department" } } : null);
            var costCentre = new JalretorCostCenter.CostCenter { Key = "4100", Designation = "Vertrieb", Designation2 = "Nord",
                AddedFieldTab = new[] { new JalretorCostCenter.AddedField { Name = "Bereich", StringValue = "Sales" } } };
            var report = new CommonDataExchangeReport(new DataToSyncList());

            var rows = new CommonDataExchange.JalretorObjectToValueListRowAdapterFactory()
                .Create(new Client { ExternalNumber = "0017" }, report, "CostCentre", new object[] { costCentre }, new Profile { Id = 1 });

            var row = rows.Data.Single();
            Assert.Equal("4100", row.KeyValue);
            Assert.Equal("Vertrieb", row.Text);
            Assert.Equal("Vertrieb Nord", row.ColumnValuePairs["Suchtexte"]);
            Assert.Equal("0017", row.ColumnValuePairs["CompanyOrganizationalUnit3"]);
            Assert.Equal("Sales", row.ColumnValuePairs["Department"]);
            Assert.Empty(report.ReportEntries);
        }

        [Fact]
        public void AdminTabShowsTheProfilesJalretorSettingsAndWritesEditsIntoTheProfile()
        {
            var profile = new Profile { Id = 1 };
            profile.CustomSettings[UrlCorrector.JalretorURLRootKeyName] = "http://jalretor.local/services/";

            // the profile administration creates the tab by its type name and hands it the profile
            using (var tab = (Configuration.ProfileConfigurationControl)new AssemblyService().GetInterfaceObject<IAdminTab>("valreza.Jalretor.WebServiceClients.Configuration.ProfileConfigurationControl, valreza.Jalretor.WebServiceClients"))
            {
                tab.Initialize(profile);

                Assert.Equal(CaptureThis.Common.InitializationState.Initialized, tab.InitializationState);
                var texts = tab.Controls.OfType<valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl>().ToDictionary(c => c.KeyName);
                Assert.Equal("http://jalretor.local/services/", texts[UrlCorrector.JalretorURLRootKeyName].Value);
                texts[ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath].Value = "/srv/jalretor/belege";

                Assert.Equal("/srv/jalretor/belege", profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath]);
            }
        }

        [Fact]
        public void TeamsImporterReadsTheTeamsFromTheMasterDataCsv()
        {
            var dir = Path.Combine(Path.GetTempPath(), "teams-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "JALRETOR_TEAMS.csv"), "Schlüssel;Beschriftung\r\nT1; Team Nord \r\nT2;Team Süd\r\n", Encoding.UTF8);
            var profile = new Profile { Id = 1 };
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_FilePrefix] = dir + Path.DirectorySeparatorChar;
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_FileEncoding] = "utf-8";

            var teams = new CommonDataExchange.JalretorTeamsImporter().GetTeams(profile, "", true);

            Assert.Equal(new[] { "T1=Team Nord", "T2=Team Süd" }, teams.Select(t => t.Key + "=" + t.Name));
            Directory.Delete(dir, true);
        }
    }
}
