/*
 * Shows one info string in the text block txtInfoDynamicText, kept as element 0 of an observable
 * collection that is also exposed through InfoDataCollection. RefreshSource overwrites that first
 * entry, while UpdateSource can clear the list and then appends to it. Both then copy element 0
 * into the text block, and they log any exception and report it in a message box.
 */
namespace valreza.Workflow.Admin.Overview
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows.Markup;

    using valreza.AF.Common.Logging;

    /// <summary>
    /// Interaction logic for InfoTrayDisplay.xaml
    /// </summary>
    public partial class InfoTrayDisplay : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(InfoTrayDisplay));

        public string InfoType { get; set; }

        /// <summary>
        /// Gets the info data.
        /// </summary>
        /// <value>The info data.</value>
        public ObservableCollection<string> InfoDataCollection
        {
            get { return this._infoDataIntern; }
        }

        private ObservableCollection<string> _infoDataIntern = new ObservableCollection<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoTrayDisplay" /> class.
        /// </summary>
        public InfoTrayDisplay()
        {
            InitializeComponent();
        }

        public override string ToString()
        {
            // XamlWriter.Save serializes the control's Content tree, so ToString returns XAML
            // markup, not the type name.
            string xamlData =
                XamlWriter.Save(this.Content);

            return xamlData;
        }

        /// <summary>
        /// Refreshes Datasource [NON Collection-bound]
        /// </summary>
        /// <param name="newData">The new data.</param>
        public void RefreshSource(string newData)
        {
            try
            {
                // A null or empty string leaves the stored entry unchanged, so the text block
                // shows the previous value again.
                if (!string.IsNullOrEmpty(newData))
                {
                    if (_infoDataIntern.Count == 0)
                    {
                        _infoDataIntern.Add(newData);
                    }
                    else
                    {
                        _infoDataIntern[0] = newData;
                    }
                }

                // If nothing was ever stored, indexing [0] throws ArgumentOutOfRangeException,
                // which the catch below logs and shows to the user.
                this.txtInfoDynamicText.Text = this.InfoDataCollection[0];
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(nameof(RefreshSource) + " in " + nameof(InfoTrayDisplay), ex);
                System.Windows.MessageBox.Show("Fehler beim Aktualisieren der Dokumentenstatistic: " + ex.Message);
            }
        }

        /// <summary>
        /// Updates the datasource in a collection-bound way
        /// </summary>
        /// <param name="newData">new Data</param>
        /// <param name="deleteOldEntries">if old entries should be deleted/cleared. default: true</param>
        public void UpdateSource(string newData, bool deleteOldEntries = true)
        {
            try
            {
                // With deleteOldEntries false, entries pile up, but only the first one is
                // displayed. For example, UpdateSource("A") followed by UpdateSource("B", false)
                // still shows "A".
                if (deleteOldEntries)
                {
                    this.InfoDataCollection.Clear();
                }

                if (!string.IsNullOrEmpty(newData))
                {
                    this._infoDataIntern.Add(newData);
                }

                // If the list was just cleared and newData is null or empty, [0] throws, and the
                // catch reports it.
                this.txtInfoDynamicText.Text = this.InfoDataCollection[0];
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(nameof(UpdateSource) + " in " + nameof(InfoTrayDisplay), ex);
                System.Windows.MessageBox.Show("Fehler beim Update der Dokumentenstatistic: " + ex.Message);
            }
        }
    }
}
