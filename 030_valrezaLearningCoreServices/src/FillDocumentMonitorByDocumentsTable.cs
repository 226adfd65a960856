/*
 * Builds the rows and columns of a document monitor view from the V_DocumentMonitor database view,
 * then narrows them in memory. FillMonitor reads profile settings to pick the visible columns,
 * grows a SELECT list and the DataTable schema side by side, builds a WHERE clause from step,
 * status, client, user, time and search-text filters, and loads the result through FillDataTable.
 * RunFilter takes a loaded table and keeps the rows that match the search text, adding rows found
 * by the archive full-text search, and it reports the longest value seen in each column.
 * GetClientWhereCondition is shared by the SQL query and the archive search, so both restrict
 * clients by the same rule. Services are resolved from the IoC kernel at call time. Columns
 * prefixed "__" hold raw keys next to their display text, and the in-memory search skips them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using Document = valreza.Learning.Domain.ValueObjects.Support.Document;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using TranslationKeys = valreza.Translation.TranslationKeys;
using valreza.AF.Common;

namespace valreza.Learning.Core.Services
{
	/// <summary>
	/// Implements the document monitor fill contract against a view in the database; the class
	/// holds no instance state apart from the static logger, so its methods can be called in any
	/// order.
	/// </summary>
	public class FillDocumentMonitorByDocumentsTable : valreza.Completion.DocumentMonitor.Interfaces.IFillDocumentMonitor
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof (FillDocumentMonitorByDocumentsTable));

		/// <summary>
		/// Requires a non-null profile and filter. When advanced search is off, the caller's filter
		/// object is changed in place, so the caller sees those values afterwards. When no step or
		/// no status is selected, the table comes back with its full column schema but no rows.
		/// </summary>
		public System.Data.DataTable FillMonitor(Learning.Domain.Entities.Profiles.Profile profile, Learning.Domain.Entities.Login.User user, List<string> currentUserFilter, DocumentMonitorFilter filter, List<string> selectedClientNumbers, bool clientsActive)
		{
			if (profile == null) throw new ArgumentNullException("profile");
			var dt = new System.Data.DataTable();
			var isDeveloperPC = DebugTools.IsDeveloperPC();
			// The creation-time column is shown by default only on a developer machine; a profile
			// setting overrides this.
			var showCreationTime = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_CREATION_TIME, isDeveloperPC);
			var showLastChangeOn = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_LAST_CHANGE_ON, true);
			var showUserFilter = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);
			var showDocumentIssue = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTISSUE, true);
			var showExportSource = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_EXPORTSOURCE, false);
			var showDocType = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTTYPE, false);
			var showDocumentInputType = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTINPUTTYPE, false);
			var showDocumentFormat = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTFORMAT, true);
			// The row cap for a plain, non-advanced load comes from the profile and defaults to
			// 100000 rows.
			var selectTop = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.DOCUMENTMONITOR_MAXLASTDOCUMENTCOUNT_WITHOUT_FILTER, 100000);
			var advancedSearchEnabled = filter.AdvancedSearchEnabled; //Wenn True dann werden die anderen Filter nicht angewendet beim Laden!

			if (!advancedSearchEnabled)
			{
				// A plain load always uses a twelve-hour window and the profile's row cap, and
				// both are written back into the caller's filter.
				filter.TimeSpan = DocumentMonitorTimeFilter.Value.TwelfHours;
				filter.MaxLastDocumentToAnalyze = selectTop;
			}
			else
			{
				// With advanced search, the cap the user chose in the filter replaces the profile
				// value.
				selectTop = filter.MaxLastDocumentToAnalyze;
			}

			// Only the Any time span skips the time restriction; every other span is turned into
			// SQL by DocumentMonitorSqlTimeFilter further down.
			var fillWithFilter = filter.TimeSpan != DocumentMonitorTimeFilter.Value.Any;

			// Used for the SQL TOP clause and again after loading: a row count equal to this value
			// is logged as a load that was probably cut short.
			var maxRows = selectTop;

			// The profile's relevant fields that map to company-organization columns, with
			// duplicates removed and sorted by name, so each one gives a stable pair of columns
			// (raw key plus text) further down.
			var dmFilterColumns = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetRelevantFieldsForProfile(profile)
				.Where(f => InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(f.InternalName))
				.Select(x => x.InternalName)
				.Distinct()
				.OrderBy(f => f)
				.ToList();

			ITranslationService _translate = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

			DataColumn activityNumberColumn = null;
			List<DataColumn> externalInfoColumns = new List<DataColumn>();

			// When custom info fields are enabled, each of up to ten profile settings can name a
			// field, and that field is shown in the view column CustomInfoFieldN.
			if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_ENABLE_CUSTOMINFOFIELDS, false))
			{
				IFieldService fieldsService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
				Dictionary<string, string> customInfoFieldNames = new Dictionary<string, string>()
				{
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME,  "CustomInfoField1"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME,  "CustomInfoField2"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME,  "CustomInfoField3"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME,  "CustomInfoField4"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME,  "CustomInfoField5"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME,  "CustomInfoField6"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME,  "CustomInfoField7"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME,  "CustomInfoField8"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME,  "CustomInfoField9"},
					{ ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME, "CustomInfoField10"},
				};

				// The key is the profile setting that holds a field's internal name; the value is
				// the view column name that the query selects.
				foreach (KeyValuePair<string, string> field in customInfoFieldNames)
				{
					string internalName = profile.GetCustomSettingValue<string>(field.Key, "");
					// These names do not create a custom column. They switch on the built-in
					// DocType column instead, even when its own setting is false.
					if (internalName == "Doctype" || internalName == "Dokumenttyp")
					{
						showDocType = true;
						continue;
					}
					if (internalName == "DocumentInputType")
					{
						showDocumentInputType = true;
						continue;
					}
					// Empty settings are skipped only after the Doctype and DocumentInputType
					// checks. A blank value can never match those checks, so the order does not
					// change the result.
					if (string.IsNullOrWhiteSpace(internalName))
					{
						continue;
					}

					string customInfoFieldName = "";

					// The field's display name becomes the column caption. If no field is found,
					// or its display name is blank, the internal name itself is used as the
					// caption.
					Field customInfoField = fieldsService.GetFieldByInternalName(internalName);
					if (customInfoField != null && !string.IsNullOrWhiteSpace(customInfoField.DisplayName))
					{
						customInfoFieldName = customInfoField.DisplayName;
					}
					else
					{
						// The unknown internal name is still used as the caption. The user is told
						// through a modal message box, and an attached debugger breaks, before the
						// loop moves on to the next setting.
						customInfoFieldName = internalName;
						var message = _translate.Translate(TranslationKeys.Entwicklerinformationen) + Environment.NewLine +
									  string.Format(_translate.Translate(TranslationKeys.p0_InternalFieldName_p1_keinFeld), field.Value, internalName) +
									  Environment.NewLine + _translate.Translate(TranslationKeys.InternalFieldName_keinFeld_Hinweis);
						MessageBoxAdapter.Show(message, _translate.Translate(TranslationKeys.Fehler)
							, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
						DebugCTTools.BreakIfDebuggerIsAttached(message);
					}

					if (!String.IsNullOrEmpty(customInfoFieldName))
					{
						if (!dt.Columns.Contains(customInfoFieldName))
						{

							// The ActivityNumber field is held apart so it can be placed right
							// after the organization columns. Every other custom field is appended
							// after NextStep.
							if (customInfoField != null && customInfoField.InternalName.Equals("ActivityNumber"))
							{
								// The column name must equal the view column (for example
								// CustomInfoField3), because the query selects it under that name.
								// The caption carries the readable field name.
								activityNumberColumn = new DataColumn(field.Value);
								activityNumberColumn.Caption = customInfoFieldName;
							}
							else
							{
								DataColumn txtColumn = new DataColumn(field.Value);
								txtColumn.Caption = customInfoFieldName;

								externalInfoColumns.Add(txtColumn);
							}

						}
					}
				}
			}

			// Each SELECT expression is added together with a DataTable column whose name equals
			// its alias, so DataTable.Load fills the columns by name. Adding to one list without
			// the other would leave a column empty or add an extra one.
			var queryColumns = new List<string>();
			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Id));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Id));

			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Barcode));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Barcode));

			if (clientsActive)
			{
				// The client id is loaded into a hidden "__" column that the in-memory search
				// skips.
				queryColumns.Add(nameof(Document.ClientId) + " as __" + nameof(Document.ClientId));
				dt.Columns.Add("__" + nameof(Document.ClientId));
			}

			if (showCreationTime)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.CreationTime));
				// Typed as DateTime so the grid sorts chronologically. SearchTextForRow formats
				// these values in the current UI culture before matching them.
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.CreationTime), typeof(DateTime));
			}

			if (showLastChangeOn)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.LastChangeOn));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.LastChangeOn), typeof(DateTime));
			}

			if (showUserFilter)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.AssignedUser));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.AssignedUser));
			}

			if (showDocType)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocType));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocType));
			}

			if (showDocumentFormat)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentFormat));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentFormat));
			}

            if (showDocumentInputType)
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentInputType));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentInputType));
			}

			// The input-type key is selected into a hidden column whether or not the visible
			// DocumentInputType column is shown.
			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentInputType) + " as __" + nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentInputType) + "Key");
			dt.Columns.Add("__" + nameof(DocumentMonitorFilter.ColumnFilter.Value.DocumentInputType) + "Key");

			// For an organization column named X, the query selects "X as __X" for the raw key and
			// "XText as X" for the display text. The visible column therefore holds the text and
			// the hidden one holds the key.
			foreach (string col in dmFilterColumns)
			{
				queryColumns.Add(col + " as __" + col);
				queryColumns.Add(col + "Text as " + col);

				dt.Columns.Add("__" + col);
				dt.Columns.Add(col);
			}

			// This is set only when one of the custom info settings named the ActivityNumber
			// field.
			if (activityNumberColumn != null)
			{
				queryColumns.Add(activityNumberColumn.ColumnName);
				dt.Columns.Add(activityNumberColumn);
			}

			// PersonalAccount follows the same key/text pairing as the organization columns.
			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount) + " as __" + nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount));
			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount) + "Text as " + nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount));
			dt.Columns.Add("__" + nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.PersonalAccount));

			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.SenderNumber));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.SenderNumber));

			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.SenderName));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.SenderName));

			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Status));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.Status));

			queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.NextStep));
			dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.NextStep));

			// These columns are named CustomInfoFieldN, which are the view's own column names, so
			// they can be selected without an alias.
			if (externalInfoColumns != null && externalInfoColumns.Count > 0)
			{
				queryColumns.AddRange(externalInfoColumns.Select(x => x.ColumnName));
				dt.Columns.AddRange(externalInfoColumns.ToArray());
			}

			if (showExportSource)
			{
				// The view column DocumentExportSource is exposed under the shorter name
				// ExportSource.
				queryColumns.Add("DocumentExportSource as ExportSource");
				dt.Columns.Add("ExportSource");
			}

			// The rejecting comment is only loaded when the profile has the EmailReplyImport
			// pre-input batch type active.
			if (profile.IsPreInputBatchTypeActive("EmailReplyImport"))
			{
				queryColumns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.RejectingComment));
				dt.Columns.Add(nameof(DocumentMonitorFilter.ColumnFilter.Value.RejectingComment));
			}

			if (showDocumentIssue)
			{
				queryColumns.Add("DocumentIssue as Issue");
				dt.Columns.Add("Issue");
			}

			// With no step selected nothing can match, so the schema-only table is returned
			// without querying the database. The same applies to states below.
			if (filter.ProcessingSteps.Count == 0)
			{
				_log.Error("No Document Steps selected");
				return dt;
			}

			if (filter.States.Count == 0)
			{
				_log.Error("No Document States selected");
				return dt;
			}

			// The "(1=1)" seed lets every condition be appended as " AND ...". It is removed again
			// before the query is assembled.
			var where = "(1=1)";
			if (filter.ProcessingSteps.Count > 0)
			{
				// Up to three steps become an IN list built from each step's ToString(). With four
				// or more steps, no step condition is sent to SQL.
				if (filter.ProcessingSteps.Count < 4)
				{
					where += " AND NextStep IN (" + filter.ProcessingSteps.Select(x => x.ToString()).Aggregate((x, y) => x + "," + y) + ")";
				}
				else
				{
					_log.DebugFormatOrConsole("Do not Filter in SQL Query NextStep by " + string.Join(",", filter.ProcessingSteps.Select(x => x.ToString())));
				}
			}

			if (filter.States.Count > 0)
			{
				// Only a partial selection of statuses is filtered in SQL. If every DocumentStatus
				// member is selected, the condition would match everything, so it is left out.
				if (filter.States.Count < Enum.GetValues(typeof(DocumentStatus)).Length)
				{
					where += " AND Status IN (" + filter.States.Select(x => x.ToString()).Aggregate((x, y) => x + "," + y) + ")";
				}
				else
				{
					_log.DebugFormatOrConsole("Do not Filter in SQL Query Status by " + string.Join(",", filter.States.Select(x => x.ToString())));
				}
			}

			if (clientsActive)
			{
				// The returned text is either empty or a complete " AND (...)" group, so it can be
				// appended directly.
				var clientWhereCondition = GetClientWhereCondition(profile, user, selectedClientNumbers);
				where += clientWhereCondition;
			}

			// Rows assigned to any of the listed users, plus unassigned rows, are kept, and single
			// quotes are doubled. Example: users a and o'b give " AND (AssignedUser IN
			// ('a','o''b') OR [AssignedUser] IS NULL)".
			if (showUserFilter && currentUserFilter.Count > 0)
			{
				var userWhereCondition = " AND (" + nameof(DocumentMonitorFilter.ColumnFilter.Value.AssignedUser) + " IN ('" +
				currentUserFilter.Select(u => (u ?? "").Replace("'", "''")).Aggregate((a, b) => a + "','" + b) + "') OR " + "[" + nameof(DocumentMonitorFilter.ColumnFilter.Value.AssignedUser) + "] IS NULL)";
				where += userWhereCondition;
			}
			
			// Einschränkung des Zeitfilters.
			if (fillWithFilter)
			{
				// The time filter receives the WHERE text built so far and returns it extended,
				// with the window measured from the local current time.
				var timeFilter = new DocumentMonitorSqlTimeFilter();
				where = timeFilter.CreateTimeFilter(filter, DateTime.Now, where);
			}

			// SQL-Filter anwenden
			var useSqlLikeFilter = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_USE_SQL_LIKE_FILTER, true);
			// The LIKE filter is on by default. If it is switched off, search text is applied only
			// in memory by RunFilter.
			if (useSqlLikeFilter == true)
			{
				where = FilterBySearchText(filter, where);
			}

			string topString;
			// A cap of zero or less means no TOP clause, so every matching row is loaded.
			if (maxRows > 0)
			{
				topString = "TOP " + maxRows.ToString();
			}
			else
			{
				topString = "";
			}

			var queryColumnsAsString = string.Join(",", queryColumns);

			// This produces SELECT [TOP n] <columns> FROM V_DocumentMonitor, and the WHERE and
			// ORDER BY parts are appended below.
			var ordenLetClause = $"SELECT {topString} {queryColumnsAsString} FROM V_DocumentMonitor ";
			// The nolock table hint makes the read not wait on locks held by other transactions,
			// so rows may reflect changes that are not yet committed.
			ordenLetClause += "WITH (nolock) ";

			var whereLetClause = "";
			// Removes the seed. For example, "(1=1) AND NextStep IN (...)" becomes "WHERE
			// NextStep IN (...)". With no conditions at all, the query has no WHERE clause.
			if (where != "(1=1)")
			{
				where = where.Replace("(1=1) AND", "");
				whereLetClause = "WHERE " + where;
			}
			var fullQuery = ordenLetClause + whereLetClause;
			// With TOP, the sort order decides which rows are kept, namely the newest.
			// CreationTime is the sort key unless only LastChangeOn is shown.
			if (showCreationTime)
			{
				fullQuery += " ORDER by CreationTime DESC;";
			}
			else if (showLastChangeOn)
			{
				fullQuery += " ORDER by LastChangeOn DESC;";
			}
			else
			{
				fullQuery += " ORDER by CreationTime DESC;";
			}

			if (filter.ProcessingSteps.Count == 0 || filter.States.Count == 0)
			{
				// Wenn gar kein Schritt ausgewählt ist, dann wird auch nichts angezeigt.
				// Wenn gar kein Status ausgewählt ist, dann wird auch nichts angezeigt.
				return dt;
			}

			// Rows are loaded into dt in place, using the column schema built above.
			FillDataTable(fullQuery, dt);

			// A count exactly equal to the cap is logged as a cut-off load, because more matching
			// rows probably exist.
			var dtCount = dt.Rows.Count;
			if (dtCount == 0)
			{
				_log.Warn("No Datarows for: " + fullQuery);
			}
			else if (dtCount == maxRows)
			{
				_log.Warn($"Break after {maxRows} Datarows");
			}
			else
			{
				_log.Info($"{dtCount} Datarows for: {fullQuery}");
			}

			return dt;
		}

		/// <summary>
		/// Appends one " AND (col LIKE '...' OR ...)" group for the selected search columns. The
		/// input is returned unchanged when there is no search text or no search column.
		/// </summary>
		private static string FilterBySearchText(DocumentMonitorFilter filter, string whereCondition)
		{
			if (string.IsNullOrWhiteSpace(filter.SearchText) || !filter.SearchColumns.Any())
			{
				return whereCondition;
			}

			// Quote, double-quote and semicolon characters are removed. The wildcards * and ? are
			// turned into the SQL wildcards % and _.
			var searchText = filter.SearchText
				.Replace("'", "") //Sql Injection verhindert
				.Replace("\"", "") //Sql Injection verhindert
				.Replace(";", "") //Sql Injection verhindert
				.Replace("*", "%")
				.Replace("?", "_")
				.Trim();
			// A term without % becomes a contains-search. For example, "abc" becomes "%abc%",
			// while "ab*" becomes "ab%" and stays a prefix search.
			if (!searchText.Contains("%"))
			{
				searchText = $"%{searchText}%";
			}
			if (!string.IsNullOrWhiteSpace(searchText))
			{
				string sqlLikeFilter = string.Empty;
				// Only Barcode, SenderName, SenderNumber and CustomInfoField1 to CustomInfoField5
				// have a mapped column here. Any other selected column adds nothing to the LIKE
				// group.
				foreach (DocumentMonitorColumnFilter.Value searchColumn in filter.SearchColumns)
				{
					string filterColumn = "";
					if (searchColumn == DocumentMonitorColumnFilter.Value.Barcode)
					{
						filterColumn = "Barcode";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.SenderName)
					{
						filterColumn = "SenderName";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.SenderNumber)
					{
						filterColumn = "SenderNumber";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField1)
					{
						filterColumn = "CustomInfoField1";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField2)
					{
						filterColumn = "CustomInfoField2";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField3)
					{
						filterColumn = "CustomInfoField3";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField4)
					{
						filterColumn = "CustomInfoField4";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField5)
					{
						filterColumn = "CustomInfoField5";
					}
					else if (searchColumn == DocumentMonitorColumnFilter.Value.Id || searchColumn == DocumentMonitorColumnFilter.Value.Fulltext)
					{
						//Dann nehmen wie die OLD SQL Join Variante ;(
						return whereCondition;
					}

					// Selected columns without a mapping are skipped, so they do not produce an
					// empty "OR" term.
					if (!string.IsNullOrWhiteSpace(filterColumn))
					{
						if (!string.IsNullOrWhiteSpace(sqlLikeFilter))
						{
							sqlLikeFilter += " OR ";
						}
						// Example: Barcode and SenderName with "%abc%" give " AND (Barcode LIKE
						// '%abc%' OR SenderName LIKE '%abc%')".
						sqlLikeFilter += filterColumn + " LIKE '" + searchText + "'";
					}
				}

				if (!string.IsNullOrWhiteSpace(sqlLikeFilter))
				{
					whereCondition += " AND (" + sqlLikeFilter + ")";
				}
			}
			return whereCondition;
		}

        /// <summary>
        /// Builds a " AND (...)" client condition over the column set in the profile (default
        /// CompanyOrganizationvalreZa3), or an empty string when no client restriction applies.
        /// </summary>
        public static string GetClientWhereCondition(Learning.Domain.Entities.Profiles.Profile profile, Learning.Domain.Entities.Login.User user, List<string> selectedClientNumbers)
        {
        	// No restriction is added when only one client exists, or when the caller selected as
        	// many clients as exist.
        	var clients = IoC_Kernel.Kernel.Instance.Get<IClientService>().GetClients();
        	if (clients.Count == 1 || selectedClientNumbers != null && clients.Count == selectedClientNumbers.Count)
				return string.Empty; // Diese Abfrage wurde eigentlich von aussen aufgerufen, das wurde bisher erstmal drin behalten. Für die Anzeige werden alle übergebenen Clients akzeptiert.

            var whereCondition = " AND (";

            // Documents without a client are shown when the profile allows it (the default) or
            // when the user has admin rights. They are matched by a NULL or empty client column.
            var showDocsWithoutClients = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.SHOW_DOCUMENTS_WITHOUT_CLIENTS, true);
            var dmClientColumn = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DOCUMENTMONITOR_CLIENT_COLUMN, nameof(DocumentMonitorFilter.ColumnFilter.Value.CompanyOrganizationvalreZa3));

            if (showDocsWithoutClients || user.HasAdminPermissions)
            {
                whereCondition += dmClientColumn + " IS NULL OR ";
                whereCondition += dmClientColumn + " = '' OR ";
            }

            // Example: one selected number 12 on an organization column gives "col IN ('12',
            // '<client prefix>12')", while on ClientId it gives "ClientId IN ('12')".
            if (selectedClientNumbers != null && selectedClientNumbers.Count == 1)
            {
                var clientNumber = selectedClientNumbers.ElementAt(0);
                // For organizational-level columns, a client is matched both by its plain number
                // and by the number prefixed with OrganizationvalreZaAddressType.Client. For the
                // ClientId column only the plain number is used.
                var clientNumberArray = dmClientColumn.Equals(nameof(DocumentMonitorFilter.ColumnFilter.Value.ClientId))
					? "\'" + (clientNumber ?? "").Replace("'", "''") + "\'"
					: "\'" + (clientNumber ?? "").Replace("'", "''") + "\', \'" + OrganizationvalreZaAddressType.Client + (clientNumber ?? "").Replace("'", "''") + "\'";
                whereCondition += dmClientColumn + " IN (" + clientNumberArray + ")";
            }
            else if (selectedClientNumbers != null && selectedClientNumbers.Count > 1)
            {
                // The numbers are first joined with commas. For organization columns, quotes are
                // then doubled and each comma becomes "','", so 1 and 2 become '1','2'.
                var clientOrgNumbers = selectedClientNumbers.Select(c => c).Aggregate((a, b) => a + "," + b);

                // quote each item
                if (dmClientColumn != nameof(DocumentMonitorFilter.ColumnFilter.Value.ClientId))
                {
                    clientOrgNumbers = "'" + clientOrgNumbers.Replace("'", "''").Replace(",", "','") + "'";
                }
                else
                {
                    // For the ClientId column, each number is quoted separately, with its single
                    // quotes doubled.
                    clientOrgNumbers = string.Join(",", selectedClientNumbers.Select(c => "'" + (c ?? "").Replace("'", "''") + "'"));
                }

                whereCondition += dmClientColumn + " IN (" + clientOrgNumbers + ") ";
            }
            else
            {
                // With no selection, "(1=0)" matches nothing, so only client-less rows can pass.
                // Example: " AND (col IS NULL OR col = '' OR (1=0))", or " AND ((1=0))" when
                // client-less rows are not shown.
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Mandantenfilter nicht gesetzt!");
                whereCondition += "(1=0)";
            }
            whereCondition += ")";

            return whereCondition;
        }

        /// <summary>
        /// Zentrales SQL-Query Auslesen (Mit SQLLog)
        /// </summary>
        private void FillDataTable(string commandText, System.Data.DataTable ret)
        {
			// The SQL text and the elapsed time are written to the debug output and the log.
			DebugCTTools.WriteLine4Debug(commandText);
            var watch = new Stopwatch();
            watch.Start();

            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var dbConnection = dbConnectionFactory.Create();
            // The using block disposes the connection even when loading throws.
            using (IDBConnection con = dbConnection)
            {
	            con.Open();

                // The SQL text is passed through AdjustSqlCommandForOracle for this connection
                // before the command is built.
                commandText = valreza.Data.Database.AdjustSqlCommandForOracle(commandText, con.Connection);
	            try
	            {
		            using (var command = valreza.Data.Statics.GetCommand(commandText, con))
					{
						// The reader is opened with retry options set to two retries and 60000 ms.
						var retryOptions = new valreza.Data.RetryOptions() {  MaxRetries = 2, MaxTimeoutInMS = 60000};
						// Load needs the reader and its connection to still be open. It matches
						// rows to the existing columns by name, and rows that fail are passed to
						// HandleFillErrors instead of stopping the load.
						using (var reader = command.ExecuteReaderWithRetry(retryOptions))
						{
							// für die .Load-Methode ist eine OFFENE VERBINDUNG notwendig - und erzeugt hier auch den Datensatz direkt - kein dt.Fill() expl. mehr nötig.
							ret.Load(reader, LoadOption.OverwriteChanges, HandleFillErrors);		
						}
					}
	            }
	            catch (SqlException e)
	            {
		            // SQL errors are logged together with the full statement and then rethrown, so
		            // the caller still sees the failure.
		            _log.Error(e.Message + ":" + " '" + commandText + "'");
		            throw;
	            }
	            catch(Exception ex)
				{
				    // Other exceptions are logged and rethrown unchanged.
				    _log.Error(ex);
				    throw;
				}

	            // Reached only when loading succeeds; on failure the using block closes the
	            // connection instead.
	            con.Close();
            }

            watch.Stop();

            var message = $"FillDocumentMonitorByDocumentsTable in {watch.Elapsed.TotalSeconds} Seconds";
            _log.Info(message);
            DebugCTTools.WriteLine4Debug(message);
        }

        /// <summary>
        /// Logs the fill error and sets Continue, so the failing row is skipped and the remaining
        /// rows still load.
        /// </summary>
        void HandleFillErrors(object sender, FillErrorEventArgs e)
        {
            _log.Error(e.Errors.Message);
            e.Continue = true;
        }

        /// <summary>
        /// Returns the rows that match the search, with at most maxRows rows added. The output
        /// parameter maps each column name to its longest string value among the rows that were
        /// looked at. The ignore list passed in may be extended while the method runs.
        /// </summary>
        public DataTable RunFilter(
            DataTable toFilter, 
            DocumentMonitorFilter documentMonitorFilter, 
            int maxRows, 
            List<string> ignoreColumnsThatStartsWith,
            Learning.Domain.Entities.Profiles.Profile profile, 
            out Dictionary<string, string> maxColumnLengthValues,
            List<string> selectedClientNumbers)
        {
            if (toFilter == null) throw new ArgumentNullException("toFilter");
            if (documentMonitorFilter == null) throw new ArgumentNullException("documentMonitorFilter");

            // <columnname, value>
            var columnValsToFindOutMaxLen = new Dictionary<string, List<string>>();
            // Every column gets a list, so the lookups by column name below cannot miss.
            foreach (DataColumn toFilterColumn in toFilter.Columns)
            {
                columnValsToFindOutMaxLen.Add(toFilterColumn.ColumnName, new List<string>());
            }

            var searchText = documentMonitorFilter.SearchText;

            DataTable filteredTable;

            // Performance: Optimization is only done if no search text must be applied
            if (string.IsNullOrWhiteSpace(searchText) && toFilter.Rows.Count <= maxRows)
            {
                filteredTable = toFilter;
                foreach (DataRow clientRow in toFilter.Rows)
                {
                    for (var
                        columnIndex = 0; columnIndex < filteredTable.Columns.Count; columnIndex++)
                    {
                        var cellValue = clientRow[columnIndex];
                        if (cellValue == null)
                        {
                            continue;
                        }

                        var column = toFilter.Columns[columnIndex];

                        var columnValue = column.ColumnName;
                        List<string> columnValues = columnValsToFindOutMaxLen[columnValue];

                        columnValues.Add(cellValue.ToStringByDefaultFormat());
                    }

                    if (filteredTable.Rows.Count >= maxRows)
                    {
                        var message = string.Format("Break Search after {0} Results", filteredTable.Rows.Count);
                        _log.Info(message);
                        DebugCTTools.WriteLine4Debug(message);
                        break;
                    }
                }
            }
            else
            {
                // The caller's list is changed: "_" is always added, so hidden "__" key columns
                // are never searched as text.
                if (ignoreColumnsThatStartsWith == null)
                {
                    ignoreColumnsThatStartsWith = new List<string>();
                }

                if (!ignoreColumnsThatStartsWith.Contains("_"))
                {
                    ignoreColumnsThatStartsWith.Add("_");
                }

                // The output starts empty, with the same column names, types, expressions and
                // captions as the input, so copying values by index lines up.
                filteredTable = new System.Data.DataTable();
                foreach (DataColumn toFilterColumn in toFilter.Columns)
                {
                    DataColumn newCol = filteredTable.Columns.Add(toFilterColumn.ColumnName, toFilterColumn.DataType, toFilterColumn.Expression);
                    newCol.Caption = toFilterColumn.Caption;
                }

                // Archive ids found by full text; the list is empty unless full-text search is
                // enabled and Id or Fulltext is among the search columns.
                IList<string> archiveIdsByFullText = GetArchiveIdsByFullText(documentMonitorFilter, profile, selectedClientNumbers, searchText);

                // jetzt wird noch final im Memory ungefiltert
                string[] splitted = SplitQuotedText.Split(searchText.ToUpper(), ' ').ToArray();
                // The search text was uppercased and split on spaces into terms. By default a row
                // matches if any term occurs; with this setting on, every term must occur.
                var useAndFilter = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_USE_AND_FILTER, false);
                // Limits the searched columns to the ones selected in the filter. It can also trim
                // quotes from filter.SearchText in place.
                CollectColumnsToIgnoreBySelectedSearchColumnsInFilter(toFilter, documentMonitorFilter, ignoreColumnsThatStartsWith, profile);
                foreach (DataRow row in toFilter.Rows)
                {
                    // A search text that splits into no terms lets every row through. Otherwise a
                    // row passes here only if its Id was returned by the archive full-text search.
                    var foundByFullText = (splitted.Length == 0 || FoundByFullText(row, archiveIdsByFullText));

                    // Rows not found by full text can still match on their own cell text.
                    bool isFiltertMatchingToRow = foundByFullText || IsRowMatchingToFilter(splitted, filteredTable, row, ignoreColumnsThatStartsWith, useAndFilter);

                    if (isFiltertMatchingToRow)
                    {
                        // Values are copied by position, which works because filteredTable was
                        // built from toFilter's columns in the same order.
                        object[] filteredRow = new object[toFilter.Columns.Count];
                        for (var columnIndex = 0; columnIndex < filteredTable.Columns.Count; columnIndex++)
                        {
                            //was ist wenn die spalten im datasource gleich aber unterschiedlick sortiert sind? (theoretisch?)
                            var cellValue = row[columnIndex];

                            if (cellValue != null)
                            {
                                var column = toFilter.Columns[columnIndex];

                                var columnValue = column.ColumnName;
                                List<string> columnValues = columnValsToFindOutMaxLen[columnValue];

                                columnValues.Add(cellValue.ToStringByDefaultFormat());
                            }

                            filteredRow[columnIndex] = cellValue;
                        }
                        //durchsuchen fertig ...

                        if (filteredTable.Rows.Count >= maxRows)
                        {
                            var message = string.Format("Break Search after {0} Results", filteredTable.Rows.Count);
                            _log.Info(message);
                            DebugCTTools.WriteLine4Debug(message);
                            break;
                        }

                        // The cap is checked before each add, so at most maxRows rows are copied.
                        // The row that triggers the break has still added its values to the length
                        // statistics.
                        filteredTable.Rows.Add(filteredRow);
                    }
                }
            }


            // Columns where no value was collected are left out of the returned dictionary.
            maxColumnLengthValues = GetMaxColumnLengthValues(columnValsToFindOutMaxLen);

            return filteredTable;
        }

        /// <summary>
        /// Returns an empty list unless the profile enables full-text search and the filter
        /// searches Id or Fulltext. Otherwise the archive search is given the same client condition
        /// and time window as the monitor query.
        /// </summary>
        private static IList<string> GetArchiveIdsByFullText(DocumentMonitorFilter documentMonitorFilter, Learning.Domain.Entities.Profiles.Profile profile, List<string> selectedClientNumbers, string searchText)
        {
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, false) 
                && (documentMonitorFilter.SearchColumns.Contains(DocumentMonitorColumnFilter.Value.Id) || documentMonitorFilter.SearchColumns.Contains(DocumentMonitorColumnFilter.Value.Fulltext)))
            {
                var archiveSearch = IoC_Kernel.Kernel.Instance.Get<IArchiveSearch>();
                // The client condition is built for the current logged-in user, since this method
                // receives no user.
                var user = Learning.Domain.Entities.Login.CurrentUserHelper.GetCurrentUser();
                string archiveListWhere = GetClientWhereCondition(profile, user, selectedClientNumbers);
                if (!documentMonitorFilter.TimeSpan.Equals(DocumentMonitorTimeFilter.Value.Any))
                {
                    var timeFilter = new DocumentMonitorSqlTimeFilter();
                    archiveListWhere = timeFilter.CreateTimeFilter(documentMonitorFilter, DateTime.Now, archiveListWhere);
                }
                // archiveListWhere is either empty or begins with " AND", so the archive search
                // gets the fragment in the same form that FillMonitor appends.
                return archiveSearch.GetArchiveIdsByFullText(searchText, archiveListWhere);
            }

            return new List<string>();
        }

        private static void CollectColumnsToIgnoreBySelectedSearchColumnsInFilter(DataTable toFilter, DocumentMonitorFilter documentMonitorFilter, List<string> ignoreColumnsThatStartsWith,
            Profile profile)
        {
            // ignore columns which are not selected for sqlquery
            try
            {
                // This applies only when specific search columns are chosen and none of them is
                // Id. In that case, every table column that is not selected is added to the ignore
                // list.
                if (documentMonitorFilter.SearchColumns.Any() && documentMonitorFilter.SearchColumns.All(x => x != DocumentMonitorColumnFilter.Value.Id))
                {
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    List<string> searchColumns = new List<string>();
                    foreach (DocumentMonitorColumnFilter.Value searchColumn in
                        documentMonitorFilter.SearchColumns)
                    {
                        if (searchColumn == DocumentMonitorColumnFilter.Value.Id || searchColumn == DocumentMonitorColumnFilter.Value.Fulltext)
                        {
                            continue; // ID Spalte wird erstellt und wird nicht durchsucht (Wird Archive SQL-Abfrage verwendet)
                        }

                        // The enum name is always added as a column name. It matches the
                        // CustomInfoFieldN column names, and for custom fields the display name is
                        // added as well.
                        var columnName = searchColumn.ToString() ?? "";

                        if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField1)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField2)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField3)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField4)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField5)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField6)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField7)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField8)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField9)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }
                        else if (searchColumn == DocumentMonitorColumnFilter.Value.CustomInfoField10)
                        {
                            var key = ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME;
                            AddSearchColumn(profile, key, fieldService, searchColumns);
                        }

                        searchColumns.Add(columnName);
                    }

                    // A search text that is an archive id, once quotes are removed, is stored
                    // without its quotes in the filter, and Id becomes searchable.
                    if (documentMonitorFilter.SearchText.Trim('"').IsArchiveId())
                    {
                        documentMonitorFilter.SearchText = documentMonitorFilter.SearchText.Trim('"');
                        searchColumns.Add("Id");
                    }

                    // Ignored columns are matched by prefix in SearchTextForRow, so ignoring a
                    // name also ignores any longer column name that starts with it.
                    searchColumns = searchColumns.Distinct().ToList();
                    foreach (DataColumn column in toFilter.Columns)
                    {
                        if (!searchColumns.Contains(column.ColumnName))
                        {
                            ignoreColumnsThatStartsWith.Add(column.ColumnName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the search continues with whatever ignore
                // list had been built up to that point.
                _log.Error(e);
            }
        }

        /// <summary>
        /// Maps a custom-info setting to a searchable column name. Doctype names, or a field
        /// flagged as the doctype field, map to DocType; other fields map to their display name. A
        /// field that cannot be found adds nothing.
        /// </summary>
        private static void AddSearchColumn(Learning.Domain.Entities.Profiles.Profile profile, string key, IFieldService fieldService, List<string> searchColumns)
        {
            string internalName = profile.GetCustomSettingValue<string>(key, "");
            if (internalName == "Doctype" || internalName == "Dokumenttyp")
            {
                searchColumns.Add("DocType");
            }
            else
            {
                Field customInfoField = fieldService.GetFieldByInternalName(internalName);
                if (customInfoField != null)
                {
                    if (customInfoField.IsDoctypeField)
                    {
                        searchColumns.Add("DocType");
                    }
                    else
                    {
                        searchColumns.Add(customInfoField.DisplayName);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the longest string for each column. OrderByDescending is stable, so ties keep the
        /// first value seen; for example, ab, xyz, 123 gives xyz.
        /// </summary>
        private static Dictionary<string, string> GetMaxColumnLengthValues(Dictionary<string, List<string>> columnValsToFindOutMaxLen)
        {
            var maxColumnLengthValues = new Dictionary<string, string>();
            foreach (KeyValuePair<string, List<string>> keyValuePair in columnValsToFindOutMaxLen)
            {
                if (keyValuePair.Value.Count > 0)
                {
                    var columnMaxLenValue = keyValuePair.Value.OrderByDescending(c => c.Length).FirstOrDefault();
                    maxColumnLengthValues.Add(keyValuePair.Key, columnMaxLenValue);
                }
            }

            return maxColumnLengthValues;
        }

        /// <summary>
        /// The row's Id is compared as text against the archive ids; a DBNull Id becomes an empty
        /// string.
        /// </summary>
        private bool FoundByFullText(DataRow row, IList<string> archiveIdsByFullText)
        {
            var rowArchiveId = row["Id"]?.ToString() ?? "";

            return archiveIdsByFullText.Contains(rowArchiveId);
        }

        /// <summary>
        /// Terms are already uppercase and the row text is uppercased too, so the ordinal search
        /// ignores case. Example: terms AB and CD against "ABX 12 " match with any-term logic but
        /// fail with all-terms logic.
        /// </summary>
        private static bool IsRowMatchingToFilter(string[] splittedFilter, DataTable filteredTable, DataRow row, List<string> columnsToIgnore, bool useAndLogic)
        {
            string rowText = SearchTextForRow(row, filteredTable, columnsToIgnore);

            if (useAndLogic)
            {
                var foundByFilterText = splittedFilter.All(c => rowText.IndexOf(c, StringComparison.Ordinal) >= 0);
                return foundByFilterText;
            }
            else
            {
                var foundByFilterText = splittedFilter.Any(c => rowText.IndexOf(c, StringComparison.Ordinal) >= 0);
                return foundByFilterText;
            }
        }

        /// <summary>
        /// Joins the searchable cells into one uppercase string with a trailing space after each
        /// cell. Cells are read by index from the source row, using the column names of
        /// filteredTable.
        /// </summary>
        private static string SearchTextForRow(DataRow row, DataTable filteredTable, List<string> columnsToIgnore)
        {
            var rowTextBuilder = new System.Text.StringBuilder();
            for (var columnIndex = 0; columnIndex < filteredTable.Columns.Count; columnIndex++)
            {
                DataColumn dataColumn = filteredTable.Columns[columnIndex];

                if (columnsToIgnore.Any(x => dataColumn.ColumnName.StartsWith(x)))
                {
                    continue;
                }

                var cellValue = row[columnIndex];
                // Dates are formatted in the current UI culture, so typed dates can match the date
                // text the user sees.
                if (cellValue is DateTime)
                {
                    var dt = (DateTime)cellValue;
                    var text = dt.ToString(System.Globalization.CultureInfo.CurrentUICulture);
                    cellValue = text;
                }

                rowTextBuilder.Append(cellValue + " ");
            }

            var rowText = rowTextBuilder.ToString().ToUpper();
            return rowText;
        }

        /// <summary>
        /// Counts unlocked documents in the Ready status whose NextStep is at most the given step.
        /// A null or empty client list means all clients.
        /// </summary>
        public int GetDocumentCount(int processingStep, List<int> clientIds)
        {
            var factory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            using (var conn = factory.Create())
            {
                conn.OpenConnection();

                // Example: step 3 with clients 4 and 7 gives "... NextStep <= 3 and Status =
                // <Ready> and ClientId in (4,7);".
                var query = "SELECT Count(*) " +
                    "FROM Documents " +
                    "WHERE Lock=0 and NextStep <= " + processingStep + " and Status = " + ((int)DocumentStatus.Ready);
                if (clientIds != null && clientIds.Count == 1)
                {
                    var clientNumber = clientIds.ElementAt(0);
                    var clientIdStatement = " and ClientId in (" + clientNumber + ")";
                    query += clientIdStatement;
                }
                else if (clientIds != null && clientIds.Count > 1)
                {
                    var clientIdStatement = " and ClientId in (" + clientIds.Select(c => c.ToString()).Aggregate((a, b) => a + "," + b) + ")";
                    query += clientIdStatement;
                }
                query += ";";

                // The count query passes through the same Oracle adjustment as the monitor query.
                query = valreza.Data.Database.AdjustSqlCommandForOracle(query, conn.Connection);

                try
                {
                    using (var command = valreza.Data.Statics.GetCommand(query, conn))
                    {
	                    // The scalar result is converted to int. Any error is logged and rethrown,
	                    // so callers never receive a default count.
	                    var count = Convert.ToInt32(command.ExecuteScalarWithRetry(null));
                        return count;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
	                throw;
                }
            }
        }
    }
}
