/*
 * Copies the columns of a chosen value-list row into other fields of the completion layout, into
 * the current document, or into other cells of one line-item table row.
 * SetFieldValuesBySourceField finds value-list fields whose columns reference the changed source
 * field. It looks up their row by key, writes the row's display value, and for a shown control
 * passes the row on to SetFieldsByValueLists. That method parses each column that names a target
 * field and writes it unless existing text must be kept. It recurses whenever the parsed value is
 * itself a value row. SetRowByValueLists does the same for the empty cells of one table row. All
 * of them read client id, profile, layout and document from CompletionSession.Instance, and most
 * failures are logged rather than thrown.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using Ninject;
using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;

namespace valreza.CompletionV2.WinForm.BaseControls
{
/// <summary>
/// Holds no instance state apart from the shared static logger, so results depend only on the
/// arguments, CompletionSession.Instance and the services resolved from the kernel.
/// </summary>
public class SetFieldOrCellByValueListEntry
{
    #region private fields
    /// <summary>
    /// This is the private logging object reference
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(SetFieldOrCellByValueListEntry));
    #endregion

    #region constructor

    #endregion Constructor

    #region public methods

        #region Felder

            /// <summary>
            /// Pushes a newly chosen source value into every value-list field whose list has a
            /// ReferenceToSourceField column pointing at sourceField's internal name. The matching
            /// row is written either to that field's layout control or, with no control, straight
            /// into the document field. Only the control path goes on to fill the row's further
            /// referenced fields through SetFieldsByValueLists.
            /// </summary>
            public void SetFieldValuesBySourceField(Field sourceField, string sourceFieldResultText, object internalValue, Profile profile)
            {
                // A null profile is checked before the try block, so it is the one argument error
                // that reaches the caller.
                if (profile == null)
                {
                    throw new ArgumentNullException("profile");
                }
                try
                {
                    // A null source field or blank result text ends the call with nothing changed
                    // and nothing logged.
                    if (sourceField == null) return;
                    if (string.IsNullOrWhiteSpace(sourceFieldResultText)) return;
                    IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                    // Every relevant field of the profile is a candidate target; fields without a
                    // value list are passed over below.
                    List<Field> allFields = profileService.GetRelevantFieldsForProfile(profile);
                    foreach (Field targetField in allFields)
                    {
                        if (targetField.IsValueList)
                        {
                            // Single throws when a value-list field has no list or more than one;
                            // the outer catch then logs it and the remaining target fields are not
                            // processed.
                            IValueList valueList = targetField.ValueLists.Single();
                            // Keeps every column that names some source field; the loop below
                            // narrows this to reference columns naming this particular source
                            // field.
                            List<ValueListColumnDescription> columnsWithReferenceToSourceField = valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceSourceFieldName)).ToList();
                            if (columnsWithReferenceToSourceField.Any())
                            {
                                // The data source is worked out once per target field and stamped
                                // on every value written for it.
                                int clientId = CompletionSession.Instance.ClientId;
                                RecognitionSource dataSource = RecognitionSource.CompletionDatabase;
                                // The custom setting is read for the client's external number,
                                // falling back to the global value; an unknown client gives a null
                                // external number through the ?. operator. When the setting is
                                // true, values are marked CompletionDatabase2 instead of
                                // CompletionDatabase.
                                if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules, false, GetExternalNumberFromClientId(clientId)?.ExternalNumber))
                                {
                                    dataSource = RecognitionSource.CompletionDatabase2;
                                }

                                // More than one reference column naming the same source field
                                // makes the lookup and write below run once per column.
                                foreach (ValueListColumnDescription descr in columnsWithReferenceToSourceField)
                                {
                                    // Referenzierender Vaylea?
                                    if (descr.ValueListColumnType != ValueListColumnType.ReferenceToSourceField)
                                    {
                                        continue;
                                    }

                                    // prüfen: Ist art source field enthalten?
                                    if (sourceField.InternalName == descr.ReferenceSourceFieldName)
                                    {
                                        // The layout's controls are gathered again for each
                                        // matching column, so a layout swapped during completion
                                        // is still seen.
                                        ICollection<IFieldCompletionControl> layoutFields =
                                            ControlTools.GetListOfControls<IFieldCompletionControl>(CompletionSession.Instance.CurrentLayout);


                                        // The control is matched by internal name or by display
                                        // name; with no match the value goes to the document field
                                        // instead.
                                        IFieldCompletionControl fieldControl = layoutFields.FirstOrDefault(x => x.InternalNameOfField == targetField.InternalName || x.FieldName == targetField.Name);

                                    

                                        IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                                        // The search cache is built from the target field's own
                                        // value lists, so the key must be a key of that list, not
                                        // of the source field's list.
                                        IDatabaseSearchCacheList DBcache = valueListService.CreateDatabaseSearchCache( targetField.ValueLists, false);

                                        // Lookup key: if internalValue is an IValueRow its Key is
                                        // used, otherwise the shown text. For example, a picked
                                        // row with Key "10" and text "Main" is looked up as "10",
                                        // while free text "Main" is looked up as "Main".
                                        string internalValueKey = sourceFieldResultText;
                                        IValueRow valueRow;
                                        if (internalValue is IValueRow internalValueRow)
                                        {
                                            internalValueKey = internalValueRow.Key;

                                        }

                                        // The lookup is scoped to the session's client id.
                                        valueRow = DBcache.GetEntryByKey(internalValueKey, clientId: clientId);

                                        // With no row for the key, this column is skipped and the
                                        // target field keeps its value.
                                        if (valueRow == null)
                                        {
                                            continue;
                                        }


                                        // Layout vorhanden
                                        if (fieldControl != null)
                                        {
                                            // Checken: Muss Wert in der Maske überschrieben werden?
                                            string textOfControl = ((IExtendedCompletionControl) fieldControl).GetText();
                                            // Existing text is kept unless the profile allows
                                            // overwriting user results. Because && binds tighter
                                            // than ||, text stays when its source is neither
                                            // Database nor Database2, or when its validity is user
                                            // or completion. Example: text filled from Database
                                            // with a non-user validity is replaced; the same text
                                            // from any other source is kept.
                                            if (!string.IsNullOrWhiteSpace(textOfControl)) // existierender Text ist vorhanden
                                            {
                                                bool overwriteUserResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Override_UserResultsByDatabase, false);
                                                if (!overwriteUserResults)
                                                {
                                                    if (((IExtendedCompletionControl) fieldControl).RecognitionSource != RecognitionSource.Database
                                                        && ((IExtendedCompletionControl)fieldControl).RecognitionSource != RecognitionSource.Database2
                                                        || fieldControl.Validity.IsUserOrCompletion()) // manueller eintrag?
                                                    {
                                                        _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!", textOfControl);
                                                        continue;
                                                    }
                                                }
                                            }

                                            // Page 1 and an empty region are used because the
                                            // value comes from the value list, not from a place on
                                            // the document.
                                            SetTextContainer setTextContainer = new SetTextContainer();
                                            setTextContainer.Text = valueRow.DisplayValue;
                                            setTextContainer.InternalValue = valueRow;
                                            setTextContainer.Page = 1;
                                            setTextContainer.Region = Rectangle.Empty;
                                            setTextContainer.DataSource = dataSource;
                                            ((IExtendedCompletionControl)fieldControl).SetText(setTextContainer);

                                           
                                            // The client id list is passed by ref to the cache
                                            // helper and not read again afterwards.
                                            List<int> clientIds = new List<int>(){clientId};
                                            // The cache is fetched for the chosen profile of the
                                            // session rather than the profile argument, and its
                                            // column display settings drive the follow-up fill of
                                            // fields that this row references.
                                            DatabaseSearchCacheHelper DBSearSerHelp = new DatabaseSearchCacheHelper();

                                            // Get DatabaseSearchCache with sender clientId in key
                                            IDatabaseSearchCacheList valueListCache = DBSearSerHelp.GetDatabaseSearchCache(targetField, ref clientIds,
                                                                                                                                    CompletionSession.Instance.ChosenProfile.Id);

                                            //logic to get column displays
                                            List<ColumnDisplaySettings> columnDisplaySettings = valueListCache.ColumnDisplaySettings.Values.ToList();
                                            ////using reference table column names
                                            SetFieldsByValueLists(valueRow, columnDisplaySettings);
                                        }
                                        // vorhandes Feld
                                        else
                                        {
                                            // Without a control the document field is created if
                                            // missing and overwritten directly, with no check of
                                            // existing text and no follow-up fill of referenced
                                            // fields.
                                            Workflow.Core.DocumentField documentField = CompletionSession.Instance.CurrentDocument.GetOrCreateDocumentField(targetField);
                                            documentField.Text = valueRow.DisplayValue;
                                            documentField.InternalValue = valueRow;
                                            documentField.Page = 1;
                                            documentField.Region = Rectangle.Empty;
                                            documentField.RecognitionSource = dataSource;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the whole pass, and values already written stay in
                    // place.
                    _log.Error(ex);
                }
                
            }
        #endregion

        #region Gets
            /// <summary>
            /// Gets the client (holding the external number) for the given client id
            /// </summary>
            /// <param name="clientId">ClientId</param>
            /// <returns>Client</returns>
            static Client GetExternalNumberFromClientId(int clientId)
            {
                // The full Client is returned; callers read ExternalNumber through ?., so a client
                // that is not found yields a null external number rather than an error.
                IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                Client client = clientService.Get(clientId);
                return client;
            }
        #endregion

        #region Completion
            /// <summary>
            /// Sets all fields by value lists based on the provided value row and display settings.
            /// </summary>
            /// <param name="valueRow">The value row containing field values.</param>
            /// <param name="displaySettings">The display settings containing information about fields and their mappings.</param>
            /// <param name="internalFieldName">The internal field name; if it is a receiver field, the receiver field mappings are added.</param>
            /// <exception cref="ArgumentNullException">Thrown if displaySettings is null.</exception>
            /// <returns>
            /// This method does not return a value.
            /// </returns>
            /// <remarks>
            /// If any display setting references a target field, the elapsed time in milliseconds is logged.
            /// </remarks>
            public void SetFieldsByValueLists(IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, string internalFieldName = "")
            {
                // Convenience overload that targets the layout of the current session; the
                // recursive calls below go through it too.
                SetFieldsByValueLists(valueRow, displaySettings, CompletionSession.Instance.CurrentLayout, internalFieldName);
            }

            /// <summary>
            /// Sets all fields by value lists based on the provided value row and display settings.
            /// </summary>
            /// <param name="valueRow">The value row containing field values.</param>
            /// <param name="displaySettings">The display settings containing information about fields and their mappings.</param>
            /// <param name="currentLayout">The current layout control containing field controls.</param>
            /// <param name="internalFieldName">The internal field name; if it is a receiver field, the receiver field mappings are added.</param>
            /// <exception cref="ArgumentNullException">Thrown if displaySettings is null.</exception>
            /// <returns>
            /// This method does not return a value.
            /// </returns>
            /// <remarks>
            /// If any display setting references a target field, the elapsed time in milliseconds is logged.
            /// </remarks>
            public void SetFieldsByValueLists(IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, Control currentLayout, string internalFieldName = "")
            {
                // Only a null settings list is rejected up front; problems with individual
                // settings are logged per setting inside the loop.
                if (displaySettings == null)
                {
                    throw new ArgumentNullException(nameof(displaySettings));
                }
                // A new list is built, so the receiver entries added below never change the
                // caller's list.
                List<ColumnDisplaySettings> columnDisplaySettings = displaySettings.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();
            
                // Receiver Mapping for non-receiver GraphParser
                if (InternalNameFieldMapper.IsReceiverField(internalFieldName))
                {
                    // For a receiver field, each receiver data field gets an entry mapping the row
                    // column of that name onto the field of that name.
                    List<string> receiverFields = InternalNameFieldMapper.GetReceiverDataFields();
                    foreach (string receiverFieldToSet in receiverFields)
                    {
                        // An entry counts as present only if both its column name and its target
                        // name equal the receiver field; an entry with the same column but another
                        // target still gets a separate receiver entry.
                        if (!columnDisplaySettings.Any(x => x.ColumnName.Equals(receiverFieldToSet) && x.ReferenceTargetFieldName.Equals(receiverFieldToSet)))
                        {
                            columnDisplaySettings.Add(new ColumnDisplaySettings(receiverFieldToSet, receiverFieldToSet, false, false, 0, ValueListColumnType.Text, null)
                            {
                                ReferenceTargetFieldName = receiverFieldToSet
                            });
                        }
                    }
                }

                // With no applicable settings the method returns without touching the layout and
                // without logging a time.
                if (columnDisplaySettings.Any())
                {
                    // Log: time needed
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // Controls are collected once and reused for every setting in this pass.
                    ICollection<IFieldCompletionControl> layoutFields = ControlTools.GetListOfControls<IFieldCompletionControl>(currentLayout);
                    foreach (ColumnDisplaySettings columnDisplaySetting in columnDisplaySettings)
                    {
                        // Each setting has its own try, so a failure is logged and the remaining
                        // settings are still applied.
                        try
                        {
                            string valueReferenceTargetFieldName = columnDisplaySetting.ReferenceTargetFieldName;
                            if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName))
                                continue;

                            // A column missing from the row, or holding null or blank text, leaves
                            // its target field as it is.
                            if (!valueRow.RowData.ContainsKey(columnDisplaySetting.ColumnName))
                            {
                                continue;
                            }
                            string columnValue = valueRow.RowData[columnDisplaySetting.ColumnName]?.ToString() ?? "";
                            if (string.IsNullOrWhiteSpace(columnValue))
                            {
                                continue;
                            }

                            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                            // The target is resolved by internal name from the field service; an
                            // unknown name is logged as an error and skipped.
                            Field targetField = fieldService.GetFieldByInternalName(valueReferenceTargetFieldName);
                            if (targetField == null)
                            {
                                _log.Error("Can not find " + valueReferenceTargetFieldName);
                                continue;
                            }

                            // Internalvalue ist der Schlüssel bzw. DisplayValue von dem aktuellen Feld für das die Werte bereits gesetzt sind durch die Selektierung
                            int clientId = CompletionSession.Instance.ClientId;
                            IFieldFormatParser parser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                            // The raw column text is parsed for the target field and client. An
                            // unmatched parse is logged as a warning; a match with blank text is
                            // skipped silently.
                            ParseResult parseResult = parser.Parse(targetField, columnValue, clientId);
                            if (!parseResult.Matched)
                            {
                                _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", columnValue, targetField.DisplayName);
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(parseResult.ParsedText))
                            {
                                continue;
                            }

                            // Both the internal name and the field name of each control are
                            // compared with the same reference name.
                            IFieldCompletionControl fieldControl = layoutFields.FirstOrDefault(x => x.InternalNameOfField == valueReferenceTargetFieldName || x.FieldName == valueReferenceTargetFieldName);
                            // Zu setzendes Feld in der Maske angezeigt?
                            Profile profile = CompletionSession.Instance.ChosenProfile;

                            // The data source is worked out per setting, so the client lookup and
                            // the custom setting read repeat for every column written.
                            RecognitionSource dataSource = RecognitionSource.CompletionDatabase;
                            if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules, false, GetExternalNumberFromClientId(clientId)?.ExternalNumber))
                            {
                                dataSource = RecognitionSource.CompletionDatabase2;
                            }

                            if (fieldControl != null)
                            {
                                // Checken: Muss Wert in der Maske überschrieben werden?
                                string textOfControl = ((IExtendedCompletionControl)fieldControl).GetText();
                                // Blank control text is always overwritten. Non-blank text passes
                                // two gates: the same user-result rule as in
                                // SetFieldValuesBySourceField, then the profile's high-to-low
                                // source priority list.
                                if (!string.IsNullOrWhiteSpace(textOfControl)) // existierender Text ist vorhanden
                                {
                                    bool overwriteUserResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Override_UserResultsByDatabase, false);
                                    if (!overwriteUserResults)
                                    {
                                        if (((IExtendedCompletionControl)fieldControl).RecognitionSource != RecognitionSource.Database
                                            && ((IExtendedCompletionControl)fieldControl).RecognitionSource != RecognitionSource.Database2
                                            || fieldControl.Validity.IsUserOrCompletion()) // manueller eintrag?
                                        {
                                            _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!", textOfControl);
                                            continue;
                                        }
                                    }

                                    // The priority gate runs even when the profile allows
                                    // overwriting user results. Only an explicit false from
                                    // CanOverrideValue blocks the write; true or null lets it go
                                    // ahead.
                                    string[] sources = profile.GetCustomSettingValues("Completion_Override_Priority_HighToLow", new string[] { });
                                    RecognitionSource[] recSourcesHighToLow = RecognitionSourceExtension.GetSources(sources);
                                    bool? canOverride = RecognitionSourceExtension.CanOverrideValue(recSourcesHighToLow, ((IExtendedCompletionControl)fieldControl).RecognitionSource, dataSource);
                                    if (canOverride == false)
                                    {
                                        _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!", textOfControl);
                                        continue;
                                    }
                                }

                                if (valueRow.RowData.ContainsKey(columnDisplaySetting.ColumnName))
                                {

                                    _log.InfoFormat("{0} wurde für {1} gesetzt!", parseResult.ParsedText, targetField.DisplayName);
                                    // The parsed text and value are written with page 1 and an
                                    // empty region, as for any value taken from a list.
                                    SetTextContainer setTextContainer = new SetTextContainer();
                                    setTextContainer.Text = parseResult.ParsedText;
                                    setTextContainer.InternalValue = parseResult.ParsedValue;
                                    setTextContainer.Page = 1;
                                    setTextContainer.Region = Rectangle.Empty;
                                    setTextContainer.DataSource = dataSource;
                                    ((IExtendedCompletionControl)fieldControl).SetText(setTextContainer);
                                }
                            }
                            else
                            {
                                // vorhandes Feld
                                Workflow.Core.DocumentField documentField = CompletionSession.Instance.CurrentDocument.GetOrCreateDocumentField(targetField);
                                // With no control shown, the parsed value goes straight into the
                                // document field, which is created if missing and is overwritten
                                // without checking existing text.
                                documentField.Text = parseResult.ParsedText;
                                documentField.InternalValue = parseResult.ParsedValue;
                                documentField.Page = 1;
                                documentField.Region = Rectangle.Empty;
                                documentField.RecognitionSource = dataSource;
                            }

                            // Wenn im gesetzten Wert eine ValueRow steckt, Referenzierende Spalten setzen!
                            if (parseResult.ParsedValue is IValueRow valueRow1)
                            {
                                // Get Value from reference
                                List<int> clientIds = new List<int>() { clientId };
                                // When the parsed value is itself a value row, that row's own
                                // referenced columns are filled in turn. The cache is fetched with
                                // the session client id and the chosen profile.
                                DatabaseSearchCacheHelper DBSearSerHelp = new DatabaseSearchCacheHelper();

                                // Get DatabaseSearchCache with sender clientId in key
                                IDatabaseSearchCacheList valueListCache = DBSearSerHelp.GetDatabaseSearchCache(targetField, 
                                        ref clientIds, profile.Id);

                                //logic to get column displays
                                List<ColumnDisplaySettings> csDataSettings = valueListCache.ColumnDisplaySettings.Values.ToList();
                                // The recursion uses the two-argument overload, so nested rows are
                                // written against the session's current layout and without
                                // receiver mapping, whatever layout this call received.
                                SetFieldsByValueLists(valueRow1, csDataSettings);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and the loop moves on to the next setting.
                            _log.Error(ex);
                        }
                    }
                    sw.Stop();
                    // Elapsed time covers all settings of this call, nested recursive calls
                    // included.
                    _log.InfoFormat("SetFieldsByValueLists in {0}ms ", sw.ElapsedMilliseconds);
                }
            }
        #endregion

        #region Tabellen
            #region AddRows by ValueLists
                /// <summary>
                /// This sets all row relevant values in the given row dependent on the valuelist and its own copy in the other columns. This also sets them in the link columns
                /// </summary>
                /// <param name="lineItemDataRow">The row that will get all affected values</param>
                /// <param name="columnField">The columnField with the informations for the searches</param>
                /// <param name="recognitionSourceForNewValues">The <see cref="RecognitionSource"/> for the new Generated Values Value</param>
                /// <returns>true if any cell value was set</returns>
                public bool SetRowByValueLists(LineItemDataRow lineItemDataRow, Field columnField, RecognitionSource recognitionSourceForNewValues)
                {
                    // A table with TableId zero or below returns false before any service is used.
                    LineItemDataTable lineItemDataTable = lineItemDataRow.DataTable;
                    if (lineItemDataTable.TableId <= 0)
                        return false;

                    // make sure we retrieve an actual LineItemTable here, because we need this object to have columns loaded for fields to be available
                    ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                    // The table is loaded through the service so its column fields are available;
                    // only these columns can be targets.
                    LineItemTable lineItemTable = lineItemService.GetTable(lineItemDataTable.TableId);
                
                    try
                    {
                        List<Field> columnFields = lineItemTable.GetColumns();

                        // A column without a value list has nothing to copy from, so the row is
                        // left unchanged.
                        if (!columnField.IsValueList)
                        {
                            return false;
                        }
                        // Single throws unless exactly one list exists; that is caught by the
                        // outermost catch and the method returns false.
                        IValueList valueList = columnField.ValueLists.Single();
                        // Only columns that name a target field matter here; without any the row
                        // is left unchanged.
                        List<ValueListColumnDescription> columnsWithReferenceToSourceField =
                            valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();
                        if (!columnsWithReferenceToSourceField.Any())
                        {
                            return false;
                        }
                        try
                        {
                            // The source cell must exist and carry both text and an internal
                            // value, or nothing is copied.
                            LineItemDataCell lineItemDataCell = lineItemDataRow.GetCellByFieldId(columnField.Id);
                            if (lineItemDataCell == null || string.IsNullOrWhiteSpace(lineItemDataCell.Text) ||
                                lineItemDataCell.InternalValue == null)
                            {
                                return false;
                            }

                            // Set when at least one cell is written, including cells written by
                            // nested calls, and returned after the loop.
                            bool anyValueChanged = false;
                            foreach (ValueListColumnDescription valueDescription in columnsWithReferenceToSourceField)
                            {
                                // Each reference column has its own try, so one failing cell does
                                // not stop the others.
                                try
                                {
                                    string valueReferenceTargetFieldName = valueDescription.ReferenceTargetFieldName;
                                    if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName))
                                    {
                                        continue;
                                    }

                                    // if column does not belong to this table then
                                    Field targetField = columnFields.FirstOrDefault(x => x.InternalName == valueReferenceTargetFieldName);
                                    // A reference to a field that is not a column of this table is
                                    // skipped, so only cells of the same row are filled.
                                    if (targetField == null)
                                    {
                                        continue;
                                    }

                                    // get column of targetfield
                                    LineItemDataColumn lineItemDataColumn = lineItemDataTable.GetColumnByInternalNameOrName(valueReferenceTargetFieldName);
                                    // The data column is found by internal name or name; a table
                                    // without that data column skips the reference.
                                    if (lineItemDataColumn != null)
                                    {
                                        // The target cell is created if missing but filled only
                                        // while its text is blank; unlike the field path, existing
                                        // cell text is never overwritten.
                                        LineItemDataCell generatedValueCell = lineItemDataRow.GetOrCreateCell(lineItemDataColumn);
                                        IValueRow valueRow = lineItemDataCell.InternalValue as IValueRow;
                                        if (string.IsNullOrWhiteSpace(generatedValueCell.Text))
                                        {
                                            if (valueRow.RowData.ContainsKey(valueDescription.ColumnName))
                                            {
                                                // get value from current table
                                                string columnValue = valueRow.RowData[valueDescription.ColumnName]?.ToString() ?? "";
                                                // Example: a row with column "Unit" holding "kg" and
                                                // target field "UnitCol" fills an empty UnitCol cell
                                                // with the parsed form of "kg"; a blank value leaves
                                                // the cell empty.
                                                if (!string.IsNullOrWhiteSpace(columnValue))
                                                {
                                                    // convert value to Type
                                                    int clientId = CompletionSession.Instance.ClientId;
                                                    IFieldFormatParser parser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                                                    // Parsing follows the same rule as for fields: an
                                                    // unmatched parse is logged as a warning and a blank
                                                    // parsed text is skipped.
                                                    ParseResult parseResult = parser.Parse(targetField, columnValue, clientId);
                                                
                                                    if (!parseResult.Matched)
                                                    {
                                                        _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", columnValue, targetField.DisplayName);
                                                        continue;
                                                    }

                                                    if (string.IsNullOrWhiteSpace(parseResult.ParsedText))
                                                    {
                                                        continue;
                                                    }

                                                    // Set Data in table
                                                    generatedValueCell.Set(parseResult.ParsedText,parseResult.ParsedValue);
                                                    // Page and region are copied from the source cell,
                                                    // so the generated value points at the same document
                                                    // location as the value it was derived from.
                                                    generatedValueCell.Page = lineItemDataCell.Page;
                                                    generatedValueCell.Region = lineItemDataCell.Region;
                                                    _log.InfoFormat("{0} wurde für {1} gesetzt!", parseResult.ParsedText, targetField.DisplayName);

                                                    // Every generated cell, nested ones included,
                                                    // carries the caller's recognition source.
                                                    generatedValueCell.RecognitionSource = recognitionSourceForNewValues;

                                                    // If the generated value has value references, then we want to set them as well
                                                    if (parseResult.ParsedValue is IValueRow _)
                                                    {
                                                        // A nested value row fills its own referenced cells
                                                        // in the same row with the same source; the nested
                                                        // result is not checked, since this cell already
                                                        // counts as changed.
                                                        SetRowByValueLists(lineItemDataRow, targetField, recognitionSourceForNewValues);
                                                    }

                                                    anyValueChanged = true;
                                                }
                                            }
                                            else
                                            {
                                                // A column that the description names but the row
                                                // lacks is logged with an empty warning and breaks
                                                // into an attached debugger once before being
                                                // skipped.
                                                _log.WarnFormat("");
                                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Spalte " + valueDescription.ColumnName + " nicht vorhanden!");
                                                continue;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    _log.Error(e);
                                }
                            }

                            // True as soon as one cell was written, even if later reference
                            // columns failed.
                            return anyValueChanged;
                        }
                        catch (Exception ex)
                        {
                            // After this catch control falls through to the final return, so an
                            // error is reported as false.
                            _log.Error(ex);
                        }
                    
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                    // Reached only after an exception, so a failed pass always reports that
                    // nothing changed.
                    return false;
                }
            #endregion    

        #endregion Tabellen
    #endregion


}
}
