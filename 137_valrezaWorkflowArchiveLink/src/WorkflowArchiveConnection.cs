#region Using-Direktiven

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Stations;

#endregion

// ReSharper disable CheckNamespace
namespace valreza.Workflow.ArchiveLink
// ReSharper restore CheckNamespace
{
	public class WorkflowArchiveConnection : IArchiveConnection
	{
		#region Members

		private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowArchiveConnection));
		private readonly IDocumentManager _docmngr;

		#endregion

		#region Initialization

		public WorkflowArchiveConnection(IDocumentManager docmngr)
		{
			if (docmngr == null) throw new ArgumentNullException("docmngr");

			_docmngr = docmngr;
		}

		#endregion

		#region Properties

		public bool Corrupted
		{
			get
			{
				// The connection counts as corrupted unless it is a SupervisorProxyImpl in the
				// Created, Opening or Opened state. Closing, Closed and Faulted all report true,
				// as does any other IDocumentManager implementation.
				bool isCorrupted = true;

				if (_docmngr != null)
				{
					var isUsableConnection = _docmngr as SupervisorProxyImpl;
					if (isUsableConnection != null)
					{
						switch (isUsableConnection.State)
						{
							case System.ServiceModel.CommunicationState.Created:
							case System.ServiceModel.CommunicationState.Opened:
							case System.ServiceModel.CommunicationState.Opening:
								isCorrupted = false;
								break;
						}
					}
				}

				return isCorrupted;
			}
		}

		#endregion

		#region IArchiveConnection Members

		public void GetBatch(ArchiveSettings settings)
		{
			if (settings == null) throw new ArgumentNullException("settings");

			// ShortFileName is cleared before the request, while ShortFileNames is only appended
			// to and is never cleared here.
			settings.ShortFileName = "";

			try
			{
				Guid documentId;
				// Only a GUID is accepted as the batch id. Any other format fails before the
				// service is called, and the outer catch logs the error and rethrows it.
				if (!Guid.TryParse(settings.BatchId, out documentId))
				{
					throw new NotSupportedException("Der VALREZA CaptureThis! Workflow unterstützt nur GUIDs als BatchId/ArchiveId/DocumentId");
				}

				DocumentContainer searchContainer = CreateSearchContainer(settings, documentId);

				RemoteCallResult result = _docmngr.OpenDocument(searchContainer, null);
				if (result.Success)
				{
					// A successful call without a linked document is treated as an error and
					// rethrown, not reported as FailedRequest.
					if (result.HasLinkedDocument)
					{
						searchContainer = result.LinkedDocument;
					}
					else
					{
						string msg = string.Format("Es wurde kein Dokument für die DocumentId {0} zurückgegeben!", documentId);
						throw new OperationCanceledException(msg);
					}

					foreach (DocumentContainerFile documentContainerFile in searchContainer.DocumentFiles)
					{
						//Prüfen ob nicht nur Xml (GetOcr) und entweder nicht TryGetImage
						//oder ein TryGetImage das einem Document UND eine Documentfile enthält
						bool getOnlyXml = (settings.GetImageFile && documentContainerFile.GetFileType().CanBeShownInViewer()) || documentContainerFile.IsXml();

						if (!getOnlyXml) continue; //Nur für das extrahieren von Ocr/XML Dateien

						// An empty or null content is skipped with a warning, so no zero-byte file
						// is created.
						if (documentContainerFile.FileContent == null || documentContainerFile.FileContent.Length == 0)
						{
							_log.Warn("Für die Datei '" + documentContainerFile.FileName + "' existiert kein Inhalt ('FileContent')");
							continue;
						}

						//Command FileName 
						string fileName = GetPathInDestination(settings.DestinationPath, documentContainerFile.FileName);
						if (fileName == null)
						{
							_log.Warn("Die Datei '" + documentContainerFile.FileName + "' liegt nicht im Zielverzeichnis und wird nicht geschrieben");
							continue;
						}

						//Wenn 1 Document/Image verarbeitet werden soll, die Datei aber nicht temporär exestieren bzw erst zu erstellen ist 
						DebugCTTools.WriteLine4Debug("WorkflowArchiveConnection: Write " + fileName, true);
						File.WriteAllBytes(fileName, documentContainerFile.FileContent);
						settings.ShortFileNames.Add(documentContainerFile.FileName);
					}

					// OCR writing failures are logged and mapped to UnknownError instead of being
					// rethrown. Files already written stay on disk and stay listed in
					// ShortFileNames.
					try
					{
						WriteOcrFiles(settings, searchContainer);
					}
					catch (Exception ex)
					{
						_log.Error(ex.Message);
						settings.FileStatusInArchive = FileStatusInArchive.UnknownError;
						return;
					}

					settings.FileStatusInArchive = FileStatusInArchive.Ok;
				}
				else
				{
					_log.WarnFormat("GetBatch from Archive has an Error: {0}", result.Details);
					settings.FileStatusInArchive = FileStatusInArchive.FailedRequest;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		private static string GetPathInDestination(string destinationPath, string fileName)
		{
			// An empty or null destination resolves against the current working directory, so
			// files then land there.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(destinationPath) ? "." : destinationPath);
			string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
			string baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
			// Accepts the path only if it lies strictly under the base folder, compared
			// case-insensitively. The separator is appended so that a base of "C:\out" does not
			// also match "C:\outside\x". A name containing ".." that climbs out of the base
			// resolves outside it and yields null.
			return fullPath.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
		}

		private static DocumentContainer CreateSearchContainer(ArchiveSettings settings, Guid documentId)
		{
			var searchContainer = new DocumentContainer { Header = { DocumentId = documentId } };
			//Laden nur der Ocr mit der Datei (Image oder anderes Format möglich)
			if (settings.GetImageFile)
			{
				// Requesting images also asks for the file content. Otherwise only the OCR data is
				// loaded, so the viewable files arrive without content and are skipped as empty.
				searchContainer.Header.ItemizedMemberList = RelevantDocumentData.FileContent | RelevantDocumentData.OcrFiles;
				//Laden nur der (Ocr) XML Datei
			}
			else
			{
				searchContainer.Header.ItemizedMemberList = RelevantDocumentData.OcrFiles;
			}
			searchContainer.Header.CurrentAction = DocumentControlAction.GetDocument;
			return searchContainer;
		}

		/// <summary>
		/// Schreibt die OCR-Daten in das angegebene Verzeichnis 
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="documentContainer"></param>
		/// <returns>true wenn OCR-Daten zur verfügung standen</returns>
		private static bool WriteOcrFiles(ArchiveSettings settings, DocumentContainer documentContainer)
		{
			//Für jede Datei die OCR-Daten am richtigen Ort schreiben
			Dictionary<string, byte[]> ocrData = GetOcrDataFromDocumentFiles(settings, documentContainer);
			// The OCR types are set even when no OCR data is written afterwards.
			settings.OcrFileOcrTypes = GetOcrFileOcrTypes(documentContainer);

			if (ocrData == null || ocrData.Count == 0)
			{
				//Keine Ocr-Daten vorhanden
				DebugCTTools.WriteLine4Debug("WorkflowArchiveConnection: No OCR Data for " + documentContainer.ArchiveId, true);
				return false;
			}

			foreach (KeyValuePair<string, byte[]> entry in ocrData)
			{
				// The OCR file for "scan.tif" becomes "scan.ocrXml" in the destination folder.
				string fileName = entry.Key + ".ocrXml";
				string tempFilePath = GetPathInDestination(settings.DestinationPath, fileName);
				if (tempFilePath == null)
				{
					_log.Warn("Die Datei '" + fileName + "' liegt nicht im Zielverzeichnis und wird nicht geschrieben");
					continue;
				}
				//Vorhandene Datei löschen
				if (File.Exists(tempFilePath))
				{
					File.Delete(tempFilePath);
				}

				DebugCTTools.WriteLine4Debug("WorkflowArchiveConnection: Write " + tempFilePath, true);
				File.WriteAllBytes(tempFilePath, entry.Value);
				settings.ShortFileNames.Add(fileName);
			}

			return true;
		}

		/// <summary>
		/// Ermittelt zu jedem Dateinamen ohne Extension das "enthaltene" OCR-Format.
		/// Ist bei vorhandenem OCR-Format XML kein solches enthalten wird irgend ein verfügbares OCR-Format verwendet.
		/// </summary>
		/// <param name="documentContainer"></param>
		/// <returns></returns>
		private static Dictionary<Guid, OcrType> GetOcrFileOcrTypes(DocumentContainer documentContainer)
		{
			var result = new Dictionary<Guid, OcrType>();

			foreach (DocumentContainerFile documentContainerFile in documentContainer.DocumentFiles)
			{
				if (documentContainerFile.OcrXmlFiles == null || documentContainerFile.OcrXmlFiles.Count == 0) continue;

				// The first OCR type in the map is recorded per RowId. A duplicate RowId makes Add
				// throw.
				result.Add(documentContainerFile.RowId, documentContainerFile.OcrXmlFiles.First().Key);
			}

			return result;
		}

		/// <summary>
		/// Ermittelt die OCR-Daten in den gewünschten OCR-Format unter Berücksichtigung
		/// der <see cref="DocumentControlAction.XMLOutput"/>
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="documentContainer"></param>
		/// <returns>Null-Wenn OCR-Xml-Daten aber nicht im gewünschten Format vorhanden</returns>
		private static Dictionary<string, byte[]> GetOcrDataFromDocumentFiles(ArchiveSettings settings, DocumentContainer documentContainer)
		{
			var result = new Dictionary<string, byte[]>();

			foreach (DocumentContainerFile documentContainerFile in documentContainer.DocumentFiles)
			{
				// A file with a null or empty OCR map is skipped.
				if (documentContainerFile.OcrXmlFiles == null || documentContainerFile.OcrXmlFiles.Count == 0) continue;

				Dictionary<OcrType, byte[]> ocrXmlFiles = documentContainerFile.OcrXmlFiles;

				//Die Datei-Erweiterung spielt beim Mappen keine Rolle
				string fileName = Path.ChangeExtension(documentContainerFile.FileName, null);
				if (fileName == null) continue;

				//Wenn kein Seiten-Ocr im angeforderten Typ vorhanden, diesen verwenden
				byte[] ocrXmlFileData;
				// Each file's key is its name without extension. WorkflowOcrXml wins over the
				// requested type, and if neither is present the first available type is used. Two
				// files that differ only in extension give the same key, and the second Add
				// throws.
				if (ocrXmlFiles.TryGetValue(OcrType.WorkflowOcrXml, out ocrXmlFileData))
				{
					result.Add(fileName, ocrXmlFileData);
				}
				else
				{
					byte[] data;
					if (ocrXmlFiles.TryGetValue(settings.OcrType, out data))
					{
						result.Add(fileName, data);
					}
					else
					{
						//Als Ersatz den ersten verfügbaren OCR-Typ verwenden
						if (!ocrXmlFiles.Values.Any()) continue;

						OcrType firstKey = ocrXmlFiles.Keys.FirstOrDefault();
						result.Add(fileName, ocrXmlFiles[firstKey]);

						_log.WarnFormat("Der gesuchte OCR Typ '{0}' war nicht vorhanden stattdessen wird '{1}' verwendet", settings.OcrType, firstKey);
					}
				}
			}

			// An empty result only logs a warning. The caller then writes nothing and returns
			// false.
			if (result.Count == 0)
			{
				string message = string.Format("Keine OCR im Format '{0}' vorhanden!", settings.OcrType);
				_log.WarnFormat(message);
			}

			return result;
		}

		#region obsolete

		/// <summary>
		/// Ermittelt die OCR-Daten in den gewünschten OCR-Format unter Berücksichtigung
		/// der <see cref="DocumentControlAction.XMLOutput"/>
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="documentContainer"></param>
		/// <returns>Null-Wenn OCR-Xml-Daten aber nicht im gewünschten Format vorhanden</returns>
		private static byte[] GetOcrData(ArchiveSettings settings, DocumentContainer documentContainer)
		{
			byte[] result = null;

			//Für ges. Doc. eineindeutig aber aus Sicht DocumentFile ist die vorhandene und jede enthaltene OCR gleich gültig!
			//Wenn kein Seiten-Ocr im angeforderten Typ vorhanden, diesen verwenden
			Dictionary<OcrType, byte[]> ocrXmlFiles = documentContainer.GetFirstDocumentFile().OcrXmlFiles;
			byte[] xmlFileData;
			if (ocrXmlFiles.TryGetValue(OcrType.WorkflowOcrXml, out xmlFileData))
			{
				result = xmlFileData;
			}
			else
			{
				if (ocrXmlFiles.TryGetValue(settings.OcrType, out xmlFileData))
				{
					result = xmlFileData;
				}
				else
				{
					//Als Ersatz den ersten verfügbaren OCR-Typ verwenden
					if (ocrXmlFiles.Values.Any())
					{
						OcrType firstKey = ocrXmlFiles.Keys.FirstOrDefault();
						result = ocrXmlFiles[firstKey];

						_log.WarnFormat("Der gesuchte OCR Typ '{0}' war nicht vorhanden stattdessen wird '{1}' verwendet", settings.OcrType, firstKey);
					}
				}
			}

			if (result == null)
			{
				string message = string.Format("Keine OCR im Format '{0}' vorhanden!", settings.OcrType);
				_log.WarnFormat(message);
			}

			return result;
		}


		#endregion

		#endregion

		#region Methods
		/// <summary>
		/// The exception is only logged, and stopLoading is left unchanged.
		/// </summary>
		public void HandleException(Exception ex, ref bool stopLoading)
		{
			_log.Error(ex);
		}

		#endregion
	}
}
