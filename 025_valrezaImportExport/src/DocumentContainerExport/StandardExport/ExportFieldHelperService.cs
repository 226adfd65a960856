/*
 * Resolves the export value for one configured CSV column. It looks in a line-item table row
 * first, otherwise in the document container's results, fields and properties, and hands the raw
 * value to a shared ImportExportFieldFormatterService. The constructor reads the multi-value allow
 * list and the line-break setting from the profile and fixes the formatter's doctype once, so
 * every later call on the instance formats with that state. GetCellOrFieldValue maps the
 * configured name to a column or field, reads the cell or delegates to GetValueFromField, and
 * falls back to the configured default value when the result is empty.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using Environment = System.Environment;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	/// <summary>
	/// The doctype is pinned in the constructor from one container, so an instance stays tied to
	/// that doctype even when other containers are passed to its methods.
	/// </summary>
	public class ExportFieldHelperService
	{
		readonly ILog _log = LogManager.GetLogger(typeof (ExplorerHelper));
		/// <summary>
		/// Resolved with TryGet, so it can be null when no binding exists; GetField only reaches it
		/// after both doctype-specific lookups miss.
		/// </summary>
		readonly IFieldService _fieldService = IoC_Kernel.Kernel.Instance.TryGet<IFieldService>();
		readonly IDoctypeService _doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

		/// <summary>
		/// Internal field names for which the profile permits multi-value content;
		/// GetValueFromField checks this list together with AllowMultiField. It starts empty and is
		/// replaced in the constructor.
		/// </summary>
		public string[] InternalFieldNamesWithMuliValue { get; set; }= new string[0];
		/// <summary>
		/// Shared formatter; LineBreak and the current doctype are stored on it, so every value
		/// formatted through this helper uses them.
		/// </summary>
		internal readonly ImportExportFieldFormatterService FormatterService = new ImportExportFieldFormatterService();

		public ExportFieldHelperService(Profile profile, Workflow.Core.DocumentContainer documentContainer)
		{
			this.InternalFieldNamesWithMuliValue = profile.GetCustomSettingValues(ProfileCustomSettingConstants.ENABLE_MULTIVALUE_FOR_INTERNALFIELDNAMES);
			// The default is a verbatim string, i.e. the two characters backslash and n, not a
			// real newline; the formatter puts it in place of line breaks inside values.
			this.LineBreak = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_LINEBREAK, @"\n");

			// SetDocumentContext throws OperationCanceledException when no doctype can be found,
			// so construction fails instead of producing a helper without a doctype.
			SetDocumentContext(documentContainer, profile);
		}

		
		/// <summary>
		/// Pass-through to the formatter, so the profile setting reaches every formatted value.
		/// </summary>
		public string LineBreak
		{
			get
			{
				return this.FormatterService.LineBreak;
			}
			set
			{
				this.FormatterService.LineBreak = value;
			}
		}


		/// <summary>
		/// Returns the formatted value for one configured column: a table cell when a table name
		/// and row are given, otherwise a document field value, with DefaultValue used when the
		/// result is empty. recognitionSource stays Unknown unless the value came from a document
		/// field.
		/// </summary>
		public object GetCellOrFieldValue(Workflow.Core.DocumentContainer cont, LineItemDataRow row, CSVImportExportField csvConfigForField, string columnOrFieldName, bool createValuesByType, out RecognitionSource recognitionSource)
		{
			recognitionSource = RecognitionSource.Unknown;

			// Starts as the configured name and is replaced by the resolved field's internal name,
			// because GetValueFromField looks values up by internal name.
			string InternalFieldName = columnOrFieldName;
			var type = csvConfigForField.FieldType;
			bool isString = type == typeof (string);
			string tableName = csvConfigForField.TableName;

			if (!string.IsNullOrWhiteSpace(columnOrFieldName))
			{
				try
				{
					if (!string.IsNullOrWhiteSpace(tableName) && row != null)
					{
						// Maps an internal column name to the real column name, which is the key
						// used by the row indexer below.
						var columnToExpot = row.DataTable.GetColumnByInternalNameOrName(columnOrFieldName);
						if (columnToExpot != null)
						{
							columnOrFieldName = columnToExpot.ColumnName;
						}
						else
						{
							this._log.DebugFormat("Spalte mit dem Namen {0} wurde nicht gefunden!", columnOrFieldName);
						}
					}

					// Field resolution runs only when TryFieldAfterTable is set and there is no
					// usable table context. Without that flag, and with no table, the configured
					// name is still passed unchanged to GetValueFromField.
					if ((string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(columnOrFieldName) || row == null)
						&& csvConfigForField.TryFieldAfterTable)
					{
						Field field = GetField(cont, columnOrFieldName);

						if (field != null)
						{
							columnOrFieldName = field.Name;
							InternalFieldName = field.InternalName;
						}
						else
						{
							this._log.DebugFormat("Feld mit dem Namen {0} wurde nicht gefunden!", columnOrFieldName);
						}
					}
				} catch (Exception ex)
				{
					// Lookup errors are only logged; the method continues with the names resolved
					// so far.
					this._log.Error(ex);
				}
			}

			object retValue = null;

			// Passed as true on both calls, so GetValueFromField always applies its multi-value
			// check here.
			var denyMulti = true;

			if (!string.IsNullOrWhiteSpace(tableName) && row != null)
			{
				//Bei 2nd order Table darf nicht die PageId der Zeile verwendet werden, sonst 2. Order Table nicht exportierbar

				var cell = row[columnOrFieldName];

				// Empty cell text counts as missing even if the cell has an internal value; this
				// lets TryFieldAfterTable fall back to the document field.
				if (cell != null && !String.IsNullOrEmpty(cell.Text))
				{
					retValue = this.FormatterService.GetFormattedValue(cell, csvConfigForField, createValuesByType, isString);
				} else
				{
					if (csvConfigForField.TryFieldAfterTable)
					{
						retValue = GetValueFromField(cont, csvConfigForField, InternalFieldName, isString, createValuesByType, out recognitionSource, denyMulti);
					}
				}
			} else
			{
				// Without a table name or row, the document field is used regardless of
				// TryFieldAfterTable.
				retValue = GetValueFromField(cont, csvConfigForField, InternalFieldName, isString, createValuesByType, out recognitionSource, denyMulti);
			}

			//Estimate Default Value, if available
			if (retValue == null || retValue.ToString() == "")
			{
				// A configured default wins over the lookup below. With createValuesByType and
				// FieldType decimal, a parseable default is returned as a decimal; for example "0"
				// gives 0m. Otherwise the raw string is returned.
				if (!String.IsNullOrEmpty(csvConfigForField.DefaultValue))
				{
					decimal temp;
					if (createValuesByType && csvConfigForField.FieldType == typeof (decimal) && decimal.TryParse(csvConfigForField.DefaultValue, out temp))
						return temp;
					return csvConfigForField.DefaultValue;
				}

				if (!string.IsNullOrWhiteSpace(InternalFieldName))
					// if we use DefaultValues for InternalFields that are not implemented in InternalNameFieldMapper we need to log that
				{
					// Reached only when there is no default: unknown internal names are logged, as
					// an error on a developer machine and as a warning elsewhere.
					var allInternalNames = InternalNameFieldMapper.GetAllInternalNames();
					if (!allInternalNames.Contains(InternalFieldName))
					{
						var msg = "InternalField '" + InternalFieldName + "' not found in InternalNameFieldMapper";
						if (DebugTools.IsDeveloperPC())
							_log.ErrorFormatOrConsole(msg);
						else
							_log.WarnFormatOrConsole(msg);
					}
				}
			}
			return retValue;
		}

	    /// <summary>
	    /// Looks the name up first by internal name and then by display name among the fields of
	    /// the container's doctype, and after that globally by internal name and by name. The first
	    /// non-null hit wins, and the result is null if none match.
	    /// </summary>
	    public Field GetField(Workflow.Core.DocumentContainer documentContainer, string sourceFieldname)
	    {
	        int doctypeId = documentContainer.GetDoctypeId();

	        var fieldsForDoctype = _doctypeService.GetFieldsForDoctype(doctypeId);
	        var fieldCandidate = fieldsForDoctype.FirstOrDefault(x => x.InternalName == sourceFieldname) ??
	                             fieldsForDoctype.FirstOrDefault(x => x.Name == sourceFieldname) ??
	                             _fieldService.GetFieldByInternalName(sourceFieldname) ?? 
	                             _fieldService.GetField(sourceFieldname); // overcome for renamed fields;

	        return fieldCandidate;
	    }

	    /// <summary>
	    /// Convenience overload for callers that do not need the recognition source.
	    /// </summary>
	    public object GetValueFromField(Workflow.Core.DocumentContainer documentContainer, CSVImportExportField importExportField, string fieldName, bool isString, bool createValuesByType, bool denyMultiValueField = true)
		{
			RecognitionSource rsTemp;
			return GetValueFromField(documentContainer, importExportField, fieldName, isString, createValuesByType, out rsTemp, denyMultiValueField);
		}

		/// <summary>
		/// Tries a recognition result by internal name, then a FieldCollection entry by key, and
		/// formats it. If nothing was produced, it falls back to the file name or a document
		/// property. It returns null when the multi-value check rejects the field.
		/// </summary>
		public object GetValueFromField(Workflow.Core.DocumentContainer documentContainer, CSVImportExportField importExportField, string fieldName, bool isString, bool createValuesByType, out RecognitionSource recognitionSource, bool denyMultiValueField=true)
		{
			recognitionSource = RecognitionSource.Unknown;
			object retValue = null;

			if (!string.IsNullOrWhiteSpace(fieldName))
			{
				// ArchiveId returns the document id as text directly, bypassing the formatter.
				if (fieldName == "ArchiveId")
				{
					return documentContainer.Header.DocumentId.ToString() ?? "";
				}

				Workflow.Core.DocumentField templateField = null;

				// A result found by internal name takes precedence over a FieldCollection entry
				// with the same key.
				var tempFieldCandidate = documentContainer.GetResultByInternalName(fieldName);

				if (tempFieldCandidate != null)
				{
					templateField = tempFieldCandidate;
				}
				else if (documentContainer.FieldCollection.ContainsKey(fieldName))
				{
					var tempField = documentContainer.FieldCollection[fieldName];
					templateField = tempField;
				}


				if (templateField != null)
				{
					recognitionSource = templateField.RecognitionSource;

					if (denyMultiValueField)
					{
						var allowMultiField = templateField.InternalNameOfField.AllowMultiField( ) ||
							(this.InternalFieldNamesWithMuliValue != null && this.InternalFieldNamesWithMuliValue.Contains(templateField.InternalNameOfField));

						if (allowMultiField)
						{
							//Bei den manuellen Feldern darf die Textfunktion nicht verwendet werden, sonst Wird der Mehrfachwert ja nicht übernommen

							var ivrow = templateField.InternalValue as IValueRow;

							// Rejects a field that actually holds several values: alternatives on
							// a non-manual field, a newline in its text, or a dummy value row
							// whose text contains a newline. The early return also skips the
							// property fallback below.
							if ((templateField.Alternatives.Any() && templateField.RecognitionSource != RecognitionSource.Manual)
								|| templateField.Text.Contains(Environment.NewLine)
								|| (ivrow != null && ivrow.IsDummy && ivrow.Text.Contains(Environment.NewLine)))
							{
								this._log.Info("Feld " + fieldName + " nicht mit Mehrfachwerten im Export erlaubt");
								return null;
							}
						}
					}

					retValue = this.FormatterService.GetFormattedValue(templateField, importExportField, createValuesByType, isString);
				}

				// Only reached without a value: FileName maps to the first document file, and any
				// other name is tried as a container property.
				if (retValue == null )
				{
					if (fieldName == "FileName")
					{
						return documentContainer.GetFirstDocumentFile().FileName;
					}

					Workflow.Core.DocumentProperty documentProperty;

					if (documentContainer.PropertyCollection.TryGetValue(fieldName, out documentProperty))
					{
						retValue = this.FormatterService.GetFormattedValue(documentProperty, importExportField, createValuesByType, isString);
					}

				}
			}
			return retValue;
		}

		/// <summary>
		/// Uses the container's doctype id, or the profile's default doctype when that id is zero
		/// or negative, and throws if the id is still not positive. Example: container id 0 and a
		/// default doctype with Id 5 sets the formatter to 5.
		/// </summary>
		private void SetDocumentContext(Workflow.Core.DocumentContainer documentContainer, Profile profile)
		{
			var doctypeId = documentContainer.GetDoctypeId();

			if (doctypeId <= 0)
			{
				var doctypeRepo = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

				Doctype doctype = doctypeRepo.GetDefaultDoctype(profile);

				if (doctype != null)
					doctypeId = doctype.Id;


				if (doctypeId <= 0)
					throw new OperationCanceledException("Dokumenttyp konnte nicht ermittelt werden");
			}

			this.FormatterService.SetCurrentDoctype(doctypeId);
		}
	}
}
