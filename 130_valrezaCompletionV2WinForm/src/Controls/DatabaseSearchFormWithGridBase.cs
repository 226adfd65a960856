using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Translation;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    /// <summary>
    /// Lookup pop-up base: lays out result columns, persists column widths and form bounds per
    /// table, and exposes key, id and client id of the chosen row. Derived forms must set
    /// _databaseSearchCache before any helper runs, because almost every method reads it without a
    /// null check.
    /// </summary>
    public class DatabaseSearchFormWithGridBase : FormBaseWithServices
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSearchFormWithGridBase));
        // brauche den Wert aus der Datenbank nicht, weil ich den sowieso die Columnnamen schon kenne.
        protected string ClientNoColumnName = "ClientNo";
        protected const string IsSelectedColumnName = "IsSelected";
        protected int _numberOfMaxValuesToDisplay = 1000;
        /// <summary>
        /// A value of 0 or less turns off the count rule in ShowAllValues.
        /// </summary>
        internal int ShowAllEntriesThreshold = -1;
        internal string ColumnsToPersist = "";

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IDatabaseSearchCacheList _databaseSearchCache;
             
        #region properties

        public bool ClosedWithTab { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDatabaseSearchCacheList DatabaseSearchCache => _databaseSearchCache;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Key => _key;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ClientIdForKey => _clientIdForKey;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string IdForCurrentRow => _idForCurrentRow;

        #endregion properties

        private int _clientIdForKey = 0;
        private string _idForCurrentRow;
        private string _key;

        internal Dictionary<string, int> _columnWidths;

        #region helpers

        protected string SetValuesForCurrentRow(DataGridViewRow dataGridViewRow)
        {
            string key = GetKeyFromRow(dataGridViewRow);

            _clientIdForKey = GetClientIdFromRow(dataGridViewRow);
            _idForCurrentRow = GetIdFromRow(dataGridViewRow);
            _key = key;
            return _key;
        }

        private string GetKeyFromRow(DataGridViewRow dataGridViewRow)
        {
            // A missing key column is logged and yields a null key instead of an exception.
            // Callers must treat null as "no selection".
            if (string.IsNullOrWhiteSpace(_databaseSearchCache.KeyColumnName))
            {
                var message = "KeyColumnName is Empty for " + _databaseSearchCache.TableName;
                _log.Error(message);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                return null;
            }

            if (!dataGridViewRow.DataGridView.Columns.Contains(_databaseSearchCache.KeyColumnName))
            {
                var message = "Can not find KeyColumn " + _databaseSearchCache.KeyColumnName + " in " + _databaseSearchCache.TableName;
                _log.Error(message);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                return null;
            }

            var keyCell = dataGridViewRow.Cells[_databaseSearchCache.KeyColumnName];

            var keyValue = keyCell.Value;
            // A DBNull key cell yields an empty string. A null Value would throw here.
            var key = keyValue.ToString();

            return key;
        }

        private string GetIdFromRow(DataGridViewRow dataGridViewRow)
        {
            if (string.IsNullOrWhiteSpace(_databaseSearchCache.IdColumnName))
            {
                return null;
            }
            // When IdColumnName is set but not in the grid, the indexer throws. The existence
            // check that GetKeyFromRow uses is not repeated here.
            var idCell = dataGridViewRow.Cells[_databaseSearchCache.IdColumnName];

            var idValue = idCell.Value;
            var id = idValue.ToString();

            return id;
        }

        /// <summary>
        /// Prüft, ob die Spalte "ClientId" in der aktuellen Zeile existiert und gibt den numerischen Wert zurück.
        /// Wenn keine Spalte oder kein gültiger Wert gefunden wird, wird Client.NonClientId zurückgegeben.
        /// </summary>
        /// <param name="dataGridViewRow">Zeile, in der gesucht wird.</param>
        protected int GetClientIdFromRow(DataGridViewRow dataGridViewRow)
        {
            try
            {
                // Es wird geprüft, ob die ClientIdColumnName gesetzt ist und ob die Spalte in der DataGridView vorhanden ist.
                // Dann wird versucht den Wert in eine Ganzzahl zu konvertieren.

                var clientIdColumnName = _databaseSearchCache.ClientIdColumnName;
                if (!string.IsNullOrWhiteSpace(clientIdColumnName) &&  dataGridViewRow.DataGridView.Columns.Contains(clientIdColumnName))
                {
                    var clientIdCell = dataGridViewRow.Cells[clientIdColumnName];
                    if (clientIdCell != null)
                    {
                        var clientIdValue = clientIdCell.Value?.ToString() ?? "";
                        if (int.TryParse(clientIdValue, out var clientId))
                        {
                            return clientId;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            // Every failure path, including an exception or a non-numeric cell, ends with
            // Client.NonClientId. ResetKey, by contrast, stores 0.
            return Client.NonClientId;
        }

        /// <summary>
        /// Resets the key values.
        /// </summary>
        protected void ResetKey()
        {
            // _idForCurrentRow is left untouched, so IdForCurrentRow can still hold the previous
            // row's id after a reset.
            _key = string.Empty;
            _clientIdForKey = 0;
        }

        public void SetPosition(Control parent)
        {
            var scr = Screen.FromControl(parent);
            StartPosition = FormStartPosition.Manual;

            var ctrlPoint = parent.PointToScreen(Point.Empty);
            // Only the working-area height is used, not its top. On a screen whose working area
            // doesn't start at 0, the fit check is approximate.
            var distanceBottomScreen = scr.WorkingArea.Height - (ctrlPoint.Y + parent.Height);
            // The form opens below the parent when it fits beneath it. Otherwise its bottom edge
            // is aligned with the parent's bottom edge. The parent's own top-left corner is
            // converted to screen coordinates.
            Location = distanceBottomScreen > Height ? new Point(ctrlPoint.X, ctrlPoint.Y + parent.Height)
                : new Point(ctrlPoint.X, ctrlPoint.Y + parent.Height - Height);
        }

        /// <summary>
        /// Formats a columns.
        /// </summary>
        /// <param name="foundlookupDataGridView">Die DataGridView mit den Suchergebnissen.</param>
        protected virtual void FormatColumns(DataGridView foundlookupDataGridView)
        {
            try
            {
                var formattingOptions = _databaseSearchCache.ColumnDisplaySettings;
                var columns = foundlookupDataGridView.Columns.OfType<DataGridViewColumn>().ToList();
                // Display slots are reserved in this order: the checkbox at 0 if present, the
                // client number column next, then CompanyOrganizationvalreZa4, then everything
                // else from startInt. For example, with a checkbox and Level4 present, firstIndex
                // is 1, secondIdx is 2 and other columns start at 3.
                int firstIndex = columns.Any(x => x.Name == IsSelectedColumnName) ? 1 : 0;
                int secondIdx= columns.Any(x => x.Name == "CompanyOrganizationvalreZa4") ? firstIndex + 1 : firstIndex;
                int startInt = secondIdx + 1;
                var displayIndex = startInt;
                // Hidden only when both a client number column and CompanyOrganizationvalreZa3 are
                // present, so at most one of them is shown. Both share the same header text and
                // display index, which is why showing both would give two identical columns.
                var hideClientNumberColumn = columns.Count(x => x.Name == ClientNoColumnName || x.Name == "CompanyOrganizationvalreZa3") >= 2;
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var displayNameForClientNoColumn = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3").DisplayName;
                var displayNameForOrgLevel4Column = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4").DisplayName;
                foreach (DataGridViewColumn column in columns)
                {
                    try
                    {
                        if (column.Name == ClientNoColumnName || column.Name == "CompanyOrganizationvalreZa3")
                        {
                            column.DisplayIndex = firstIndex;
                            column.Visible = !hideClientNumberColumn;
                            column.HeaderText = displayNameForClientNoColumn;
                            continue;
                        }
                        else if (column.Name == "CompanyOrganizationvalreZa4")
                        {
                            column.DisplayIndex = secondIdx;
                            column.Visible = true;
                            column.HeaderText = displayNameForOrgLevel4Column;
                            continue;
                        }
                        else if (formattingOptions != null && formattingOptions.ContainsKey(column.Name))
                        {
                            var setting = formattingOptions[column.Name];
                            column.Visible = setting.VisibleInSearch;
                            column.HeaderText = setting.DisplayName;
                            try
                            {
                                if (column.Name == "Nummer")
                                {
                                    // "Nummer" is pinned to the first slot after the fixed
                                    // columns. The other configured columns still count up from
                                    // startInt, so its slot can collide with another column;
                                    // TrySetDisplayIndex and the catch below absorb that.
                                    column.TrySetDisplayIndex(secondIdx+1);
                                }
                                else
                                {
                                    column.TrySetDisplayIndex(displayIndex);
                                }
                            }
                            catch (Exception e)
                            {
                                _log.Error(e);
                            }

                            // Wähle gewünschte Breite: falls aktuelle Breite kleiner → anpassen.
                            try
                            {
                                // A stored or measured width wider than the configured minimum is
                                // kept. Only narrower columns are widened.
                                column.Width = Math.Max(column.Width, setting.MinColumnWidth);
                            }
                            catch (NullReferenceException ex)
                            {
                                _log.Warn(ex.Message);
                            }
                        }
                        else
                        {
                            // Checkbox column is always visible
                            if (column.Name == IsSelectedColumnName)
                            {
                                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                                column.Width = 18;
                                column.TrySetDisplayIndex(0);
                                column.Visible = true;
                                column.HeaderText = "";

                            }else
                            {
                                // Don't display other unknown columns
                                column.Visible= false;
                            }
                            
                        }
                        // Reached only by configured or unknown columns, because the client and
                        // Level4 branches continue. Unknown columns still advance the counter, so
                        // gaps in the display index sequence are expected.
                        displayIndex++;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        protected void UpdateColumnLayout(DataGridView foundlookupDataGridView, ref Dictionary<string, int> controlSizes, IEventController eventController)
        {
            try
            {
                // Gives the Update of DataGrid a chance to work
                Thread.Sleep(1);        

                // Order matters. Widths are set before formatting so that FormatColumns can raise
                // them to MinColumnWidth. Sizes are saved before UpdateAutoSizeMode switches the
                // last column to Fill, since SaveColumnSizes skips Fill columns.
                foundlookupDataGridView.SuspendLayout();
                SetColumnWidths(foundlookupDataGridView);
                FormatColumns(foundlookupDataGridView);
                // The controlSizes argument is not used here. The dictionary that gets saved is
                // always _columnWidths.
                SaveColumnSizes(foundlookupDataGridView, ref _columnWidths, eventController);
                UpdateAutoSizeMode(foundlookupDataGridView);
                foundlookupDataGridView.ResumeLayout();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex, "");
            }
        }

        private void SetColumnWidths(DataGridView foundlookupDataGridView)
        {
            // do not resize, when resultset is empty
            if (foundlookupDataGridView.Columns.Count > 0)
            {
                string nameOfNameColumn = TranslationService.Translate(TranslationKeys.Name);
                string nameOfAddressColumn = TranslationService.Translate(TranslationKeys.Straße);
                string nameOfPlzColumn = TranslationService.Translate(TranslationKeys.Plz);
                // Unlike the three names above, this one is used as given without translation, so
                // it only matches a column literally named by the key.
                string nameOfIbanColumn = TranslationKeys.Iban;

                foreach (DataGridViewColumn column in foundlookupDataGridView.Columns)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    // Breite der gespeicherten Breiten verwenden, wenn vorhanden.
                    int width;
                    // Precedence is: persisted width, then fixed widths for the translated Name,
                    // Street and Zip column names, then a text measurement of the column name.
                    // _columnWidths must be non-null here, because there is no null check.
                    if (_columnWidths.ContainsKey(column.Name))
                    {
                        width =_columnWidths[column.Name];
                    }
                    else if (column.Name.Equals(nameOfNameColumn))
                    {
                        width = 168;
                    }
                    else if (column.Name.Equals(nameOfAddressColumn) && foundlookupDataGridView.Columns[nameOfAddressColumn] != null)
                    {
                        width = 132; ;
                    }
                    else if (column.Name.Equals(nameOfPlzColumn))
                    {
                        width = 60; ;
                    }
                    else if (column.Name.Equals(nameOfIbanColumn) && column.Visible)
                    {
                        width = 156; ;
                    }
                    else
                    {
                        // The 1x1 bitmap only supplies a Graphics for MeasureString. The measured
                        // width is that of the internal column name in the form's font, not of the
                        // header text.
                        using (var bmp = new Bitmap(1, 1))
                        {
                            using (var g = Graphics.FromImage(bmp))
                            {
                                width = (int)g.MeasureString(column.Name, Font).Width;
                            }
                        }
                    }

                    column.Width = width;
                }
            }
        }

        /// <summary>
        /// Saves the column sizes.
        /// </summary>
        /// <param name="foundlookupDataGridView">Die DataGridView mit den Suchergebnissen.</param>
        /// <param name="controlSizes">Speichert die Breiten der Controls in einem Dictionary.</param>
        /// <param name="eventController">Der EventController.</param>
        protected void SaveColumnSizes(DataGridView foundlookupDataGridView, ref Dictionary<string, int> controlSizes, IEventController eventController)
        {
            // Nothing is persisted while events are disabled or the grid has no columns. This
            // prevents layout passes made during loading from overwriting stored widths.
            if (eventController == null || eventController.AreEventsEnabled == false || foundlookupDataGridView == null
                || foundlookupDataGridView.Columns.Count <= 0)
            {
                return;
            }

            // When called through UpdateColumnLayout, the ref argument is _columnWidths, so a null
            // field is replaced here with an empty dictionary and later read by SetColumnWidths
            // and CalculateWidth.
            if (controlSizes == null)
            {
                controlSizes = new Dictionary<string, int>();
            }

            var tableName = _databaseSearchCache.TableName;

            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            var dict = new Dictionary<string, int>();
            var visibleColumns = foundlookupDataGridView.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).ToList();

            if (visibleColumns.Count == 0)
            {
                _log.Error("No visible Columns for " + tableName);
                return;
            }

            foreach (DataGridViewColumn column in visibleColumns)
            {
                // MinimumWidth is the lower bound for the stored value, so a width below the
                // grid's minimum is never saved.
                var width = Math.Max(column.Width, column.MinimumWidth);
                if (column.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                {
                    // SKip this column
                    continue;
                }
                dict.Add(column.Name, width);
            }

            // Form bounds are stored in the same dictionary as column widths under the "Form."
            // prefix. A column with one of those names would make Add throw.
            dict.Add("Form.Location.X", Location.X);
            dict.Add("Form.Location.Y", Location.Y);
            dict.Add("Form.Width", Width);
            dict.Add("Form.Height", Height);

            var changed = false;

            foreach (var item in dict)
            {
                var key = item.Key;
                if (controlSizes.ContainsKey(key))
                {
                    // Änderung feststellen
                    if (!controlSizes[key].Equals(item.Value))
                    {
                        controlSizes[key] = item.Value;
                        changed = true;
                    }
                }
                else
                {
                    // da gibt es den Wert noch nicht in den Settings.
                    controlSizes.Add(key, item.Value);
                    changed = true;
                }
            }

            // Writing happens only when at least one value differs or is new. Saving therefore
            // costs nothing on repeated layouts with unchanged sizes.
            if (changed)
            {
                TableColumnWidthCacheHelper.SaveColumnWidths(tableName, controlSizes);
            }
        }
        
        /// <summary>
        /// If autosize mode is fill, the column will fill the remaining space in the grid view. 
        /// Only the last column should have this mode to prevent from an unwanted display for the end user.
        /// </summary>
        /// <param name="foundlookupDataGridView">Die DataGridView mit den Suchergebnissen.</param>
        protected void UpdateAutoSizeMode(DataGridView foundlookupDataGridView)
        {
            try
            {
                var visibleColumns = foundlookupDataGridView.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).ToList();
                if (visibleColumns.Count > 0)
                {
                    var lastColumn = visibleColumns.Last();
                    // The comparison is by name, not by reference. Each column name is unique
                    // within a DataGridView, so exactly the last visible column is excluded.
                    var others = visibleColumns.Where(x => x.Name != lastColumn.Name);
                    foreach (var item in others)
                    {
                        item.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    }
                    lastColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Use Case: Companies DataGrid .
        /// Keine Klientenummernspalte, wenn es keine Mandanten gibt, sonst wird die Spalte hinzugefügt.
        /// </summary>
        /// <param name="dataTable">The data DataTable.</param>
        protected void AddClientNoColumn(DataTable dataTable)
        {
            // This table is skipped entirely, so no client number column is added for it even with
            // several clients.
            if (_databaseSearchCache.TableName == "V_AddressesClient") return; // Own handling for V_AddressesClient 
            // wenn die Spalte "ClientId" nicht vorhanden ist, wird nichts gemacht.
            if (dataTable == null || !dataTable.Columns.Contains("ClientId"))
            {
                return;
            }

            // This can rename ClientNoColumnName to an existing MandantNo or Mandant column. The
            // rename persists for this instance, so FormatColumns later treats that column as the
            // client column.
            if (CheckForExistingClientColumn(dataTable))
            {
                return;
            }

            var clientService = Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();

            // Wenn es nur einen Mandanten gibt, wird die Spalte nicht benötigt.
            if (clients.Count <= 1)
            {
                return;
            }

            // ClientNo-Spalte hinzufügen
            var addedColumn = dataTable.Columns.Add(ClientNoColumnName);
            var clientIdColumn = dataTable.Columns["ClientId"];

            // Gesetzt werden von der Person die Liste ClientIds un nicht die mandantenspezifischen ClientNos
            // Durchgehen aller Zeilen und Setzen des korrekten Wertes in ClientNo basierend auf ClientId
            foreach (DataRow row in dataTable.Rows)
            {
                var clientIdValue = row[clientIdColumn]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(clientIdValue)&& int.TryParse(clientIdValue, out var clientId))
                {
                    // Ids of zero or less, and ids not present in the returned client list, leave
                    // the cell as DBNull.
                    if (clientId > 0)
                    {
                        // Da die clients truncated  werden, ist hier nicht zwangsweise ein Client dabei.
                        var client = clients.FirstOrDefault(x => x.Id == clientId);
                        if (client != null)
                        {
                            row[addedColumn]= client.ExternalNumber;
                        }
                    }
                }
            }
        }

        private bool CheckForExistingClientColumn(DataTable dataTable)
        {
            // Checked before renaming, so an existing column with the current name wins over
            // MandantNo and Mandant.
            if (dataTable.Columns.Contains(ClientNoColumnName)) return true;
            if (dataTable.Columns.Contains("MandantNo"))
            {
                ClientNoColumnName = "MandantNo";
                return true;
            }
            if (dataTable.Columns.Contains("Mandant"))
            {
                ClientNoColumnName = "Mandant";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Displays a all values.
        /// </summary>
        /// <param name="searchText">The option of DatabaseSearches.</param>
        /// <param name="numberOfValues">The number of values in value list.</param>
        protected bool ShowAllValues(string searchText, int numberOfValues)
        {
            // Variante wie Shuff => show all values without restriction
            if (numberOfValues == 1) return true;

            // default scenario => do not extract all possible values
            if (string.IsNullOrWhiteSpace(searchText)) return true;

            if (ShowAllEntriesThreshold > 0)
            {
                return numberOfValues < ShowAllEntriesThreshold;
            }

            return false;
        }

        /// <summary>
        /// Calculates the minimum width of an grid.
        /// </summary>
        /// <param name="databaseSearchCache">The option of DatabaseSearches.</param>
        protected void CalculateWidth(IDatabaseSearchCacheList databaseSearchCache)
        {
            var screenWidthWithoutPadding = Screen.FromControl(this).Bounds.Width;
            var totalWidth = 0;

            // Sum of configured visible widths, where a positive stored width overrides the
            // configured minimum. For example, stored 200 plus a minimum of 80 gives 280.
            foreach (var c in databaseSearchCache.ColumnDisplaySettings.Values)
            {
                if (c.VisibleInSearch)
                {
                    var columnWidth = c.MinColumnWidth;
                    if ( _columnWidths != null && _columnWidths.ContainsKey(c.ColumnName))
                    {
                        var w = _columnWidths[c.ColumnName];
                        if (w>0)
                        {
                            columnWidth = w;
                        }
                    }
                    totalWidth += columnWidth;
                }
            }

            var sizeWithMinWidth = Math.Max(LayoutContainer.CurrentLayoutContainer.MinimalValueListFormWidth, totalWidth);
            const int _padding = 24;

            // The screen width caps only the column total, and the padding is added after the cap.
            // For example, with a 1920-pixel screen and a 2500-pixel total, the result is 1944,
            // slightly wider than the screen.
            Width = Math.Min(sizeWithMinWidth, screenWidthWithoutPadding) + _padding;
        }

        protected void LookupCellDataFormPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return || e.KeyCode ==Keys.Tab || e.KeyCode == Keys.Escape)
                {
                    // Escape cancels. Return and Tab confirm, and Tab is additionally flagged so
                    // the caller can move focus onward.
                    DialogResult = e.KeyCode == Keys.Escape ? DialogResult.Cancel : DialogResult.OK;
                    if (e.KeyCode == Keys.Tab)
                    {
                        ClosedWithTab = true;
                    }
                    Close();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "");
            }
        }

       
        protected void InputTextBoxKeyDown(object sender, KeyEventArgs e, DataGridView foundlookupDataGridView,
          ISimpleImageviewer viewer)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                        // Both Up and Down select the first row, never the last. With no rows, the
                        // key is left unhandled for the text box.
                        if (foundlookupDataGridView.RowCount != 0)
                        {
                            e.Handled = true;
                            foundlookupDataGridView.Focus();
                            foundlookupDataGridView.Rows[0].Selected = true;
                        }
                        break;

                    case Keys.PageUp:

                        if (viewer != null)
                        {
                            // The Page value is passed straight to the viewer without clamping
                            // here.
                            viewer.Page -= 1;
                        }
                        break;

                    case Keys.PageDown:

                        if (viewer != null)
                        {
                            viewer.Page += 1;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "");
            }
        }

        /// <summary>
        /// Versteckt die Spalte, die als KeyColumn gesetzt ist, wenn sie keine Datensätze enthält.
        /// </summary>
        /// <param name="dataGridView"></param>
        /// <param name="keyColumnName"></param>
        protected void SetKeyColumnVisibility(DataGridView dataGridView, string keyColumnName)
        {
            if (string.IsNullOrWhiteSpace(keyColumnName) || dataGridView == null || !dataGridView.Columns.Contains(keyColumnName))
            {
                return;
            }

            bool hasValues = KeyColumnHasValues(dataGridView.DataSource as DataTable, keyColumnName);
            dataGridView.Columns[keyColumnName].Visible = hasValues;
        }

        private static bool KeyColumnHasValues(DataTable dataTable, string keyColumnName)
        {
            if (string.IsNullOrWhiteSpace(keyColumnName) || dataTable == null || !dataTable.Columns.Contains(keyColumnName))
            {
                return false;
            }

            // Gibt 'true' zurück, wenn mindestens ein Datensatz existiert, in dem die Spalte nicht leer ist
            bool recordWithValueExists = dataTable.AsEnumerable().Any(row => !row.IsNull(keyColumnName)
                || !string.IsNullOrWhiteSpace(row.Field<string>(keyColumnName)));

            return recordWithValueExists;
        }

        /// <summary>
        /// Setzt einen 'RowError' für jede Zeile, in der die Schlüsselspalte leer ist, und zeigt die Fehler an, falls vorhanden.
        /// </summary>
        protected void SetKeyColumnError(DataGridView dataGridView, string keyColumnName)
        {
            DataTable dataSource = dataGridView.DataSource as DataTable;
            if (dataSource == null)
            {
                return;
            }

            foreach (DataRow dataRow in dataSource.Rows)
            {
                // Field<string> throws on a key column that is not a string. Row errors are always
                // recomputed, so errors from an earlier pass are cleared.
                if (dataRow.IsNull(keyColumnName) || string.IsNullOrWhiteSpace(dataRow.Field<string>(keyColumnName)))
                {
                    dataRow.RowError = "Schlüsselspalte ist leer!";
                    continue;
                }
                dataRow.RowError = string.Empty;
            }
            // Row headers are shown only when there is an error to display, which keeps the grid
            // narrow otherwise.
            dataGridView.ShowRowErrors = dataSource.HasErrors;
            dataGridView.RowHeadersVisible = dataSource.HasErrors;
        }

        #endregion helpers
    }
}
