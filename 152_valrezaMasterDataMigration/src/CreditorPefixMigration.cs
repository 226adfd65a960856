/*
 * Moves documents to sender numbers prefixed with "K". It first runs an SQL fix script from a
 * MigrationLogic folder beside the executable. It then walks the documents returned by the
 * document service and looks up the supplier under the prefixed number for each document's client.
 * If a supplier still exists under the unprefixed number, it deletes that supplier and its address
 * mapping. It then opens the document through the workflow document manager, writes the new
 * number, supplier id and two document fields, saves and closes it, and reports progress
 * throughout.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;

using valreza.CaptureThis.Common.Profiles;

using Ninject;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.CSV;
using valreza.CaptureThis.Common.SQL;
using valreza.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.CaptureThis.Common.Presentation;

using DocumentControlAction = valreza.Workflow.Core.DocumentControlAction;
using System.Linq;

namespace valreza.MasterDataMigration
{
	public class CreditorPefixMigration : MigrationBase
	{
		#region Types and constants

		private const string KREDITOR_PREFIX = "K";
		private const string FIXSCRIPT = "CreditorFixRecognitionResults.sql";
		private const int PROCESSINGSTEP_RECOGNITION = 5;

		private static readonly ILog _log = LogManager.GetLogger(typeof(CreditorPefixMigration));

		#endregion

		#region Methods

		public override MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
		{
			var wfDocManager = WorkflowSession.Instance.WorkflowDocumentManager;	
			var isConnected = wfDocManager.CheckConnection();
			if (!isConnected)
			{
				// Failing here, before the script or any document is touched, leaves the data
				// unchanged when the Supervisor is unreachable.
				throw new OperationCanceledException("Connection to Supervisor failed!");
			}

			var report = new MigrationReport()
			{
				Context = "Absender Prefix Migration"
			};

			var stopwatch = new Stopwatch();
			stopwatch.Start();
			var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
			var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
			var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
			var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
			var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
			var defaultProfile = profileService.GetDefaultProfile();
			var progressReport = new ProgressReport();
			// documentsCount is the divisor for every percentage below, and the loop body only
			// runs when it is at least one.
			var documentsToFix = documentService.GetDocumentsToSenderFix();
			var documentsCount = documentsToFix.Count;
			var documentsProcessed = 0;
			var percentageDone = 0;

			// The same recognition processing step is passed to every save and close in the loop.
			var workstationConfigData = new WorkstationConfigData { ProcessingStep = PROCESSINGSTEP_RECOGNITION };

			// The SQL script runs once per call, before any document is handled.
			RunMigrationScript(progressReport);

			var listForNotProcessed = new List<string>();

			foreach (var item in documentsToFix)
			{
				// The counter advances before any skip, so skipped documents still move the
				// percentage, e.g. the 3rd of 4 documents reports 3*100/4 = 75.
				documentsProcessed++;
				var senderNumber = item.SenderNumber;
				// For example, sender number "1234" becomes "K1234", and the supplier is searched
				// under that number as a publisher address.
				var newSenderNumber = KREDITOR_PREFIX + senderNumber;
				var supplier = supplierService.GetSupplier(newSenderNumber, item.ClientId, AddressType.Publisher);
				// No document is opened in this case, it is not added to listForNotProcessed, and
				// progress is only reported while the main form is not minimized.
				if (supplier == null)
				{
					progressReport.Text = $"Kein Absender für Nummer {newSenderNumber} und Mandant {item.ClientId} gefunden. Dokument {item.Id} wird nicht in Tabelle dbo.Documents und Storage aktualisiert.";
					if (!FormTools.IsMainFormMinimized())
					{
						percentageDone = documentsProcessed * 100 / documentsCount;
						progressReport.PercentComplete = percentageDone;
						progress.Report(progressReport);
					}
					
					continue;
				}

				// GetDocumentContainer returns null when opening fails, which is checked only
				// after the old supplier cleanup below.
				var documentToFix = GetDocumentContainer(wfDocManager, item.Id); 

				var supplierWithSenderNumberWithoutPrefix = supplierService.GetSupplier(senderNumber, item.ClientId, AddressType.Publisher);
				//wenn es folgenden Absender gibt mit alter Absendernummer muss dieser zunächst gelöscht werden
				if (supplierWithSenderNumberWithoutPrefix != null)
				{
					// The mapping is deleted before its supplier, and the cleanup runs even if the
					// document itself cannot be opened.
					var addressMapping = addressService.GetAddressMapping(supplierWithSenderNumberWithoutPrefix.Id, senderNumber, item.ClientId);
					addressMapping.AddressId = -1;
					addressService.Delete(addressMapping);
					progressReport.Text = $"AddressMapping mit ID {addressMapping.Id} gelöscht";
					progress.Report(progressReport);
					supplierService.Delete(supplierWithSenderNumberWithoutPrefix.Id);
					progressReport.Text = $"Absender mit ID {supplierWithSenderNumberWithoutPrefix.Id} und Name {supplierWithSenderNumberWithoutPrefix.Name} alte Sendernummer {senderNumber} gelöscht";
					progress.Report(progressReport);
				}

				if (documentToFix == null)
				{
					progressReport.Text = $"Kein Dokument für Id {item.Id} gefunden. Es werden keine Daten in Tabelle dbo.Documents oder Storage aktualisiert.";
					percentageDone = documentsProcessed * 100 / documentsCount;
					progressReport.PercentComplete = percentageDone;
					progress.Report(progressReport);
					// Only documents that could not be opened end up in the final list, and this
					// branch reports regardless of the minimized state.
					listForNotProcessed.Add(item.Id);
					continue;
				}


				documentToFix.SenderNumber = newSenderNumber;
				documentToFix.SupplierId = supplier.Id;
				// GetOrCreateDocumentField adds the field when the document lacks it, so both
				// fields are written on every saved document.
				var supplierRefIdDocumentField =
					documentToFix.GetOrCreateDocumentField("SupplierRefId");
				supplierRefIdDocumentField.Set(newSenderNumber);

                var senderNameDocumentField =
                    documentToFix.GetOrCreateDocumentField("SenderName");
                senderNameDocumentField.Set(supplier.Name);
                
				// The save result only changes the progress text, and the document is closed in
				// both cases.
				var result = wfDocManager.SaveDocument(documentToFix, workstationConfigData);
				if (result.Success)
				{
					progressReport.Text = $"Dokument {item.Id} in Storage und Datenbank aktualisiert mit Absendernummer {newSenderNumber} und Mandant {item.ClientId})";
				}
				else
				{
					progressReport.Text = $"Dokument {item.Id} nicht in Storage und Datenbank aktualisiert mit Absendernummer {newSenderNumber} und Mandant {item.ClientId})";
				}

				var resultOfClose = wfDocManager.CloseDocument(documentToFix, workstationConfigData);

				// While the main form is minimized, per-document progress is not reported; the
				// counter still advances.
				if (FormTools.IsMainFormMinimized())
				{
					continue;
				}
				percentageDone = documentsProcessed * 100 / documentsCount;
				progressReport.PercentComplete = percentageDone;
				progress.Report(progressReport);
			}

			stopwatch.Stop();
			report.Elapsed = stopwatch.Elapsed;
			// The per-document figure is guarded so that zero documents prints 0 instead of
			// dividing by zero.
			progressReport.Text = $"Absender Präfix für {documentsCount} Dokumente migriert. Dauer pro Dokument {(documentsCount > 0 ? stopwatch.Elapsed.Seconds / documentsCount : 0)}";
			progressReport.PercentComplete = 100;
			progress.Report(progressReport);
			// Ids are joined with single spaces, so an empty list leaves nothing after the message
			// text.
			var notprocessed = string.Join(" ", listForNotProcessed);
			progressReport.Text = $"Diese Dokumente konnten nicht bearbeitet werden {notprocessed}";
			progress.Report(progressReport);
			return report;
		}

		/// <summary>
		/// Locates the fix script next to the running executable, e.g. &lt;exe
		/// folder&gt;\MigrationLogic\CreditorFixRecognitionResults.sql, and hands its full text to
		/// the script runner on this migration's database connection.
		/// </summary>
		private void RunMigrationScript(ProgressReport progressReport)
		{
			var scriptRunner = new SqlScriptRunner(this.DBConnection);
			var appPath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
			var fileFullName = System.IO.Path.Combine(appPath, "MigrationLogic", FIXSCRIPT);
			if (!File.Exists(fileFullName))
			{
				// The message is only stored on the report object; reading the file follows
				// regardless.
				progressReport.Text = $"Die Datei {fileFullName} exestiert nicht";
			}

			var script = File.ReadAllText(fileFullName);
			scriptRunner.RunScriptFile(script, false, false);
		}


		/// <summary>
		/// Opens one document for recognition by its id and asks for image data, document fields
		/// and recognition fields. The id must parse as a Guid, or Guid.Parse throws a
		/// FormatException. On success it returns the linked document from the result; on failure
		/// it logs the message and returns null.
		/// </summary>
		public static DocumentContainer GetDocumentContainer(IDocumentManager workflowDocumentManager,string archiveIdToProcess)
		{
			var documentContainer = new DocumentContainer();
			documentContainer.Header = new DocumentHeader();
			documentContainer.Header.DocumentId = Guid.Parse(archiveIdToProcess);
			documentContainer.Header.ItemizedMemberList = RelevantDocumentData.ImageData |
														  RelevantDocumentData.DocumentFields |
														  RelevantDocumentData.RecognitionFields;
			documentContainer.Header.CurrentAction = DocumentControlAction.OpenForRecognition;

			var stopwatch = new Stopwatch();
			stopwatch.Start();
			var result = workflowDocumentManager.OpenDocument(documentContainer, null);
			stopwatch.Stop();
			// The measured opening time is only written to the debug log.
			var timetoOpen = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed);
			_log.DebugFormat(timetoOpen);

			if (!result.Success)
			{
				_log.ErrorFormat(result.Message);
				return null;
			}

			documentContainer = result.LinkedDocument;
			return documentContainer;
		}

		#endregion
	}
}
