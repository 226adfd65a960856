/*
 * Shows workstation runtime data in a list and the current processing step statistic through the
 * control's DataContext. Both are held in observable collections, so bound views follow each
 * change. UpdateSource fills the collections and assigns them to the list and the DataContext.
 * RefreshSource merges updates in place by workstation Id and replaces the statistic only when its
 * step matches. A size handler keeps the first list column matched to the list width.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using valreza.AF.Common.Logging;
using valreza.Workflow.Admin.ObservationProxy;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// Interaction logic for WorkstationDisplay.xaml
    /// </summary>
    public partial class WorkstationDisplay : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkstationDisplay));

        public ObservableCollection<DocumentProcessingStatistic> ProcessingStepStatisticCollection
        {
            get
            {
                return _processingStepDataIntern;
            }
        }
        public ObservableCollection<WorkstationRuntimeData> WorkstationsRuntimeDataCollection
        {
            get
            {
                return _wsRuntimeDataIntern;
            }
        }

        /// <summary>
        /// The properties above return these same instances, so assigning a new collection to
        /// either field would leave the views bound by UpdateSource on the old one.
        /// </summary>
        public ObservableCollection<DocumentProcessingStatistic> _processingStepDataIntern = new ObservableCollection<DocumentProcessingStatistic>();
        public ObservableCollection<WorkstationRuntimeData> _wsRuntimeDataIntern = new ObservableCollection<WorkstationRuntimeData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkstationDisplay"/> class.
        /// </summary>
        public WorkstationDisplay()
        {
            InitializeComponent();
        }

        public void RefreshSource(List<WorkstationRuntimeData> newData, DocumentProcessingStatistic newStatistic)
        {
            // BeginInit and EndInit bracket the whole batch of changes; EndInit comes after the
            // catch, so it also runs when an update fails.
            this.BeginInit();
            try
            {
                if (newData != null)
                {
                    foreach (WorkstationRuntimeData t in newData)
                    {
                        // Entries are matched by Id: an existing entry is replaced at its index, a
                        // new one is appended, and entries missing from newData stay. Existing Ids
                        // 1,2 with newData 2,3 give 1, new 2, 3.
                        WorkstationRuntimeData r = _wsRuntimeDataIntern.Where(x => x.Id == t.Id).FirstOrDefault();
                        if (r == null)
                        {
                            _wsRuntimeDataIntern.Add(t); continue;
                        }
                        _wsRuntimeDataIntern[_wsRuntimeDataIntern.IndexOf(r)] = t;
                    }
                }

                if (newStatistic != null)
                {
                    // Step 2 hides the document count panel; Hidden keeps its layout space
                    // reserved.
                    if (newStatistic.CurrentStep == 2)
                    {
                        pnlDocumentCount.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        pnlDocumentCount.Visibility = Visibility.Visible;
                    }


                    // Only the first statistic entry is used, and a statistic for a different step
                    // from the stored one is ignored.
                    if (_processingStepDataIntern.Count == 0)
                        _processingStepDataIntern.Add(newStatistic);
                    else
                    {
                        if (_processingStepDataIntern[0].CurrentStep == newStatistic.CurrentStep)
                        {
                            _processingStepDataIntern[0] = newStatistic;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("RefreshSource in WorkstationDisplay", ex);
                // Errors here are shown to the user as well as logged.
                MessageBox.Show("Fehler beim Aktualisieren der Stationdaten: " + ex.Message);
            }
            this.EndInit();
        }

        public void UpdateSource(List<WorkstationRuntimeData> newData, DocumentProcessingStatistic newStatistic, bool deleteOldEntries = true)
        {
            try
            {
                // With deleteOldEntries false, items are appended without an Id check, so an Id
                // can appear twice and a second statistic follows the first.
                if (deleteOldEntries)
                {
                    _wsRuntimeDataIntern.Clear();
                    _processingStepDataIntern.Clear();
                }
                if (newData != null)
                {
                    foreach (WorkstationRuntimeData t in newData)
                    {
                        _wsRuntimeDataIntern.Add(t);
                    }
                }

                if (newStatistic != null)
                {
                    _processingStepDataIntern.Add(newStatistic);
                }

                lvwStations.ItemsSource = WorkstationsRuntimeDataCollection;
                this.DataContext = ProcessingStepStatisticCollection;
            }
            catch (Exception ex)
            {
                // Unlike RefreshSource, failures here are only logged.
                if (_log.IsErrorEnabled) _log.Error("UpdateSource in WorkstationDisplay", ex);
            }
        }



        public override string ToString()
        {
            string xaml = System.Windows.Markup.XamlWriter.Save(this.Content);
            return xaml;
        }

        private void StationVisualList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (lvwStations == null) return;
            try
            {
                GridView gv = lvwStations.View as GridView;
                if (gv == null) return;
                if (gv.Columns == null || gv.Columns.Count == 0) return;
                if (e.WidthChanged)
                {
                    // The first column follows the list width minus 10, so a width of 400 gives
                    // 390; other columns keep their widths.
                    gv.Columns[0].Width = e.NewSize.Width - 10;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("StationVisualList_SizeChanged in WorkstationDisplay", ex);
            }
        }
    }
}
