/*
 * Builds one XML index file for a document container, and in some cases also writes the
 * container's first image file next to it. Export is the entry point. It can prepare the target
 * paths and write the image, then collects Metadata, Fields and Tables sections, and optionally
 * Pages, classification and a caller-supplied element, under a "Data" element. It then strips
 * invalid XML characters, backs up any existing target file and saves. The property set and the
 * per-call flags are instance state set in Export and read by the element builders, so those flags
 * must be set before any section is built.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Exception = System.Exception;

namespace valreza.ImportExport.DocumentContainerExport
{
	public class XmlExportToSingleFile : DocumentExportBase
	{
		/// <summary>
		/// Decides which metadata fields and which attributes appear on field and line-item
		/// elements; every builder checks it before adding one.
		/// </summary>
		private readonly PropertiesToExport _propertiesToExport = new PropertiesToExport();
		/// <summary>
		/// Reset to false on each Export; AddFields and AddTable skip elements whose text is blank
		/// only when it is true.
		/// </summary>
		private bool _doNotWriteEmptyElements;
		/// <summary>
		/// Only loaded when the profile disables field names; GetExportNameByInternalNameOfField
		/// reads it in that mode.
		/// </summary>
		private InternalNameFieldNameMap _internalNameFieldNameMap;
		/// <summary>
		/// Chooses between FieldName/ArrayName and the mapped export name for the "name" and
		/// "columnName" attributes.
		/// </summary>
		private bool _useFieldNameForExport = true;

	    /// <summary>
	    /// With exportProperties false the set starts empty, so elements carry only their text
	    /// until a caller adds properties. Classification, PathToImage and DisplayName are never
	    /// added here and must be added through PropertiesToExport or, for DisplayName, by the
	    /// profile setting.
	    /// </summary>
	    public XmlExportToSingleFile( bool exportProperties = true)
		{
			if (exportProperties)
			{
				_propertiesToExport.Add(PropertyToExport.ValidityState);
				_propertiesToExport.Add(PropertyToExport.ProfileName);
				_propertiesToExport.Add(PropertyToExport.DocumentFileName);
				_propertiesToExport.Add(PropertyToExport.DocumentId);
				_propertiesToExport.Add(PropertyToExport.FieldName);
				_propertiesToExport.Add(PropertyToExport.InternalFieldName);
				_propertiesToExport.Add(PropertyToExport.TableName);
				_propertiesToExport.Add(PropertyToExport.Page);
				_propertiesToExport.Add(PropertyToExport.Region);
				_propertiesToExport.Add(PropertyToExport.None);
			}
		}

		/// <summary>
		/// Exposes the live set, so additions persist for every later Export on this instance.
		/// </summary>
		public PropertiesToExport PropertiesToExport { get { return _propertiesToExport; } }

		/// <summary>
		/// Invoked after all other sections are built; a non-null result is appended last under
		/// "Data".
		/// </summary>
		public AddCustomElement AddCustomElementDelegate { get; set; }

		public override void Export(
			DocumentContainer container,
			Profile profile,
			List<string> fieldNamesToExport,
			string exportDirectory,
			string targetMetaFileName = "",
			bool fullimagepath = false,
			bool exportPages = false)
		{
			// Passing null for the table filter exports every named, non-empty table.
			Export(container, profile, fieldNamesToExport, exportDirectory, targetMetaFileName, fullimagepath, exportPages, null);
		}

		public void Export(
			DocumentContainer container,
			Profile profile,
			List<string> fieldNamesToExport,
			string exportDirectory,
			string targetMetaFileName,
			bool fullimagepath = false,
			bool exportPages = false,
            List<string> tableNamesToExport = null)
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			var sourceImagePath = container.GetFirstDocumentFile()?.FileName;
			// Paths are prepared only when there is no source file name or no target name.
			// Otherwise targetMetaFileName is used unchanged and no image is written.
			var shouldExportImageFile = string.IsNullOrWhiteSpace(sourceImagePath) || string.IsNullOrWhiteSpace(targetMetaFileName);
			if (shouldExportImageFile)
			{
				PrepareDirectoriesForImport(container, exportDirectory, targetMetaFileName, profile, out var targetMetaFilePath, out var fileImagePath);
				// From here on targetMetaFileName holds the full path chosen by
				// PrepareDirectoriesForImport, which also created its directory.
				targetMetaFileName = targetMetaFilePath;

				var dontWriteImage = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_DONT_WRITE_IMAGEFILE);
				var firstFile = container.GetFirstDocumentFile();
				if (!dontWriteImage && firstFile != null)
				{
					File.WriteAllBytes(fileImagePath, firstFile.FileContent);
				}
			}

			_doNotWriteEmptyElements = false;

			var withRootElement = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_ROOTNODE_WRAPPER);
			var dataElement = new XElement("Data");

			// The mapping must be loaded before AddFields and AddTables run, because the name
			// lookups dereference it whenever this flag is false.
			_useFieldNameForExport = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_USE_FIELDNAME_IN_XML_EXPORT, true);
            if (!_useFieldNameForExport)
            {
				_internalNameFieldNameMap = new InternalNameFieldNameMap();
                var configFile = @"ExportConfigurationFiles\StandardExport_BuchungsdatenV12.csv";
                _internalNameFieldNameMap.LoadConfig(new string[] {configFile, configFile });
			}

			// DisplayName is only ever added, never removed, so once a profile enables it the
			// instance keeps emitting it.
			if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_WRITE_DISPLAYNAME_TO_XML, false))
			{
				if (!PropertiesToExport.Contains(PropertyToExport.DisplayName))
				{
					PropertiesToExport.Add(PropertyToExport.DisplayName);
				}
			}

			// The metadata receives the source file name captured above, not the path the image
			// was written to.
			dataElement.Add(AddMetadata(container, profile, sourceImagePath));
            dataElement.Add(AddFields(container, profile, fieldNamesToExport));
			dataElement.Add(AddTables(container, tableNamesToExport));

			// Stays null unless pages are exported, which tells AddClassification to build its own
			// Pages element.
			XElement pagesElement = null;
			if (exportPages)
			{
				pagesElement = AddPages(container, profile, fieldNamesToExport);
				dataElement.Add(pagesElement);
			}

			// If pages were exported, AddClassification writes into that already attached element,
			// whose Parent is then set, so it is not added twice. A freshly built Pages element
			// has no parent and is added here. A null result from a caught failure is ignored by
			// XContainer.Add.
			if (_propertiesToExport.Contains(PropertyToExport.Classification))
			{
				var classificationElement = AddClassification(container, pagesElement);
				if (classificationElement?.Parent == null)
				{
					dataElement.Add(classificationElement);
				}
			}

			if (AddCustomElementDelegate != null)
			{
				var additionalElement = AddCustomElementDelegate.Invoke(container, profile);
				if (additionalElement != null)
				{
					dataElement.Add(additionalElement);
				}
			}

			// Runs after every section, including the custom one, is in place, so their text is
			// cleaned as well.
			RemoveInvalidXmlChars(dataElement);

			try
			{
				// Only a log hint: a name with no drive colon or double backslash is treated as
				// relative to the current directory.
				if (!targetMetaFileName.Contains(":") && !targetMetaFileName.Contains(@"\\"))
				{
					var currentDir = Directory.GetCurrentDirectory();
					_log.Info("TargetPath is not absolute: " + targetMetaFileName + " - CurrentDirectory is: " + currentDir);
				}

				if (File.Exists(targetMetaFileName))
				{
					// The backup keeps the old file next to the new one by appending "-backup" to
					// the extension, so "Doc.welvorio" becomes "Doc.welvorio-backup". Any earlier backup
					// is deleted first because File.Move does not overwrite an existing file.
					var backupMetaFileName = Path.ChangeExtension(targetMetaFileName, Path.GetExtension(targetMetaFileName) + "-backup");
					if (File.Exists(backupMetaFileName))
					{
						File.Delete(backupMetaFileName);
					}
					File.Move(targetMetaFileName, backupMetaFileName);
				}

				_log.Info("Save WELVORIO to " + targetMetaFileName);

				// With the profile's root wrapper setting the saved document is DataRoot/Data,
				// otherwise Data is the root.
				if (withRootElement)
				{
					var rootElement = new XElement("DataRoot");
					rootElement.Add(dataElement);
					rootElement.Save(targetMetaFileName);
				}
				else
				{
					dataElement.Save(targetMetaFileName);
				}
			}
			catch (Exception ex)
			{
				// The error is logged and rethrown; any image written earlier stays on disk.
				_log.Error(ex);
				throw;
			}
		}


		/// <summary>
		/// Only element text is cleaned, not attribute values. Children are cleaned first, so a
		/// parent's Value, which concatenates all descendant text, already equals its cleaned form
		/// and is not reassigned. Assigning it would replace the children with a single text node.
		/// </summary>
		public void RemoveInvalidXmlChars(XElement rootElement)
		{
			if (rootElement.HasElements)
			{
				foreach (var element in rootElement.Elements())
				{
					if (element.HasElements)
					{
						RemoveInvalidXmlChars(element);
					}

					if (!string.IsNullOrWhiteSpace(element.Value))
					{
						var normalizeText = XmlValidCharHelper.RemoveInvalidXmlChars(element.Value);
						if (element.Value != normalizeText)
						{
							element.Value = normalizeText;
						}
					}
				}
			}
		}

        /// <summary>
        /// Derives the image and index paths and makes sure their directories exist. Example with
        /// no index name, DocumentId "D1", OriginalFileName "C:\in\scan.pdf" and barcode "4711":
        /// fileName becomes "4711.pdf", the image goes to exportPath\D1\4711.pdf and the index to
        /// exportPath\D1\4711.welvorio. With index name "x.xml" both go directly into exportPath,
        /// as 4711.pdf and x.xml.
        /// </summary>
        private void PrepareDirectoriesForImport(DocumentContainer container, string exportPath, string indexfile, Profile profile, out string exportFile, out string exportImageFilePath)
		{
			// The per-document subfolder applies only when the caller gave no index name.
			var subDir = string.IsNullOrEmpty(indexfile) ? container.Header.DocumentId + "\\" : "";

            // A container without an original file name (index data alone) gets an empty name.
            var fileName = container.GetResultText("OriginalFileName");
            fileName = Path.GetFileName(fileName) ?? string.Empty;

            var useBarcodeAsFileName = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_USE_BARCODE_AS_FILENAME, true);
			if (useBarcodeAsFileName)
			{
				// The barcode is stored back on the container, and a blank one keeps the original
				// file name.
				container.Barcode = ExportHelper.SetupBarcode(container);
				if (string.IsNullOrWhiteSpace(container.Barcode))
				{
					if (profile == null)
					{
						_log.Warn("container.Barcode is empty! - EXPORT_USE_BARCODE_AS_FILENAME=true (Profile is null) failed!");
					}
					else
					{
						_log.Warn("container.Barcode is empty! - EXPORT_USE_BARCODE_AS_FILENAME=true failed!");
					}
				}
				else
				{
					fileName = container.Barcode; //Dateinamen ersetzen
				}
			}

            // An empty extension always matches EndsWith, so nothing is appended when the first
            // file has none.
            var fileExtension = Path.GetExtension(container.GetFirstDocumentFile()?.FileName) ?? "";
			if (!fileName.EndsWith(fileExtension))
			{
                fileName += fileExtension;
			}

            var useArchiveIdAsDirectory = profile.GetCustomSettingValue(
				ProfileCustomSettingConstants.EXPORT_USE_ARCHIVEID_AS_DIRECTORY, true);

            string exportDirOfFile;
			if (useArchiveIdAsDirectory)
            {
	            exportDirOfFile = Path.Combine(exportPath, subDir);
			}
			else
			{
				exportDirOfFile = exportPath;
			}

            // A caller-given index name puts the image directly in exportPath even when the
            // archive-id directory is enabled.
            exportImageFilePath = string.IsNullOrEmpty(indexfile) ? Path.Combine(exportDirOfFile, fileName) : Path.Combine(exportPath, fileName);
            // The index name is the image name with a "welvorio" extension, for example "4711.pdf"
            // becomes "4711.welvorio".
            var indexfileName = Path.ChangeExtension(fileName, "welvorio");
            exportFile = string.IsNullOrEmpty(indexfile) ? Path.Combine(exportDirOfFile, indexfileName) : Path.Combine(exportPath, indexfile);
    
			var dest = Path.GetDirectoryName(exportFile);
			// Either the directory is created or a leftover file at the target path is removed, so
			// the later write starts fresh.
			if (!Directory.Exists(dest)) Directory.CreateDirectory(dest); else if (File.Exists(exportFile)) File.Delete(exportFile);

			var dest2 = Path.GetDirectoryName(exportImageFilePath);
			if (!Directory.Exists(dest2)) Directory.CreateDirectory(dest2); else if (File.Exists(exportImageFilePath)) File.Delete(exportImageFilePath);
		}

		private XElement AddTables(DocumentContainer container, List<string> tableNamesToExport)
		{
			return AddTables(container.LineItemData.Values, tableNamesToExport);
		}

		private XElement AddMetadata(DocumentContainer container, Profile profile, string filePath)
		{
			var element = new XElement("Metadata");

			if (_propertiesToExport.Contains(PropertyToExport.ProfileName))
				element.Add(new XElement("Field", new XAttribute("name", "Profile"), profile?.Name));
			if (_propertiesToExport.Contains(PropertyToExport.DocumentFileName))
				element.Add(new XElement("Field", new XAttribute("name", "DocumentFileName"), container.GetFirstDocumentFile()?.FileName));
			if (_propertiesToExport.Contains(PropertyToExport.DocumentId))
				element.Add(new XElement("Field", new XAttribute("name", "DocumentId"), container.Header.DocumentId));
            if (_propertiesToExport.Contains(PropertyToExport.PathToImage))
                element.Add(new XElement("Field", new XAttribute("name", "PathToImage"), filePath));

			return element;
		}

		/// <summary>
		/// Tables are emitted in TableId order. A null filter means every table, but an empty list
		/// matches none, unlike the field list, where empty means all.
		/// </summary>
		private XElement AddTables(ICollection<LineItemDataTable> tables, List<string> tableNamesToExport)
		{
			if (tables == null)
			{
				throw new ArgumentNullException(nameof(tables));
			}

			var element = new XElement("Tables");
			foreach (var table in tables.OrderBy(x => x.TableId))
			{
				// Unnamed tables and tables without rows are skipped entirely.
				if (!string.IsNullOrEmpty(table.TableName) && table.Rows.Count > 0 && (tableNamesToExport == null || tableNamesToExport.Contains(table.TableName)))
				{
					var tableElement = new XElement("Table", AddTable(table));
					if (_propertiesToExport.Contains(PropertyToExport.TableName))
						tableElement.Add(new XAttribute("name", table.TableName));
					element.Add(tableElement);
				}
			}
			return element;
		}

		/// <summary>
		/// Rows are ordered by Index and cells by FieldName. A row with no field cells still yields
		/// an empty "Line".
		/// </summary>
		private XElement AddTable(LineItemDataTable table)
		{
			var element = new XElement("Lines");
			if (table.Rows != null)
			{
				foreach (var row in table.Rows.OrderBy(x => x.Index))
				{
					var lineItemElement = new XElement("Line");

					if (row.LinkedDataCells != null)
					{
						foreach (var datacell in row.LinkedDataCells.OrderBy(x => x.FieldName))
						{
							if (!datacell.IsFieldCell)
							{
								continue;
							}

							var cellElement = CreateLineItemElement(datacell);

							var emptyCell = String.IsNullOrWhiteSpace(cellElement.Value);
							if (_doNotWriteEmptyElements && emptyCell)
							{
								continue;
							}

							lineItemElement.Add(cellElement);
						}
					}

					element.Add(lineItemElement);
				}
			}

			return element;
		}


		private XElement CreateLineItemElement(LineItemDataCell cell)
		{
			var text = cell.Text ?? string.Empty;
			// A structured internal value takes precedence over the recognized text, so its
			// ExportValue is written instead.
			if (cell.InternalValue is IValueRow internalValue)
			{
				text = internalValue.ExportValue;
			}

			// A null ExportValue becomes empty text before cleaning.
			text = CleanInvalidXmlChars(text ?? "");

			var element = new XElement("LineItem", text);
			if (_propertiesToExport.Contains(PropertyToExport.FieldName))
			{
				// Either the cell's ArrayName or the name mapped from its column's internal field
				// name, depending on the profile setting read in Export.
				var fieldName = GetColumnNameForExport(cell);
				element.Add(new XAttribute("columnName", fieldName));
			}

			if (_propertiesToExport.Contains(PropertyToExport.InternalFieldName))
				element.Add(new XAttribute("internalFieldName", cell.ParentColumn.InternalNameOfField ?? ""));

			if (_propertiesToExport.Contains(PropertyToExport.ValidityState))
				element.Add(new XAttribute("validityState", cell.Validity.State));

			if (_propertiesToExport.Contains(PropertyToExport.Page))
				element.Add(new XAttribute("page", cell.Page));

			if (_propertiesToExport.Contains(PropertyToExport.Region))
				element.Add(new XAttribute("region", cell.Region));

			if (_propertiesToExport.Contains(PropertyToExport.DisplayName))
				element.Add(new XAttribute("displayName", cell.ParentColumn.GetDisplayName()));

			return element;
		}

		/// <summary>
		/// Removes invalid xml chars from the text.
		/// </summary>
		/// <param name="text">The text that could contain invalid xml chars.</param>
		/// <returns>Returns the text without invalid xml chars.</returns>
		public static string CleanInvalidXmlChars(string text)
		{
			var cleanedText = XmlValidCharHelper.RemoveInvalidXmlChars(text);
			if (cleanedText != text)
			{
				_log.WarnFormat("Normalize '{0}' to '{1}'", text, cleanedText);
			}
			return cleanedText;
		}

		/// <summary>
		/// An explicit list is exported in sorted order, and names missing from the container are
		/// logged and skipped. Without a list, every field except full-text ones is exported by
		/// FieldName. Each field has its own try, so one failing field does not drop the others.
		/// </summary>
		private XElement AddFields(DocumentContainer document, Profile profile, IList<string> fieldNamesToExport)
		{
			var element = new XElement("Fields");

			try
			{
				if (fieldNamesToExport != null && fieldNamesToExport.Count > 0)
				{
					foreach (var fieldNameToExport in fieldNamesToExport.OrderBy(x => x))
					{
						try
						{
							if (document.FieldCollection.ContainsKey(fieldNameToExport))
							{
								var field = document.FieldCollection[fieldNameToExport];
								var fieldElement = CreateFieldElement(field);
								var emptyField = string.IsNullOrWhiteSpace(fieldElement.Value);

								if (_doNotWriteEmptyElements && emptyField)
								{
									continue;
								}

								element.Add(fieldElement);
							}
							else
							{
								_log.WarnFormat("Das Feld {0} war nicht enthalten: {0} ", fieldNameToExport);
							}
						}
						catch (Exception ex)
						{
							_log.Error(ex);
						}
					}
				}
				else
				{
					foreach (var documentField in document.FieldCollection.Values.OrderBy(x => x.FieldName))
					{
						try
						{
							if (documentField.InternalNameOfField.IsFullText())
							{
								continue;
							}

							var fieldElement = CreateFieldElement(documentField);
							var emptyField = string.IsNullOrWhiteSpace(fieldElement.Value);

							if (_doNotWriteEmptyElements && emptyField)
							{
								continue;
							}

							element.Add(fieldElement);
						}
						catch (Exception ex)
						{
							_log.Error(ex);
						}
					}
				}

				// Export ClientNumber by ProfileSettings
				if (profile != null)
				{
					try
					{
						var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
						var clientNumberFieldName = clientService.GetClientNumberFieldName(profile.Id);
						if (!string.IsNullOrEmpty(clientNumberFieldName))
						{
							if (document.FieldCollection.ContainsKey(clientNumberFieldName))
							{
								var clientField = document.FieldCollection[clientNumberFieldName];
								if (clientField != null)
								{
									var fieldElement = CreateFieldElement(clientField);

									var emptyField = string.IsNullOrWhiteSpace(fieldElement.Value);
									if (_doNotWriteEmptyElements && emptyField)
									{
										// Returning here is equivalent to reaching the end, since
										// the client field is the last thing added.
										return element;
									}

									var isDoublette = CheckForNameDoublette(fieldElement, element);
									if (!isDoublette)
									{
										element.Add(fieldElement);
									}
								}
							}
							else
							{
								_log.WarnFormatOrConsole("Das Feld für den Mandanten war nicht enthalten: {0}", clientNumberFieldName);
							}
						}
					}
					catch (Exception ex)
					{
						_log.Error(ex);
					}
				}

			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Fehler beim Erstellen des XML Knoten Index-Datensatzes (" + document.Header.DocumentId + "): " + ex);
			}

			return element;
		}

		/// <summary>
		/// Matches on the "name" attribute with exact string equality. If the name property is not
		/// exported, the new element has no name and never counts as a duplicate.
		/// </summary>
		private static bool CheckForNameDoublette(XElement fieldElement, XElement fieldsElement)
		{
			var result = false;

			var name = fieldElement.Attributes().FirstOrDefault(a => a.Name == "name");
			if (name != null)
			{
				var fieldName = name.Value;
				var samename = fieldsElement.Elements().Any(x =>
				{
					var other = x.Attributes().FirstOrDefault(a => a.Name == "name");
					if (other != null)
					{
						var otherFieldName = other.Value;
						if (otherFieldName == fieldName)
						{
							return true;
						}
					}
					return false;
				});

				if (samename)
				{
					result = true;
				}
			}
			return result;
		}

		private string GetColumnNameForExport(LineItemDataCell lineItemDataCell)
		{
			if (_useFieldNameForExport)
			{
				return lineItemDataCell.ArrayName;
			} else
			{
				return GetExportNameByInternalNameOfField(lineItemDataCell.ParentColumn.InternalNameOfField);
			}
		}

		private string GetFieldNameForExport(DocumentField documentField)
		{
			if (_useFieldNameForExport)
			{
				return documentField.FieldName;
			} else
			{
				return GetExportNameByInternalNameOfField(documentField.InternalNameOfField);
			}
		}

		 /// <summary>
		 /// Reads the map loaded in Export, so it relies on Export having set the flag to false
		 /// first.
		 /// </summary>
		 private string GetExportNameByInternalNameOfField(string parentColumnInternalNameOfField)
         {
	         var result = _internalNameFieldNameMap.GetFieldName(parentColumnInternalNameOfField);
	         return result;
         }

         /// <summary>
         /// Builds a "Field" element whose text and attributes follow the same rules as line items.
         /// </summary>
         private XElement CreateFieldElement(DocumentField documentField)
		{
			var text = documentField.Text ?? string.Empty;
			if (documentField.InternalValue is IValueRow internalValue)
			{
				text = internalValue.ExportValue;
			}
			text = CleanInvalidXmlChars(text ?? string.Empty);

			var element = new XElement("Field", text);
			if (_propertiesToExport.Contains(PropertyToExport.FieldName))
			{
				var fieldName = GetFieldNameForExport(documentField);
				element.Add(new XAttribute("name", fieldName));
			}

			if (_propertiesToExport.Contains(PropertyToExport.DisplayName))
			{
				var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
				// Looks the field up by id first, then by name; the attribute is left off when
				// neither finds it.
				var field = fieldService.GetField(documentField.FieldId) ?? fieldService.GetField(documentField.FieldName);
				if (field != null)
				{
					element.Add(new XAttribute("displayName", field.DisplayName));
				}
			}

			if (_propertiesToExport.Contains(PropertyToExport.InternalFieldName))
				element.Add(new XAttribute("internalFieldName", documentField.InternalNameOfField ?? string.Empty));

			if (_propertiesToExport.Contains(PropertyToExport.ValidityState))
				element.Add(new XAttribute("validityState", documentField.Validity.State));

			if (_propertiesToExport.Contains(PropertyToExport.Page))
				element.Add(new XAttribute("page", documentField.Page));

			if (_propertiesToExport.Contains(PropertyToExport.Region))
				element.Add(new XAttribute("region", documentField.Region));

			return element;
		}

		/// <summary>
		/// Pages follow the PageCollection enumeration order. Each page lists its client number
		/// fields first, then the requested fields in list order, or all its fields when no list is
		/// given. No duplicate-name check is made here. On failure the error is logged and null is
		/// returned, which leaves the document without a Pages section.
		/// </summary>
		private XElement AddPages(DocumentContainer document, Profile profile, IList<string> fieldNamesToExport)
		{
			try
			{
				var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
				var pagesElement = new XElement("Pages");
				var clientNumberFieldName = profile != null ? clientService.GetClientNumberFieldName(profile.Id) : "";

				foreach (var pairValue in document.PageCollection)
				{
					var documentPage = new XElement("Page", new XAttribute("index", pairValue.Key), new XAttribute("originalPage", pairValue.Value.OriginalPage));

					var page = pairValue.Value;

					if (!string.IsNullOrEmpty(clientNumberFieldName))
					{
						if (page.FieldCollection.ContainsKey(clientNumberFieldName))
						{
							var clientFields = page.FieldCollection[clientNumberFieldName];
							foreach (var clientField in clientFields)
							{
								if (clientField != null)
								{
									var fieldElement = CreateFieldElement(clientField);

									documentPage.Add(fieldElement);
								}
							}
						}
					}

					if (fieldNamesToExport != null && fieldNamesToExport.Count != 0)
					{
						foreach (var fieldNameToExport in fieldNamesToExport)
						{
							if (page.FieldCollection.ContainsKey(fieldNameToExport))
							{
								var fields = page.FieldCollection[fieldNameToExport];
								foreach (var field in fields)
								{
									var fieldElement = CreateFieldElement(field);

									documentPage.Add(fieldElement);
								}
							}
						}
					}
					else
					{
						foreach (var fields in page.FieldCollection.Values)
						{
							foreach (var field in fields)
							{
								var fieldElement = CreateFieldElement(field);

								documentPage.Add(fieldElement);
							}
						}
					}

					pagesElement.Add(documentPage);
				}
				return pagesElement;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Fehler beim Erstellen des XML Knoten Index-Datensatzes (" + document.Header.DocumentId + "): " + ex);
			}

			return null;
		}

		private XElement AddClassification(DocumentContainer document, XElement pagesElement = null)
		{
			try
			{
				if (pagesElement == null)
				{
					pagesElement = new XElement("Pages");
				}

				// Only pages with a key above zero get a classification. An existing Page is
				// matched by comparing its "index" attribute text with the key.
				foreach (var pageValuePair in document.PageCollection.OrderBy(c => c.Key))
				{
					if (pageValuePair.Key > 0)
					{
						var documentPage = pagesElement.Elements().FirstOrDefault(c => c.Name.LocalName == "Page" && c.Attributes().Any(t => t.Name == "index" && t.Value == pageValuePair.Key.ToString()));
						if (documentPage == null)
						{
							documentPage = new XElement("Page", new XAttribute("index", pageValuePair.Key), new XAttribute("originalPage", pageValuePair.Value.OriginalPage));
							pagesElement.Add(documentPage);
						}

						var page = pageValuePair.Value;

						var classificationResult = "";
						if (page.ClassifierResults != null)
						{
							// Only the first classifier result is written. An empty result list
							// gives null, which produces an empty ClassificationResult element.
							classificationResult = page.ClassifierResults.FirstOrDefault();
						}

						var classificationResultElement = new XElement("ClassificationResult", classificationResult);

						documentPage.Add(classificationResultElement);
					}
				}

				return pagesElement;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("Fehler beim Erstellen des XML Knoten Index-Datensatzes (" + document.Header.DocumentId + "): " + ex);
			}

			return null;
		}

        #region Logger
        /// <summary>
        /// Static, so all instances share one logger, including the static CleanInvalidXmlChars.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExportToSingleFile));

		
		#endregion
	}
}
