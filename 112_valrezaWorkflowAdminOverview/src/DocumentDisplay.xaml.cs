namespace valreza.Workflow.Admin.Overview
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using valreza.AF.Common;
    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Common.Logging;
    using valreza.Workflow.Admin.Overview.GridVirtualizing;
    using valreza.Workflow.Admin.ObservationProxy;
    using valreza.Workflow.Core;

    using Ninject;

    /// <summary>
    /// Interaction logic for DocumentDisplay.xaml
    /// </summary>
    public partial class DocumentDisplay : UserControl
    {
        /// <summary>
        /// The document ID list format
        /// </summary>
        private const string DATA_FORMAT__DOCUMENT_ID_LIST = "DocumentIdListFormat";

        /// <summary>
        /// DocLoadLimit value containing the amount of documents that should get loaded
        /// </summary>
        public Func<string> DocLoadLimit;

        /// <summary>
        /// Gets the document list.
        /// </summary>
        /// <value>The document list.</value>
        public ObservableCollection<DocumentViewDataRowSource> DocumentsCollection
        {
            get
            {
                return this._documentsCollectionIntern;
            }
        }

        /// <summary>
        /// Gets the selected documents.
        /// </summary>
        /// <returns>a list of GUIDs that are marked as selected by the user</returns>
        public List<string> GetSelectedDocuments()
        {
            // Returns null rather than an empty list when nothing is selected, so callers must
            // check for null before using Count.
            try
            {
                // Locks on the grid instance so the selection is not read while RefreshSource,
                // UpdateSource or ApplyMultiFilter swap the ItemsSource or filter under the same
                // lock.
                lock (this.DocumentListControl)
                {
                    // if no selection exists stop here
                    if (this.DocumentListControl == null
                        || this.DocumentListControl.SelectedItems == null
                        || this.DocumentListControl.SelectedItems.Count <= 0)
                    {
                        return null;
                    }

                    List<string> listToReturn = new List<string>(this.DocumentListControl.SelectedItems.Count);
                    foreach (object item in this.DocumentListControl.SelectedItems)
                    {
                        // Items of any other type are skipped, so the result can be shorter than
                        // the selection count.
                        var dItem = item as DocumentViewDataRowSource;
                        if (dItem != null)
                        {
                            listToReturn.Add(dItem.DocumentId);
                        }
                    }

                    return listToReturn;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so RefreshSource and UpdateSource report it
                // through their own message box.
                if (_log.IsErrorEnabled) _log.Error(nameof(GetSelectedDocuments) + " in " + nameof(DocumentDisplay), ex);
                throw;
            }
        }

        private readonly ObservableCollection<DocumentViewDataRowSource> _documentsCollectionIntern = new ObservableCollection<DocumentViewDataRowSource>();

        private readonly IMultiFilter _curfilter = new MultiFilter();

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentDisplay));

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentDisplay"/> class.
        /// </summary>
        public DocumentDisplay()
        {
            InitializeComponent();

            // The limit is handed out as the raw text box content; parsing it and handling empty
            // or non-numeric text are left to the caller.
            DocLoadLimit = () => tbxLoadOnly.Text;

            // Index 0 is treated as the "no filter" entry, the same entry the header clear buttons
            // return to.
            cbxColInputDateFilter.SelectedIndex = 0;
            cbxColStatusFilter.SelectedIndex = 0;
        }

        /// <summary>
        /// Refreshes Datasource [NON Collection-bound]
        /// </summary>
        /// <param name="newData">The new data.</param>
        public void RefreshSource(IList<DocumentViewDataRowSource> newData)
        {
            _log.Debug(nameof(RefreshSource));
            try
            {
                // A null list leaves the grid, its selection and its focus untouched.
                if (newData != null)
                {
                    // Selection and the focused cell are captured before ItemsSource is replaced,
                    // because the new source drops both.
                    IList<string> selDocuments = this.GetSelectedDocuments();
                    DataGridCellInfo currentCellInfo = this.DocumentListControl.CurrentCell;
                    // An empty id means no focus is restored.
                    string docIdFocused = "";
                    if (currentCellInfo.Column != null
                        && currentCellInfo.Item != DependencyProperty.UnsetValue)
                    {
                        var item = currentCellInfo.Item as DocumentViewDataRowSource;
                        if (item != null)
                        {
                            docIdFocused = item.DocumentId;
                        }
                    }

                    lock (this.DocumentListControl)
                    {
                        // BeginInit/EndInit bracket the source swap and the reselection, so the
                        // grid takes them as one batch.
                        this.DocumentListControl.BeginInit();
                        this.DocumentListControl.ItemsSource = this.CreateItemsSource(newData);

                        object itemToFocus = null;

                        if (selDocuments != null && selDocuments.Count > 0)
                        {
                            // Items are matched by DocumentId, not by reference, because the new
                            // source holds different row objects.
                            foreach (object item in this.DocumentListControl.Items)
                            {
                                var dItem = item as DocumentViewDataRowSource;
                                if (dItem == null)
                                {
                                    continue;
                                }

                                if (selDocuments.Contains(dItem.DocumentId))
                                {
                                    this.DocumentListControl.SelectedItems.Add(item);
                                }

                                if (!string.IsNullOrEmpty(docIdFocused) && docIdFocused == dItem.DocumentId)
                                {
                                    itemToFocus = item;
                                }
                            }
                        }

                        // EndInit must come before locating the row, because containers are only
                        // generated after initialization ends.
                        this.DocumentListControl.EndInit();

                        // Focus is only restored when the row is still present and a column was
                        // current before the refresh.
                        if (itemToFocus != null && currentCellInfo.Column != null)
                        {
                            // GetRow may scroll and force a layout pass to realize a virtualized
                            // row, and it can still return null.
                            DataGridRow row = this.DocumentListControl.GetRow(this.DocumentListControl.Items.IndexOf(itemToFocus));
                            this.DocumentListControl.ScrollIntoView(itemToFocus);
                            // The column index is looked up again, so focus returns to the same
                            // column as well as the same row.
                            DataGridCell cell = this.DocumentListControl.GetCell(row, this.DocumentListControl.Columns.IndexOf(currentCellInfo.Column));
                            cell?.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(nameof(RefreshSource) + " in " + nameof(DocumentDisplay), ex);
                MessageBox.Show("Fehler beim Aktualisieren der Dokumentenliste: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the Source items
        /// </summary>
        /// <param name="newData">new Data</param>
        /// <returns>an enumerable</returns>
        private IEnumerable<DocumentViewDataRowSource> CreateItemsSource(IList<DocumentViewDataRowSource> newData)
        {
            // Each call wraps the list in a new provider and a new virtualizing collection, so
            // pages are fetched again from the start.
            _log.Info("CreateItemsSourceBegin");

            DocumentListProvider docProvider = new DocumentListProvider(newData);

            // Pages of 100 rows are fetched from the provider when needed instead of realizing the
            // whole list.
            var list = new VirtualizingCollection<DocumentViewDataRowSource>(docProvider, 100);
            _log.Info("CreateItemsSourceEnd");
            _log.Info("ListEnd");

            return list;
        }

        /// <summary>
        /// Updates the datasource in a collection-bound way
        /// </summary>
        /// <param name="newData">new Data</param>
        /// <param name="deleteOldEntries">if old entries should be deleted/cleared. default: true</param>
        public void UpdateSource(IList<DocumentViewDataRowSource> newData, bool deleteOldEntries = true)
        {
            _log.Debug(nameof(UpdateSource));
            try
            {
                // The selection is read before the collection is cleared, because clearing could
                // empty it.
                IList<string> selDocuments = this.GetSelectedDocuments();

                // With deleteOldEntries false, rows are appended to the public collection, and the
                // grid shows the whole collection.
                if (deleteOldEntries)
                {
                    this._documentsCollectionIntern.Clear();
                }

                if (newData != null)
                {
                    foreach (DocumentViewDataRowSource x in newData)
                    {
                        this._documentsCollectionIntern.Add(x);
                    }
                }

                lock (this.DocumentListControl)
                {
                    this.DocumentListControl.BeginInit();
                    // The grid is bound to a snapshot of the collection, so a null newData only
                    // keeps or clears the existing rows.
                    this.DocumentListControl.ItemsSource = CreateItemsSource(this._documentsCollectionIntern.ToList());

                    if (selDocuments != null && selDocuments.Count > 0)
                    {
                        foreach (object item in this.DocumentListControl.Items)
                        {
                            var dItem = item as DocumentViewDataRowSource;
                            if (dItem != null && selDocuments.Contains(dItem.DocumentId))
                            {
                                this.DocumentListControl.SelectedItems.Add(item);
                            }
                        }
                    }

                    this.DocumentListControl.EndInit();
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(nameof(UpdateSource) + " in " + nameof(DocumentDisplay), ex);
                MessageBox.Show("Fehler beim Update der Dokumentenliste: " + ex.Message);
            }
        }

        private bool MultiFilterPredicate(object row)
        {
            // Rows of any other type always pass, so they are never hidden.
            var rowItem = row as DocumentViewDataRowSource;
            if (rowItem == null)
            {
                return true;
            }

            bool status = true;

            // before other filer, check global deleted state
            if (_curfilter.applyStatus)
            {
                status &= (rowItem.Status == _curfilter.CStatus);
            }

            // Deleted rows are compared against the enum's numeric text, for example "3" for a
            // value of 3, since Status is a string. They stay visible only when the global deleted
            // flag is set, whatever the status filter says.
            if (rowItem.Status == ((int)DocumentStatus.Deleted).ToString("D"))
            {
                status &= _curfilter.applyGlobalDeletedStatus;
            }

            if (_curfilter.applyStep)
            {
                status &= (rowItem.ProcessingStep == _curfilter.CStep);
            }

            if (_curfilter.applyDocName)
            {
                // Both name matches ignore case using the current culture; StartsWith anchors the
                // match, while IndexOf matches anywhere.
                if (_curfilter.applySearchFromBegin)
                {
                    status &= rowItem.DocumentName.StartsWith(_curfilter.cDocName, StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    status &= (rowItem.DocumentName.IndexOf(_curfilter.cDocName, StringComparison.CurrentCultureIgnoreCase) > -1);
                }
            }

            if (_curfilter.applyTimestamp)
            {
                var datetimeToCompare = DateTime.Now;
                // Hours take precedence over days; when both are 0 the cutoff is now, so only rows
                // dated in the future pass.
                if (_curfilter.cTimestampDiffHour > 0)
                {
                    datetimeToCompare = DateTime.Now.Subtract(TimeSpan.FromHours(_curfilter.cTimestampDiffHour));
                }
                else if (_curfilter.cTimestampDiffDay > 0)
                {
                    datetimeToCompare = DateTime.Now.Subtract(TimeSpan.FromDays(_curfilter.cTimestampDiffDay));
                }

                // DateTime.Parse uses the current culture and throws on text it cannot parse; the
                // exception reaches the handler of the event that caused the refresh.
                status &= (DateTime.Parse(rowItem.InputDate) >= datetimeToCompare);
            }

            return status;
        }

        /// <summary>
        /// actually triggers the ViewCollection.Refresh().
        /// </summary>
        public void ApplyMultiFilter()
        {
            // -1 means keep the current step filter.
            ApplyMultiFilter(-1);
        }

        /// <summary>
        /// actually triggers the ViewCollection.Refresh().
        /// </summary>
        /// <param name="step">ProcessingStep</param>
        public void ApplyMultiFilter(int step)
        {
            _log.Debug(nameof(ApplyMultiFilter));
            if (step != -1)
            {
                _curfilter.CurrentStepFilter = step;
            }

            // The filter state is read from the controls before the predicate is assigned, so the
            // predicate sees the new values.
            _curfilter.RefreshFilter(this);

            lock (this.DocumentListControl)
            {
                // Assigning Filter makes the view re-evaluate every item, which also refreshes the
                // view.
                this.DocumentListControl.Items.Filter = this.MultiFilterPredicate;
            }
        }

        /// <summary>
        /// Resets the search filter.
        /// </summary>
        private void colStatusHeaderClearBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbxColStatusFilter.Items != null && this.cbxColStatusFilter.Items.Count > 0)
            {
                // Index 0 restores the default entry, and setting it raises SelectionChanged,
                // which applies the filter again.
                this.cbxColStatusFilter.SelectedIndex = 0;
            }
            else
            {
                this.cbxColStatusFilter.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Resets the search filter.
        /// </summary>
        private void colInputDateHeaderClearBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbxColInputDateFilter.Items != null && this.cbxColInputDateFilter.Items.Count > 0)
            {
                this.cbxColInputDateFilter.SelectedIndex = 0;
            }
            else
            {
                this.cbxColInputDateFilter.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Resets the search filter.
        /// </summary>
        private void colDocumentHeaderClearBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the text raises TextChanged, which applies the filter again.
            this.tbxColDocumentFilter.Text = "";
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cbxColInputDateFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cbxColInputDateFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.ApplyMultiFilter();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the tbxColDocumentFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void tbxColDocumentFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.ApplyMultiFilter();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cbxColStatusFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cbxColStatusFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.ApplyMultiFilter();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Handles the Click event of the cbxShowDeleted control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void cbxShowDeleted_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ApplyMultiFilter();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// clears the data load limit
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonLoadLimit_Click(object sender, RoutedEventArgs e)
        {
            this.tbxLoadOnly.Text = "0";
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <exception cref="System.ArgumentNullException">ex</exception>
        private void HandleException(Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            _log.Error(ex);

            // Under Visual Studio the error is only logged; elsewhere it also goes to the handler
            // resolved from the kernel.
            if (valreza.AF.Common.Tools.DebugTools.IsVisualStudio == false)
            {
                IExceptionHandler exceptionHandler = IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
                exceptionHandler.HandleException(ex);
            }
        }
    }
}
