/*
 * Runs a modal dialog that splits one posting line. Public properties bring in the received gross
 * and net amounts and the tax, account, cost centre, cost object and project rows, and carry the
 * edited values back out. Gross and net stay consistent because each box's TextChanged handler
 * records which box was edited last and rewrites the other box from the tax rate. An event
 * controller suppresses the re-entrant TextChanged that this rewrite raises. The rate comes from
 * the selected tax row, or, without one, from the ratio of the received amounts. Lookup rows are
 * chosen in a database search dialog, and ColumnSettings decides which layout rows are shown.
 */
namespace valreza.Completion.Tax.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Tools;
    using valreza.AF.Presentation;
    using valreza.AF.Presentation.Forms;
    using valreza.AF.Presentation.ShortCuts;

    using valreza.CaptureThis.Common.Recognition;

    using valreza.CompletionV2.WinForm.Base;
    using valreza.CompletionV2.WinForm.Base.Layout;
    using valreza.CompletionV2.WinForm.BaseControls;
    using valreza.CompletionV2.WinForm.Controls;
    using valreza.CompletionV2.Services;
    using valreza.Completion.Tax.Common;
    using valreza.Learning.Core.Services;
    using valreza.Learning.Core.IServices.Completion;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

    using valreza.Translation;
    using valreza.Translation.Service;

    using DevExpress.XtraEditors;

    using Ninject;
    using DatabaseSearchCacheHelper = valreza.CompletionV2.Services.DatabaseSearchCacheHelper;

    /// <summary>
    /// Dialog zum Splitten einer Buchung.
    /// </summary>
    public class SplittValueForm : XtraForm
    {
        /// <summary>
        /// The _received brutto value.
        /// </summary>
        private decimal? _receivedBruttoValue;

        /// <summary>
        /// The _received netto value.
        /// </summary>
        private decimal? _receivedNettoValue;

        /// <summary>
        /// The _cost centre row.
        /// </summary>
        private IValueRow _costCentreRow;

        /// <summary>
        /// The _cost object row.
        /// </summary>
        private IValueRow _costObjectRow;

        /// <summary>
        /// The _posting account row.
        /// </summary>
        private IValueRow _postingAccountRow;

        /// <summary>
        /// The _tax rate key row.
        /// </summary>
        private IValueRow _taxRateKeyRow;

        /// <summary>
        /// The _project row.
        /// </summary>
        private IValueRow _projectRow;

        /// <summary>
        /// The _event controller.
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// The _column settings.
        /// </summary>
        private ColumnSettings _columnSettings;

        /// <summary>
        /// The _last modified.
        /// </summary>
        private LastModifiedValue _lastModified = LastModifiedValue.Brutto;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplittValueForm"/> class.
        /// </summary>
        public SplittValueForm()
        {
            // Designer setup runs first so every control exists before translation and display
            // names touch them; the designer wires both TextChanged handlers but writes no text
            // into the amount boxes, so neither fires before the event controller below exists.
            this.InitializeComponent();
            // Translation and display-name lookup resolve services through the kernel and the
            // completion session, so both are skipped in the designer and when DebugTools reports
            // a Visual Studio host.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                // Translate runs before SetDisplayNames, so the doctype display names overwrite
                // the translated text of the eight field labels; only the two buttons and the
                // window title keep their translation.
                this.Translate();
                this.SetDisplayNames();
            }

            // Key preview lets HandleKeyDown see key presses before the focused text box does.
            this.KeyPreview = true;

            this.KeyDown += this.HandleKeyDown; 

            // Eventcontroller wird benötigt um auf das Event TextChanged bzw. TextBox1_TextChanged zu reagieren
            this._eventController = new EventController(this, string.Empty);
        }

        /// <summary>
        /// Die zuletzt geaenderten Werte.
        /// </summary>
        private enum LastModifiedValue
        {
            /// <summary>
            /// The field using this enum starts at Brutto, so until the net box raises TextChanged
            /// the amount getters treat gross as the source value.
            /// </summary>
            Unknown = 0,
            Brutto = 1,
            Netto = 2
        }

        /// <summary>
        /// The translate.
        /// </summary>
        private void Translate()
        {
            // The service is resolved from the IoC kernel on each call; controls are passed in as
            // they are, and only the window title goes through an explicit translation key with
            // the designer text as second argument.
            var translationService = Kernel.Instance.Get<ITranslationService>();
            translationService.Translate(this.okButton);
            translationService.Translate(this.cancelButton);
            translationService.Translate(this.postingTextLabel);
            translationService.Translate(this.projectLabel);
            translationService.Translate(this.costCentreLabel);
            translationService.Translate(this.costObjectLabel);
            translationService.Translate(this.postingAccountLabel);
            translationService.Translate(this.taxRateKeyLabel);
            translationService.Translate(this.netValueLabel);
            translationService.Translate(this.grossValueLabel);
            this.Text = translationService.Translate(TranslationKeys.Form_Buchung_splitten, this.Text);
        }

        /// <summary>
        /// The handle key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Eingabe unterdrücken, wenn es sich um einen Buchstabe handelt
            if (KeyNotUsedByForm(e.KeyCode))
            {
                // Keys the form doesn't handle are offered to the global shortcut list
                // first. Since KeyPreview is set, this runs before the focused control.
                var shortCutController = Kernel.Instance.Get<IShortCutList>();
                // Handle reports whether a shortcut consumed the key; only then is the key marked
                // handled so the focused box does not also receive it, and focus returns to the
                // form itself.
                if (shortCutController.Handle(e, this))
                {
                    e.Handled = true;
                    this.Focus();
                }
            }
        }

        /// <summary>
        /// The set display names.
        /// </summary>
        private void SetDisplayNames()
        {
            // Each label takes the doctype display name for the field's internal name, or shows
            // the internal name itself, such as PostingGross, when the completion service returns
            // no setting.
            this.grossValueLabel.Text = GetDisplayName("PostingGross");
            this.netValueLabel.Text = GetDisplayName("PostingNet");
            this.taxRateKeyLabel.Text = GetDisplayName("TaxRateKey");
            this.postingAccountLabel.Text = GetDisplayName("PostingAccount");
            this.costCentreLabel.Text = GetDisplayName("CostCentre");
            this.costObjectLabel.Text = GetDisplayName("CostObject");
            this.projectLabel.Text = GetDisplayName("Project");
            this.postingTextLabel.Text = GetDisplayName("PostingText");
        }

        /// <summary>
        /// The set row size.
        /// </summary>
        /// <param name="control4RowToHide">
        /// The control 4 row to hide.
        /// </param>
        /// <param name="height">
        /// The height.
        /// </param>
        private void SetRowSize(Control control4RowToHide, int height)
        {
            // Rows are found through the control placed in them, so a null control cannot identify
            // a row.
            if (control4RowToHide == null)
            {
                throw new ArgumentNullException("control4RowToHide");
            }

            // A negative row means the control has no row position in the table, and then no style
            // is changed.
            var row = this.tableLayoutPanel1.GetRow(control4RowToHide);
            if (row >= 0)
            {
                // The size type is forced to Absolute so a height of 0 really collapses the row;
                // HandleKey reads this same height to skip collapsed rows during Enter navigation.
                var rowStyle = this.tableLayoutPanel1.RowStyles[row];
                rowStyle.Height = height;
                rowStyle.SizeType = SizeType.Absolute;
            }
        }

        /// <summary>
        /// The get display name.
        /// </summary>
        /// <param name="internalNameOfField">
        /// The internal name of field.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string GetDisplayName(string internalNameOfField)
        {
            ICompletionService service = CompletionSession.Instance.CompletionService;
            DoctypeDisplaySetting doctypeDisplaySettingForField = service.GetDoctypeDisplaySettingForField(internalNameOfField);
            if (doctypeDisplaySettingForField != null)
            {
                string displayName = doctypeDisplaySettingForField.DisplayName;
                return displayName;
            }

            return internalNameOfField;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the brutto umsatz.
        /// </summary>
        public decimal? BruttoUmsatz
        {
            get
            {
                // Reading this property has side effects: depending on which box is focused or was
                // edited last, it parses one box and rewrites the other. When gross is the source,
                // the gross text is parsed and rounded, and BerechneNetto rewrites the net box.
                // When net is the source, BerechneBrutto rewrites the gross box and supplies the
                // result.
                decimal? actualBruttoValue = null;

                // Wenn Brutto editiert wurde, dann Brutto-Wert mit dem aktuell eingegebenen Wert fuellen
                if (this.bruttoTextBox.Focused || this._lastModified == LastModifiedValue.Brutto)
                {
                    // Example: gross text 119 with a 19 percent rate yields 119, and BerechneNetto
                    // writes 100.00 into the net box.
                    actualBruttoValue = this.bruttoTextBox.SolveText(this.errorProvider1).Round(2);
                    if (actualBruttoValue.HasValue)
                    {
                        // Berechne den neuen Werte
                        BerechneNetto(actualBruttoValue);
                    }
                }

                // This block runs after the gross block, so when both conditions hold (gross
                // focused but net last edited, or the reverse) the value derived from net wins.
                if (this.nettoTextBox.Focused || this._lastModified == LastModifiedValue.Netto)
                {
                    actualBruttoValue = this.BerechneBrutto(this.NettoUmsatz);
                }

                // On the gross path, null means the text did not parse; on the net path, null also
                // results when no tax rate is available.
                return actualBruttoValue;
            }

            set
            {
                // The received gross stays as the reference for the tax-rate fallback in
                // GetSteuersatzValue and for the upper limit checked in okButton_Click.
                this._receivedBruttoValue = value;
                // Writing Text raises bruttoTextBox_TextChanged when the text changes; unless
                // events are disabled, that marks gross as last modified and recalculates net. A
                // null value writes an empty string.
                this.bruttoTextBox.Text = value.HasValue ? value.Value.ToString("0.00") : string.Empty;
            }
        }

        /// <summary>
        /// Gets the netto umsatz text.
        /// </summary>
        public string NettoUmsatzText
        {
            get
            {
                // Returns the raw net text with no parsing or recalculation, unlike NettoUmsatz.
                return this.nettoTextBox.Text;
            }
        }

        /// <summary>
        /// Gets or sets the netto umsatz.
        /// </summary>
        public decimal? NettoUmsatz
        {
            get
            {
                // Mirror of BruttoUmsatz: with gross as source it returns the net computed from
                // BruttoUmsatz, and with net as source it parses the net box and lets
                // BerechneBrutto rewrite gross. Unlike the gross path, the parsed net is returned
                // without rounding.
                decimal? actualNettoValue = null;

                // Wenn Brutto fokussiert oder zuletzt geaendert wurde, dann muss der Wert im Netto-Feld aktualisiert werden
                // (die Berechnung laeuft dann im Brutto-Feld.
                if (this.bruttoTextBox.Focused || this._lastModified == LastModifiedValue.Brutto)
                {
                    // BruttoUmsatz already writes the net box, and BerechneNetto then writes it
                    // again from the returned gross; with gross 119 at 19 percent both writes give
                    // 100.00.
                    actualNettoValue = this.BerechneNetto(this.BruttoUmsatz);
                }

                // Wenn Netto fokussiert oder zuletzt geaendert wurde, dann den aktuellen Wert holen
                if (this.nettoTextBox.Focused || this._lastModified == LastModifiedValue.Netto)
                {
                    // A null parse result skips the gross recalculation, so the gross box keeps
                    // its previous text.
                    actualNettoValue = this.nettoTextBox.SolveText(this.errorProvider1);
                    if (actualNettoValue.HasValue)
                    {
                        // Berechne den neuen Werte
                        this.BerechneBrutto(actualNettoValue);
                    }
                }

                // The later block wins when both conditions hold, so a value derived from net
                // overrides the one derived from gross.
                return actualNettoValue;
            }

            set
            {
                // The received net is used only together with the received gross, to derive the
                // tax rate when no tax row is set.
                this._receivedNettoValue = value;
                // As with the gross setter, a changed text raises nettoTextBox_TextChanged, which
                // marks net as last modified and recomputes gross while events are enabled.
                this.nettoTextBox.Text = value.HasValue ? value.Value.ToString("0.00") : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the cost object row.
        /// </summary>
        public IValueRow CostObjectRow
        {
            get
            {
                return this._costObjectRow;
            }

            set
            {
                this._costObjectRow = value;
                // Setting null empties the box; backspace in the box uses this to remove the
                // selection.
                this.costObjectTextbox.Text = this._costObjectRow != null ? this._costObjectRow.DisplayValue : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the cost centre row.
        /// </summary>
        public IValueRow CostCentreRow
        {
            get
            {
                return this._costCentreRow;
            }

            set
            {
                this._costCentreRow = value;
                // The box shows the row's DisplayValue, while SelectValueRow seeds the search
                // dialog with the row's Key.
                this.costCentreTextBox.Text = this._costCentreRow != null ? this._costCentreRow.DisplayValue : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the project row.
        /// </summary>
        public IValueRow ProjectRow
        {
            get
            {
                return this._projectRow;
            }

            set
            {
                this._projectRow = value;
                this.projectTextBox.Text = this._projectRow != null ? this._projectRow.DisplayValue : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the tax rate key row.
        /// </summary>
        public IValueRow TaxRateKeyRow
        {
            get
            {
                return this._taxRateKeyRow;
            }

            set
            {
                this._taxRateKeyRow = value;
                // The tax row feeds GetSteuersatzValue, so a new key changes the rate used in both
                // calculation directions.
                this.umsatzsteuerTextBox.Text = this._taxRateKeyRow != null ? this._taxRateKeyRow.DisplayValue : string.Empty;

                // Berechnung durchfuhren ohne Einfluss auf das erste editierte Feld
                decimal? newNettoValue = this.NettoUmsatz;
            }
        }

        /// <summary>
        /// Gets or sets the posting account row.
        /// </summary>
        public IValueRow PostingAccountRow
        {
            get
            {
                return this._postingAccountRow;
            }

            set
            {
                this._postingAccountRow = value;
                // The account's Key is passed to the tax-rate lookup, so changing the account can
                // change the rate as well.
                this.kontoTextBox.Text = this._postingAccountRow != null ? this._postingAccountRow.DisplayValue : string.Empty;

                // Berechnung durchfuhren ohne Einfluss auf das erste editierte Feld
                decimal? newNettoValue = this.NettoUmsatz;
            }
        }

        /// <summary>
        /// Gets or sets the buchungstext.
        /// </summary>
        public string Buchungstext
        {
            get
            {
                return this.buchungstextTextBox.Text;
            }

            set
            {
                this.buchungstextTextBox.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the column settings.
        /// </summary>
        public ColumnSettings ColumnSettings
        {
            get
            {
                return this._columnSettings;
            }

            set
            {
                // Returning on the same reference means that assigning the same settings object
                // again does not reapply visibility.
                if (this._columnSettings == value)
                {
                    return;
                }

                this._columnSettings = value;

                // In the designer or a Visual Studio host the settings are stored, but no row
                // visibility is applied.
                if (this.DesignMode || DebugTools.IsVisualStudio)
                {
                    return;
                }

                // A null settings object is stored but leaves the current row visibility as it is.
                if (this._columnSettings == null)
                {
                    return;
                }

                // A row is hidden when its column is missing from the settings. The gross, net and
                // tax-rate rows are not handled here and keep their designer heights.
                this.SetVisiblility(this._columnSettings.BuchungskontoColumn == null, this.kontoTextBox);
                this.SetVisiblility(this._columnSettings.CostCentreColumn == null, this.costCentreTextBox);
                this.SetVisiblility(this._columnSettings.CostObjectColumn == null, this.costObjectTextbox);
                this.SetVisiblility(this._columnSettings.ProjectColumn == null, this.projectTextBox);
                this.SetVisiblility(this._columnSettings.BuchungstextColumn == null, this.buchungstextTextBox);
            }
        }

        /// <summary>
        /// The set visiblility.
        /// </summary>
        /// <param name="hide">
        /// The hide.
        /// </param>
        /// <param name="refenceControl">
        /// The refence control.
        /// </param>
        private void SetVisiblility(bool hide, Control refenceControl)
        {
            if (refenceControl == null)
            {
                throw new ArgumentNullException("refenceControl");
            }

            // Hiding collapses the row to 0 and disables the box, so tab order and Enter
            // navigation skip it; showing restores the 30-pixel height the designer gives every
            // field row.
            if (hide)
            {
                this.SetRowSize(refenceControl, 0);
                refenceControl.Enabled = false;
                refenceControl.Visible = false;
            }
            else
            {
                this.SetRowSize(refenceControl, 30);
                refenceControl.Enabled = true;
                refenceControl.Visible = true;
            }
        }

        #endregion Properties

        /// <summary>
        /// The ok button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                var translationService = Kernel.Instance.Get<ITranslationService>();

                // Gross is read before net, and each getter may rewrite the other box, so both
                // compared values are derived from whichever box is currently the source.
                var actualBrutto = this.BruttoUmsatz;
                var actualNetto = this.NettoUmsatz;
                // This is a lifted comparison, so if either amount is null the check is false and
                // falls through. Example: net 120 against gross 119 shows the error and puts focus
                // back on net.
                if (actualNetto > actualBrutto)
                {
                    MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Netto_größer_Brutto), translationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.nettoTextBox.Focus();
                }
                else if (actualBrutto >= this._receivedBruttoValue)
                {
                    // Reached when the entered gross is not below the received gross, for example
                    // received 119 with 119 or 150 entered. The message shows the entered value
                    // first and then the received one, through {1}=>{0}.
                    string message = string.Format(translationService.Translate(TranslationKeys.Brutto_kleiner_geteilte_Zeile) + " ( " + translationService.Translate(TranslationKeys.Aktuell) + ": {1}=>{0})", this._receivedBruttoValue, actualBrutto);
                    MessageBoxAdapter.Show(message, translationService.Translate(TranslationKeys.Achtung), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.bruttoTextBox.Focus();
                }
                else
                {
                    // Also reached when an amount or the received gross is null, because lifted
                    // comparisons with null are false.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                // Exceptions go to the kernel's exception handler, and the dialog stays open.
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The splitted value form_ load.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SplittValueForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.nettoTextBox.Focus();
                // Read for its side effect: once the caller's values are set, the getter
                // recomputes one amount box from the other with the current rate.
                decimal? neu = this.NettoUmsatz;
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The cancel button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The change konto button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void changeKontoButton_Click(object sender, EventArgs e)
        {
            // The clicked control is passed as the anchor from which Enter navigation continues
            // after a successful search.
            this.ChangeKonto(sender as Control);
        }

        /// <summary>
        /// The umsatzsteuer button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void umsatzsteuerButton_Click(object sender, EventArgs e)
        {
            this.ChangeTaxRate(sender as Control);
        }

        /// <summary>
        /// The change cost centre.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void ChangeCostCentre(Control senderControl, string searchText = "")
        {
            try
            {
                // The current row is passed so the search opens on it with its Key as search text.
                // When the settings have no cost-centre column, SelectValueRow returns null and
                // this clears the row.
                this.CostCentreRow = this.SelectValueRow(senderControl, searchText, this.CostCentreRow, this.ColumnSettings.CostCentreColumn);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The change cost object.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void ChangeCostObject(Control senderControl, string searchText = "")
        {
            try
            {
                this.CostObjectRow = this.SelectValueRow(senderControl, searchText, this.CostObjectRow, this.ColumnSettings.CostObjectColumn);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The change konto.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void ChangeKonto(Control senderControl, string searchText = "")
        {
            try
            {
                // Assigning through the property also recomputes the amounts, because the account
                // key feeds the tax-rate lookup.
                this.PostingAccountRow = this.SelectValueRow(senderControl, searchText, this.PostingAccountRow, this.ColumnSettings.BuchungskontoColumn);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The change tax rate.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void ChangeTaxRate(Control senderControl, string searchText = "")
        {
            try
            {
                // Assigning through the property recomputes the amounts with the new rate; without
                // a SteuersatzKeyColumn the row is cleared, and the rate falls back to the ratio
                // of the received amounts.
                this.TaxRateKeyRow = this.SelectValueRow(senderControl, searchText, this.TaxRateKeyRow, this.ColumnSettings.SteuersatzKeyColumn);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The change project.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        private void ChangeProject(Control senderControl, string searchText = "")
        {
            try
            {
                this.ProjectRow = this.SelectValueRow(senderControl, searchText, this.ProjectRow, this.ColumnSettings.ProjectColumn);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
        }

        /// <summary>
        /// The select value row.
        /// </summary>
        /// <param name="senderControl">
        /// The sender control.
        /// </param>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        /// <param name="valueRow">
        /// The value row.
        /// </param>
        /// <param name="field">
        /// The field.
        /// </param>
        /// <returns>
        /// The <see cref="IValueRow"/>.
        /// </returns>
        private IValueRow SelectValueRow(Control senderControl, string searchText, IValueRow valueRow, Field field)
        {
            // With no column there is nothing to search, and null is returned, so the caller's
            // property is cleared rather than kept.
            if (field == null)
            {
                return null;
            }

            try
            {
                // The list starts with the session's client and is passed by ref, so the helper
                // may replace it; the search form then receives the list as the helper left it.
                var localClientIds = new List<int> { CompletionSession.Instance.ClientId };
                var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
                IDatabaseSearchCacheList cache = databaseSearchCacheHelper.GetDatabaseSearchCache(field, ref localClientIds, CompletionSession.Instance.ChosenProfile.Id);

                // The search form is disposed when the using block ends, after ShowDialog has
                // returned and ValueListItem has been read.
                using (var databaseSearchForm = DatabaseSearchFormWithGrid.Create(cache, localClientIds, CompletionSession.Instance.Viewer, null, false))
                {
                    databaseSearchForm.SetFormPosition();
                    databaseSearchForm.ValueListItem = valueRow;

                    // An explicit search text, such as the character typed into a lookup box,
                    // takes precedence over the current row's Key.
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        databaseSearchForm.SearchText = searchText;
                    }
                    else if (databaseSearchForm.ValueListItem != null)
                    {
                        databaseSearchForm.SearchText = databaseSearchForm.ValueListItem.Key;
                    }

                    // Only an OK result replaces the row; cancelling returns the row that was
                    // passed in.
                    if (databaseSearchForm.ShowDialog() == DialogResult.OK)
                    {
                        valueRow = databaseSearchForm.ValueListItem;
                        // A synthetic Enter is passed to HandleKey so focus moves on to the next
                        // field, as if the user had confirmed with Enter.
                        var e = new KeyPressEventArgs('\r');
                        this.HandleKey(e, senderControl); // handle Key Received From Search
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are handled here and do not reach the Change methods; the returned row is
                // whichever one was held when the failure happened.
                this.HandleException(exc);
            }

            return valueRow;
        }

        /// <summary>
        /// The netto umsatz netto umsatz textbox_ text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void nettoTextBox_TextChanged(object sender, EventArgs e)
        {
            // Nur Verarbeiten wenn gewünscht.
            if (!this._eventController.AreEventsEnabled)
            {
                // This return is taken when the gross handler writes the net box while it has
                // events disabled, which keeps the recalculation from bouncing back and forth.
                return;
            }

            // Events are disabled before _lastModified is written and NettoUmsatz is read, because
            // both the getter and BerechneBrutto write the gross box. The finally block re-enables
            // events even if parsing throws. Example: typing 100 with a 19 percent rate writes
            // 119.00 into gross.
            try
            {
                // Deaktivieren der Ereignisse
                this._eventController.DisableEvents();

                // Markierung dass wir zuletzt Netto editiert hatten
                this._lastModified = LastModifiedValue.Netto;

                // Netto lesen
                var nettoUmsatz = this.NettoUmsatz;

                // Neues Brutto rechener
                this.BerechneBrutto(nettoUmsatz);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
            finally
            {
                // Ereignisbehandlung wird eingeschalten
                this._eventController.EnableEvents();
            }
        }

        /// <summary>
        /// The brutto textbox_ text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bruttoTextBox_TextChanged(object sender, EventArgs e)
        {
            // Nur Verarbeiten wenn gewünscht.
            if (!this._eventController.AreEventsEnabled)
            {
                // Taken when the net handler writes the gross box during its own recalculation.
                return;
            }

            // Same sequence as the net handler, in the other direction: 119 typed into gross at 19
            // percent writes 100.00 into net. An unparsable gross text passes null to
            // BerechneNetto, which empties the net box.
            try
            {
                // Deaktivieren der Ereignisse
                this._eventController.DisableEvents();

                // Markierung dass wir zuletzt Brutto editiert hatten
                this._lastModified = LastModifiedValue.Brutto;

                // Brutto-Wert lesen
                var bruttoUmsatz = this.BruttoUmsatz;

                // Neues Netto rechner
                this.BerechneNetto(bruttoUmsatz);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }
            finally
            {
                // Ereignisbehandlung wird eingeschalten
                this._eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Brutto anhand des Netto berechnen
        /// </summary>
        /// <param name="nettoUmsatz">
        /// The netto Umsatz.
        /// </param>
        /// <returns>
        /// Brutto Wert
        /// </returns>
        private decimal? BerechneBrutto(decimal? nettoUmsatz)
        {
            // The rate is a percentage: gross = net × (rate / 100 + 1). Dividing the nullable
            // decimal by the int constant is decimal division, so 19 / 100 gives 0.19, not 0.
            const int HUNDERT = 100;
            const int EINZ = 1;

            var fromORC = this.GetSteuersatzValue();

            decimal? berechnetBruttoValue = null;
            // Example: net 100.00 at 19 gives 100 × 1.19 = 119.00, and at 7 gives 107.00. A null
            // net or a null rate yields null.
            if (nettoUmsatz.HasValue && fromORC.HasValue)
            {
                berechnetBruttoValue = nettoUmsatz * (fromORC / HUNDERT + EINZ);

                // runden auf zwei Nachkommastellen
                berechnetBruttoValue = berechnetBruttoValue.Round(2);
            }

            // The gross box is always rewritten and is emptied when nothing could be computed;
            // this write raises bruttoTextBox_TextChanged unless a handler disabled events first.
            this.bruttoTextBox.Text = berechnetBruttoValue.HasValue ? berechnetBruttoValue.Value.ToString("0.00") : string.Empty;
            return berechnetBruttoValue;
        }

        /// <summary>
        /// Netto anhand des Brutto berechnen
        /// </summary>
        /// <param name="bruttoUmsatz">
        /// The brutto Umsatz.
        /// </param>
        /// <returns>
        /// Netto Wert
        /// </returns>
        private decimal? BerechneNetto(decimal? bruttoUmsatz)
        {
            const int HUNDERT = 100;
            const int EINZ = 1;

            // MWST für die Buchungszeile holen
            var fromOrc = this.GetSteuersatzValue();

            decimal? berechnetNettoValue = null;
            // Example: gross 100.00 at 19 gives 100 / 1.19 = 84.0336…, rounded to 84.03. The
            // two-place rounding in both directions means a round trip can move by a cent: gross
            // 0.03 gives net 0.03, which maps back to gross 0.04.
            if (fromOrc.HasValue && bruttoUmsatz.HasValue)
            {
                // Netto = Brutto/((MWST/100)+1)
                berechnetNettoValue = bruttoUmsatz / ((fromOrc / HUNDERT) + EINZ);

                // runden auf zwei Nachkommastellen
                berechnetNettoValue = berechnetNettoValue.Round(2);
            }

            // Rewritten even when the result is null, which empties the net box; raises
            // nettoTextBox_TextChanged unless events are disabled.
            this.nettoTextBox.Text = berechnetNettoValue.HasValue ? berechnetNettoValue.Value.ToString("0.00") : string.Empty;
            return berechnetNettoValue;
        }

        /// <summary>
        /// The get steuersatz value.
        /// </summary>
        /// <returns>
        /// The <see cref="decimal?"/>.
        /// </returns>
        private decimal? GetSteuersatzValue()
        {
            const int EINZ = 1;

            // Builds the three inputs for CompletionDataGridView.GetTaxRateValue: the rate as
            // text, the tax key and the posting-account key. Without a tax row the key stays null
            // and the rate text is derived from the received amounts.
            string steuersatzValue = null;
            string steuersatzkey = null;
            string taxAccount = null;

            if (TaxRateKeyRow != null)
            {
                // A tax row whose Value is null passes an empty rate string together with its Key.
                steuersatzValue = TaxRateKeyRow.Value?.ToString() ?? string.Empty;
                steuersatzkey = TaxRateKeyRow.Key;
            }
            else
            {
                // Example: received gross 119 and net 100 give (1.19 − 1) × 100 = 19.00, passed as
                // 19.00 formatted with the current culture. If either received amount is null the
                // rate is null, and an empty string is passed.
                decimal? calculatedTaxRate = ((this._receivedBruttoValue / this._receivedNettoValue) - EINZ) * 100.0m;
                calculatedTaxRate = calculatedTaxRate.Round(2);
                steuersatzValue = calculatedTaxRate.HasValue ? calculatedTaxRate.Value.ToString("0.00") : string.Empty;
            }

            if (PostingAccountRow != null)
            {
                // Without an account row, taxAccount stays null.
                taxAccount = PostingAccountRow.Key;
            }

            // The out value is discarded; only the returned rate, a percentage or null, is used by
            // both calculations.
            var fromOrc = CompletionDataGridView.GetTaxRateValue(steuersatzValue, steuersatzkey, taxAccount, out _);

            return fromOrc;
        }

        /// <summary>
        /// The handle key.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        /// <param name="currentControl">
        /// The current control.
        /// </param>
        private void HandleKey(KeyPressEventArgs e, Control currentControl)
        {
            // Only Enter and Escape are acted on; any other character is left unhandled, so the
            // boxes still receive normal typing.
            if (e.KeyChar == '\r' || e.KeyChar == '\r')
            {
                // Enter on the OK button sets the OK result and closes the form.
                if (currentControl == this.okButton)
                {
                    this.DialogResult = DialogResult.OK;
                    e.Handled = true;
                    this.Close();
                }

                // Text boxes in the table layout navigate by row; controls elsewhere, such as the
                // OK button in its bottom panel, use the form's tab order.
                if (currentControl.Parent is TableLayoutPanel)
                {
                    var tableLayout = currentControl.Parent as TableLayoutPanel;

                    // Search for next enabled control in layout 
                    int row = tableLayout.GetRow(currentControl);
                    
                    // Candidates are visible, enabled TextBox controls in a later row whose height
                    // is above 0, ordered by TabIndex; read-only lookup boxes count too. Example:
                    // from the net box in row 1, the tax box in row 2 is chosen; from the tax box
                    // with rows 3 to 5 collapsed, the posting-text box in row 6 is chosen.
                    var nextControl = tableLayout.Controls.Cast<Control>()
                        .Where(
                            c =>
                                {
                                    if (!c.Visible)
                                        return false;

                                    if (!c.Enabled)
                                        return false;
                    
                                    if (!(c is TextBox))
                                        return false;
                    
                                    int rowOfControl = tableLayout.GetRow(c);
                                    if (rowOfControl <= row)
                                        return false;
                    
                                    if (tableLayout.RowStyles[rowOfControl].Height<=0)
                                        return false;

                                    return true;
                                })
                        .OrderBy(c => c.TabIndex);

                    var nextControlOnLayout = nextControl.FirstOrDefault();
                    // Past the last field, focus goes to OK, so a second Enter arrives through
                    // okButton_KeyDown and accepts.
                    if (nextControlOnLayout != null)
                    {
                        nextControlOnLayout.Select();
                    }
                    else
                    {
                        // no other control so use standard ( this may ber the OK-Button )
                        this.okButton.Select();
                    }
                }
                else
                {
                    // Moves forward through tab stops only, without descending into nested
                    // containers, and wraps at the end.
                    this.SelectNextControl(currentControl, true, true, false, true);
                }


                // Enter is marked handled on every path through this branch, so the key goes no
                // further.
                e.Handled = true;
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                // Escape cancels from any box that routes here, and from the OK button through
                // okButton_KeyDown.
                this.DialogResult = DialogResult.Cancel;
                e.Handled = true;
                this.Close();
            }
        }

        /// <summary>
        /// The ok button_ key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void okButton_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys.Return and Keys.Escape have the codes 13 and 27, the same as the
            // carriage-return and Escape characters, so casting KeyCode lets HandleKey treat these
            // key-downs like key presses.
            this.HandleKey(new KeyPressEventArgs((char)e.KeyCode), sender as Control);
        }

        /// <summary>
        /// The umsatzsteuer textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void umsatzsteuerTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The typed character is cast to Keys: backspace (8) becomes Keys.Back and Enter (13)
            // becomes Keys.Return, so those reach the later branches. Any other character, for
            // example 1, opens the tax-rate search with that character as search text.
            var key = (Keys)e.KeyChar;
            if (KeyNotUsedByForm(key))
            {
                this.ChangeTaxRate(sender as Control, e.KeyChar.ToString());
            }
            else if (key == Keys.Back)
            {
                // Backspace removes the tax row, which empties the box and recomputes the amounts
                // with the rate from the received-amount ratio.
                this.TaxRateKeyRow = null;
            }
            else
            {
                this.HandleKey(e, sender as Control);
            }
        }

        /// <summary>
        /// The konto textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void kontoTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            var key = (Keys)e.KeyChar;
            if (KeyNotUsedByForm(key))
            {
                // Typing into the read-only account box starts an account search seeded with the
                // typed character.
                this.ChangeKonto(sender as Control, e.KeyChar.ToString());
            }
            else if (key == Keys.Back)
            {
                // Clearing the account also triggers a recalculation, because the account key is
                // an input to the tax-rate lookup.
                this.PostingAccountRow = null;
            }
            else
            {
                this.HandleKey(e, sender as Control);
            }
        }

        /// <summary>
        /// The cost centre textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void costCentreTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            var key = (Keys)e.KeyChar;
            if (KeyNotUsedByForm(key))
            {
                this.ChangeCostCentre(sender as Control, e.KeyChar.ToString());
            }
            else if (key == Keys.Back)
            {
                // Clearing the cost centre causes no amount recalculation, since its setter only
                // updates the box.
                this.CostCentreRow = null;
            }
            else
            {
                this.HandleKey(e, sender as Control);
            }
        }

        /// <summary>
        /// The project textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void projectTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            var key = (Keys)e.KeyChar;
            if (KeyNotUsedByForm(key))
            {
                this.ChangeProject(sender as Control, e.KeyChar.ToString());
            }
            else if (key == Keys.Back)
            {
                this.ProjectRow = null;
            }
            else
            {
                this.HandleKey(e, sender as Control);
            }
        }

        /// <summary>
        /// The cost object textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void costObjectTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            var key = (Keys)e.KeyChar;
            if (KeyNotUsedByForm(key))
            {
                this.ChangeCostObject(sender as Control, e.KeyChar.ToString());
            }
            else if (key == Keys.Back)
            {
                this.CostObjectRow = null;
            }
            else
            {
                this.HandleKey(e, sender as Control);
            }
        }

        /// <summary>
        /// The netto textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void nettoTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The amount boxes route only Enter and Escape; other characters are left to the text
            // box.
            this.HandleKey(e, sender as Control);
        }

        /// <summary>
        /// The brutto textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bruttoTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.HandleKey(e, sender as Control);
        }

        /// <summary>
        /// The buchungstext textbox_ key press.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void buchungstextTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.HandleKey(e, sender as Control);
        }

        /// <summary>
        /// The key not used by form.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool KeyNotUsedByForm(Keys key)
        {
            // Returns false for the keys the form acts on itself (backspace, delete, Enter, Escape
            // and Shift) and true for everything else. Example: the character 1 cast to Keys is
            // 49, which is not listed, so it counts as unused and starts a search in a lookup box.
            switch (key)
            {
                case Keys.Shift:
                case Keys.Back:
                case Keys.Delete:
                case Keys.ShiftKey:
                case Keys.Return:
                case Keys.Escape:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The change cost centre button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void changeCostCentreButton_Click(object sender, EventArgs e)
        {
            this.ChangeCostCentre(sender as Control);
        }

        /// <summary>
        /// The change project button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void changeProjectButton_Click(object sender, EventArgs e)
        {
            this.ChangeProject(sender as Control);
        }

        /// <summary>
        /// The handle exception.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        private void HandleException(Exception exception)
        {
            // The handler is resolved from the kernel on each call, so every catch block in the
            // form uses whatever handler is registered at that moment.
            var exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
            exceptionHandler.HandleException(exception);
        }

        /// <summary>
        /// The netto textbox_ leave.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void nettoTextBox_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The brutto textbox_ leave.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bruttoTextBox_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The change cost object button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void changeCostObjectButton_Click(object sender, EventArgs e)
        {
            this.ChangeCostObject(sender as Control);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components such as errorProvider1; the controls
            // themselves are disposed by the base form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplittValueForm));
            this.bruttoTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.grossValueLabel = new System.Windows.Forms.Label();
            this.taxRateKeyLabel = new System.Windows.Forms.Label();
            this.umsatzsteuerTextBox = new System.Windows.Forms.TextBox();
            this.postingAccountLabel = new System.Windows.Forms.Label();
            this.kontoTextBox = new System.Windows.Forms.TextBox();
            this.postingTextLabel = new System.Windows.Forms.Label();
            this.changeKontoButton = new DevExpress.XtraEditors.SimpleButton();
            this.umsatzsteuerButton = new DevExpress.XtraEditors.SimpleButton();
            this.nettoTextBox = new System.Windows.Forms.TextBox();
            this.netValueLabel = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.lblNetto = new System.Windows.Forms.Label();
            this.costCentreTextBox = new System.Windows.Forms.TextBox();
            this.costCentreLabel = new System.Windows.Forms.Label();
            this.changeCostCentreButton = new DevExpress.XtraEditors.SimpleButton();
            this.changeProjectButton = new DevExpress.XtraEditors.SimpleButton();
            this.projectTextBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.changeCostObjectButton = new DevExpress.XtraEditors.SimpleButton();
            this.projectLabel = new System.Windows.Forms.Label();
            this.buchungstextTextBox = new System.Windows.Forms.TextBox();
            this.costObjectLabel = new System.Windows.Forms.Label();
            this.costObjectTextbox = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bruttoTextBox
            // 
            this.bruttoTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bruttoTextBox.Location = new System.Drawing.Point(228, 3);
            this.bruttoTextBox.MaxLength = 50;
            this.bruttoTextBox.Name = "bruttoTextBox";
            this.bruttoTextBox.Size = new System.Drawing.Size(128, 21);
            this.bruttoTextBox.TabIndex = 0;
            this.bruttoTextBox.TextChanged += new System.EventHandler(this.bruttoTextBox_TextChanged);
            this.bruttoTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.bruttoTextBox_KeyPress);
            this.bruttoTextBox.Leave += new System.EventHandler(this.bruttoTextBox_Leave);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(190, 7);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.okButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.okButton_KeyDown);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(272, 7);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // grossValueLabel
            // 
            this.grossValueLabel.AutoEllipsis = true;
            this.grossValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grossValueLabel.Location = new System.Drawing.Point(3, 0);
            this.grossValueLabel.Name = "grossValueLabel";
            this.grossValueLabel.Size = new System.Drawing.Size(219, 30);
            this.grossValueLabel.TabIndex = 3;
            this.grossValueLabel.Text = "Brutto";
            // 
            // taxRateKeyLabel
            // 
            this.taxRateKeyLabel.AutoEllipsis = true;
            this.taxRateKeyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taxRateKeyLabel.Location = new System.Drawing.Point(3, 60);
            this.taxRateKeyLabel.Name = "taxRateKeyLabel";
            this.taxRateKeyLabel.Size = new System.Drawing.Size(219, 30);
            this.taxRateKeyLabel.TabIndex = 5;
            this.taxRateKeyLabel.Text = "Umsatzsteuer";
            // 
            // umsatzsteuerTextBox
            // 
            this.umsatzsteuerTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.umsatzsteuerTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.umsatzsteuerTextBox.Location = new System.Drawing.Point(228, 63);
            this.umsatzsteuerTextBox.MaxLength = 50;
            this.umsatzsteuerTextBox.Name = "umsatzsteuerTextBox";
            this.umsatzsteuerTextBox.ReadOnly = true;
            this.umsatzsteuerTextBox.Size = new System.Drawing.Size(128, 21);
            this.umsatzsteuerTextBox.TabIndex = 2;
            this.umsatzsteuerTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.umsatzsteuerTextBox_KeyPress);
            // 
            // postingAccountLabel
            // 
            this.postingAccountLabel.AutoEllipsis = true;
            this.postingAccountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.postingAccountLabel.Location = new System.Drawing.Point(3, 90);
            this.postingAccountLabel.Name = "postingAccountLabel";
            this.postingAccountLabel.Size = new System.Drawing.Size(219, 30);
            this.postingAccountLabel.TabIndex = 7;
            this.postingAccountLabel.Text = "Konto";
            // 
            // kontoTextBox
            // 
            this.kontoTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.kontoTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kontoTextBox.Location = new System.Drawing.Point(228, 93);
            this.kontoTextBox.MaxLength = 50;
            this.kontoTextBox.Name = "kontoTextBox";
            this.kontoTextBox.ReadOnly = true;
            this.kontoTextBox.Size = new System.Drawing.Size(128, 21);
            this.kontoTextBox.TabIndex = 3;
            this.kontoTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.kontoTextBox_KeyPress);
            // 
            // postingTextLabel
            // 
            this.postingTextLabel.AutoEllipsis = true;
            this.postingTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.postingTextLabel.Location = new System.Drawing.Point(3, 180);
            this.postingTextLabel.Name = "postingTextLabel";
            this.postingTextLabel.Size = new System.Drawing.Size(219, 30);
            this.postingTextLabel.TabIndex = 9;
            this.postingTextLabel.Text = "Buchungstext";
            // 
            // changeKontoButton
            // 
            this.changeKontoButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeKontoButton.Location = new System.Drawing.Point(362, 93);
            this.changeKontoButton.Name = "changeKontoButton";
            this.changeKontoButton.Size = new System.Drawing.Size(1, 24);
            this.changeKontoButton.TabIndex = 35;
            this.changeKontoButton.Text = "...";
            this.changeKontoButton.Visible = false;
            this.changeKontoButton.Click += new System.EventHandler(this.changeKontoButton_Click);
            // 
            // umsatzsteuerButton
            // 
            this.umsatzsteuerButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.umsatzsteuerButton.Location = new System.Drawing.Point(362, 63);
            this.umsatzsteuerButton.Name = "umsatzsteuerButton";
            this.umsatzsteuerButton.Size = new System.Drawing.Size(1, 24);
            this.umsatzsteuerButton.TabIndex = 25;
            this.umsatzsteuerButton.Text = "...";
            this.umsatzsteuerButton.Visible = false;
            this.umsatzsteuerButton.Click += new System.EventHandler(this.umsatzsteuerButton_Click);
            // 
            // nettoTextBox
            // 
            this.nettoTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nettoTextBox.Location = new System.Drawing.Point(228, 33);
            this.nettoTextBox.Name = "nettoTextBox";
            this.nettoTextBox.Size = new System.Drawing.Size(128, 21);
            this.nettoTextBox.TabIndex = 1;
            this.nettoTextBox.TextChanged += new System.EventHandler(this.nettoTextBox_TextChanged);
            this.nettoTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nettoTextBox_KeyPress);
            this.nettoTextBox.Leave += new System.EventHandler(this.nettoTextBox_Leave);
            // 
            // netValueLabel
            // 
            this.netValueLabel.AutoEllipsis = true;
            this.netValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.netValueLabel.Location = new System.Drawing.Point(3, 30);
            this.netValueLabel.Name = "netValueLabel";
            this.netValueLabel.Size = new System.Drawing.Size(219, 30);
            this.netValueLabel.TabIndex = 113;
            this.netValueLabel.Text = "Netto";
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // lblNetto
            // 
            this.lblNetto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNetto.Location = new System.Drawing.Point(236, 56);
            this.lblNetto.Name = "lblNetto";
            this.lblNetto.Size = new System.Drawing.Size(102, 23);
            this.lblNetto.TabIndex = 114;
            this.lblNetto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // costCentreTextBox
            // 
            this.costCentreTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.costCentreTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.costCentreTextBox.Location = new System.Drawing.Point(228, 123);
            this.costCentreTextBox.MaxLength = 50;
            this.costCentreTextBox.Name = "costCentreTextBox";
            this.costCentreTextBox.ReadOnly = true;
            this.costCentreTextBox.Size = new System.Drawing.Size(128, 21);
            this.costCentreTextBox.TabIndex = 4;
            this.costCentreTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.costCentreTextBox_KeyPress);
            // 
            // costCentreLabel
            // 
            this.costCentreLabel.AutoEllipsis = true;
            this.costCentreLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.costCentreLabel.Location = new System.Drawing.Point(3, 120);
            this.costCentreLabel.Name = "costCentreLabel";
            this.costCentreLabel.Size = new System.Drawing.Size(219, 30);
            this.costCentreLabel.TabIndex = 7;
            this.costCentreLabel.Text = "Kostenstelle";
            // 
            // changeCostCentreButton
            // 
            this.changeCostCentreButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeCostCentreButton.Location = new System.Drawing.Point(362, 123);
            this.changeCostCentreButton.Name = "changeCostCentreButton";
            this.changeCostCentreButton.Size = new System.Drawing.Size(1, 24);
            this.changeCostCentreButton.TabIndex = 35;
            this.changeCostCentreButton.Text = "...";
            this.changeCostCentreButton.Visible = false;
            this.changeCostCentreButton.Click += new System.EventHandler(this.changeCostCentreButton_Click);
            // 
            // changeProjectButton
            // 
            this.changeProjectButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeProjectButton.Location = new System.Drawing.Point(362, 153);
            this.changeProjectButton.Name = "changeProjectButton";
            this.changeProjectButton.Size = new System.Drawing.Size(1, 24);
            this.changeProjectButton.TabIndex = 118;
            this.changeProjectButton.Text = "...";
            this.changeProjectButton.Visible = false;
            this.changeProjectButton.Click += new System.EventHandler(this.changeProjectButton_Click);
            // 
            // projectTextBox
            // 
            this.projectTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.projectTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectTextBox.Location = new System.Drawing.Point(228, 153);
            this.projectTextBox.MaxLength = 50;
            this.projectTextBox.Name = "projectTextBox";
            this.projectTextBox.ReadOnly = true;
            this.projectTextBox.Size = new System.Drawing.Size(128, 21);
            this.projectTextBox.TabIndex = 5;
            this.projectTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.projectTextBox_KeyPress);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.Controls.Add(this.changeCostObjectButton, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.changeProjectButton, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.changeCostCentreButton, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.projectLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.projectTextBox, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.costCentreTextBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.changeKontoButton, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.costCentreLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.buchungstextTextBox, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.grossValueLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.bruttoTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.postingTextLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.kontoTextBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.umsatzsteuerButton, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.netValueLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.nettoTextBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.postingAccountLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.taxRateKeyLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.umsatzsteuerTextBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.costObjectLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.costObjectTextbox, 1, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(359, 282);
            this.tableLayoutPanel1.TabIndex = 121;
            // 
            // changeCostObjectButton
            // 
            this.changeCostObjectButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeCostObjectButton.Location = new System.Drawing.Point(362, 213);
            this.changeCostObjectButton.Name = "changeCostObjectButton";
            this.changeCostObjectButton.Size = new System.Drawing.Size(1, 24);
            this.changeCostObjectButton.TabIndex = 121;
            this.changeCostObjectButton.Text = "...";
            this.changeCostObjectButton.Visible = false;
            this.changeCostObjectButton.Click += new System.EventHandler(this.changeCostObjectButton_Click);
            // 
            // projectLabel
            // 
            this.projectLabel.AutoEllipsis = true;
            this.projectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectLabel.Location = new System.Drawing.Point(3, 150);
            this.projectLabel.Name = "projectLabel";
            this.projectLabel.Size = new System.Drawing.Size(219, 30);
            this.projectLabel.TabIndex = 117;
            this.projectLabel.Text = "Projekt";
            // 
            // buchungstextTextBox
            // 
            this.buchungstextTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buchungstextTextBox.Location = new System.Drawing.Point(228, 183);
            this.buchungstextTextBox.MaxLength = 50;
            this.buchungstextTextBox.Name = "buchungstextTextBox";
            this.buchungstextTextBox.Size = new System.Drawing.Size(128, 21);
            this.buchungstextTextBox.TabIndex = 6;
            this.buchungstextTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buchungstextTextBox_KeyPress);
            // 
            // costObjectLabel
            // 
            this.costObjectLabel.AutoEllipsis = true;
            this.costObjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.costObjectLabel.Location = new System.Drawing.Point(3, 210);
            this.costObjectLabel.Name = "costObjectLabel";
            this.costObjectLabel.Size = new System.Drawing.Size(219, 30);
            this.costObjectLabel.TabIndex = 119;
            this.costObjectLabel.Text = "Kostenträger";
            // 
            // costObjectTextbox
            // 
            this.costObjectTextbox.BackColor = System.Drawing.SystemColors.Window;
            this.costObjectTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.costObjectTextbox.Location = new System.Drawing.Point(228, 213);
            this.costObjectTextbox.MaxLength = 50;
            this.costObjectTextbox.Name = "costObjectTextbox";
            this.costObjectTextbox.Size = new System.Drawing.Size(128, 21);
            this.costObjectTextbox.TabIndex = 120;
            this.costObjectTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.costObjectTextbox_KeyPress);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 240);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(359, 42);
            this.panel1.TabIndex = 122;
            // 
            // SplittValueForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 282);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblNetto);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "SplittValueForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Buchung splitten";
            this.Load += new System.EventHandler(this.SplittValueForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox bruttoTextBox;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private System.Windows.Forms.Label grossValueLabel;
        private System.Windows.Forms.Label taxRateKeyLabel;
        private System.Windows.Forms.TextBox umsatzsteuerTextBox;
        private System.Windows.Forms.Label postingAccountLabel;
        private System.Windows.Forms.TextBox kontoTextBox;
        private System.Windows.Forms.Label postingTextLabel;
        private DevExpress.XtraEditors.SimpleButton changeKontoButton;
        private DevExpress.XtraEditors.SimpleButton umsatzsteuerButton;
        private System.Windows.Forms.TextBox nettoTextBox;
        private System.Windows.Forms.Label netValueLabel;
        /// <summary>
        /// Passed to SolveText whenever the gross or net box is parsed.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label lblNetto;
        private DevExpress.XtraEditors.SimpleButton changeCostCentreButton;
        private System.Windows.Forms.Label costCentreLabel;
        private System.Windows.Forms.TextBox costCentreTextBox;
        private DevExpress.XtraEditors.SimpleButton changeProjectButton;
        private System.Windows.Forms.TextBox projectTextBox;
        /// <summary>
        /// Rows 0 to 7 hold gross, net, tax rate, account, cost centre, project, posting text and
        /// cost object, and row 8 is an 8-pixel spacer; SetRowSize and HandleKey both index
        /// RowStyles by these rows. Column 2 has width 0 and holds the lookup buttons.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox buchungstextTextBox;
        private System.Windows.Forms.TextBox costObjectTextbox;
        private System.Windows.Forms.Label costObjectLabel;
        private System.Windows.Forms.Label projectLabel;
        private DevExpress.XtraEditors.SimpleButton changeCostObjectButton;
    }
}
