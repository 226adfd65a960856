/*
 * A WinForms text box shows one supplier contact value and colors its background by comparing
 * recognized document data with a value from the database. Initialize binds the recognized field,
 * optional alternatives, image viewer and error provider. It may fill the text from recognition,
 * copy the database value of tax, VAT and IBAN fields into container fields, and warn when a
 * recognized IBAN differs. Setting TextFromDatabase writes the masked text and recolors through
 * GetBackColor, which relies on EqualsDatabaseValue's field-specific comparers. Focus draws the
 * field region on the viewers, and validation can block leaving once after a changed entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.CompletionV2.WinForm.Supplier
{
    public class ContactDataTextBox : TextBox, IResetableControl, IUserControl
    {
        /// <summary>
        /// Shared by all instances; the static EqualsDatabaseValue also logs through it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ContactDataTextBox));
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Initialize overwrites this on every call, so a value set here beforehand does not
        /// persist past initialization.
        /// </summary>
        public ErrorProvider ErrorProvider
        {
            get { return this._errorProvider; }
            set { this._errorProvider = value; }
        }
        /// <summary>
        /// Read from the session singleton on each access rather than cached, so it follows
        /// whatever zoom view the session currently holds.
        /// </summary>
        private valreza.Learning.Core.IServices.Completion.IZoomViewCompletion ZoomView
        {
            get
            {
                return CompletionSession.Instance.ZoomViewCompletion;
            }
        }

        /// <summary>
        /// Every text change, including the programmatic ones from SetText, recomputes the
        /// background color; the designer and Visual Studio are excluded because the session and
        /// IoC kernel are not available there.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                SetBackColorByValues();
            }
        }

        private DocumentField _documentField;
        /// <summary>
        /// Baseline for OnValidating's difference check; Initialize only sets it when
        /// UseFreeformCorrection is on and the database text is blank.
        /// </summary>
        private string _lastEnteredText;
        private valreza.CaptureThis.Common.Addresses.IAddressConnectionConfiguration _addressConnectionConfiguration;
        private ISimpleImageviewer _viewer;
        private List<DocumentField> _alternatives;
        private string _textFromDatabase;
        private bool _initialized;

        /// <summary>
        /// May be called repeatedly; a null configuration keeps the one from an earlier call, while
        /// field, alternatives, viewer and error provider are always replaced.
        /// </summary>
        public void Initialize(valreza.CaptureThis.Common.Addresses.IAddressConnectionConfiguration addressConnectionConfiguration, DocumentField documentField, ISimpleImageviewer viewer, ErrorProvider provider, DocumentContainer container, List<DocumentField> alternatives = null)
        {
            if (addressConnectionConfiguration != null) this._addressConnectionConfiguration = addressConnectionConfiguration;
            if (!_initialized)
            {
                _initialized = true;
            }

            _documentField = documentField;
            _alternatives = alternatives;
            _viewer = viewer;
            _errorProvider = provider;

            // A database value of "0" on a BankCode field is treated like an empty one, so
            // recognition may still fill the box.
            bool hasDBValue = this.TextFromDatabase == "0" && !Object.ReferenceEquals(documentField, null) && documentField.FieldName.StartsWith("BankCode");

            // Recognized text is only pulled in when no usable database value exists; otherwise
            // the text already set through TextFromDatabase stays.
            if (string.IsNullOrWhiteSpace(this.TextFromDatabase) || hasDBValue)
            {
                _lastEnteredText = null;
                if (_addressConnectionConfiguration != null)
                {
                    try
                    {
                        var fieldText = this.GetFieldText();
                        if (_addressConnectionConfiguration.FillCreateSupplierFromFreeform)
                        {
                            // SetText also records OriginalText, which OnValidating later compares
                            // against _lastEnteredText.
                            SetText(fieldText);
                        }

                        if (_addressConnectionConfiguration.UseFreeformCorrection)
                        {
                            _lastEnteredText = fieldText;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }

            // Resets the color before the IBAN check; a Wrong color set below survives the final
            // SetBackColorByValues whenever GetBackColor finds no rule that overrides it, e.g. a
            // recognized IBAN that differs from a non-blank database value.
            this.BackColor = Color.White;

            if (!Object.ReferenceEquals(documentField, null) && documentField.FieldName.Equals("TaxNo"))
            {
                if (container != null)
                {
                    // Keeps the database tax number available in the document container under a
                    // separate field name.
                    var taxIdFromDB = container.GetOrCreateDocumentField("SenderTaxIdFromDatabase");
                    taxIdFromDB.Text = this.TextFromDatabase;
                }
            }

            if (!Object.ReferenceEquals(documentField, null) && documentField.FieldName.Equals("SalesTaxNo"))
            {
                if (container != null)
                {
                    var vatIdFromDB = container.GetOrCreateDocumentField("SenderVatIdFromDatabase");
                    vatIdFromDB.Text = this.TextFromDatabase;
                }
            }

            if (!Object.ReferenceEquals(documentField, null) && documentField.FieldName.StartsWith("BillIban"))
            {
                if (container != null)
                {
                    // The BillIban prefix match means every field whose name starts with BillIban
                    // writes to this one container field.
                    var vatId = container.GetOrCreateDocumentField("SenderIbanFromDatabase");
                    vatId.Text = this.TextFromDatabase;
                }

                if (!string.IsNullOrWhiteSpace(this.TextFromDatabase))
                {
                    Profile profile = CompletionSession.Instance.ChosenProfile;
                    var checkIban = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_CHECK_IBAN);
                    // Defaults to the disabled type when the profile has no setting, so the IBAN
                    // check below runs unless database validation was configured.
                    string senderDataValidationType = profile.GetCustomSettingValue<string>(
                        ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED);
                    bool enableValidationWithDatabase = !senderDataValidationType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED);

                    if (checkIban && !enableValidationWithDatabase)
                    {
                        // An IBAN with no recognition source counts as not recognized and is
                        // flagged without a comparison.
                        if (documentField.RecognitionSource == RecognitionSource.None)
                        {
                            MessageBoxAdapter.Show("IBAN wurde nicht erkannt!");
                            BackColor = ColorsForCompletion.Wrong;
                        }
                        else
                        {
                            // Compares the recognized value with the stored one.
                            string textFromRec = this.GetFieldText();

                            if (!EqualsDatabaseValue(this.TextFromDatabase, textFromRec, documentField.FieldName))
                            {
                                MessageBoxAdapter.Show($"Erkannte IBAN unterscheidet sich von den hinterlegen Stammdaten! ({textFromRec} vs {this.TextFromDatabase})");
                                BackColor = ColorsForCompletion.Wrong;
                            }
                        }
                    }
                }
            }

            SetBackColorByValues();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlternativeTextMode AlternativeTextMode
        {
            get; set;
        }

        /// <summary>
        /// Prefers the bound field's non-blank text, then falls back to the alternatives per
        /// AlternativeTextMode; e.g. alternatives "A", "B", "A" in DistinctWithKomma give "A,B".
        /// With no field text and no alternatives it returns an empty string.
        /// </summary>
        private string GetFieldText()
        {
            if (_documentField != null && !string.IsNullOrWhiteSpace(_documentField.Text)) return _documentField.Text;
            else
            {
                if (_alternatives != null && _alternatives.Count > 0)
                {
                    switch (this.AlternativeTextMode)
                    {
                        case AlternativeTextMode.None:
                            return string.Empty;

                        case AlternativeTextMode.DistinctWithKomma:
                            var allValues = string.Join(",",
                                _alternatives.Select(x => x.Text).Distinct());

                            return allValues;

                        case AlternativeTextMode.First:
                        // Unknown modes behave like First and take only the first alternative.
                        default:
                            var alternative = _alternatives.ElementAt(0);
                            return alternative.Text;
                    }
                }
            }

            return string.Empty;
        }

        protected override void OnEnter(EventArgs e)
        {
            try
            {
                base.OnEnter(e);
            }
            catch (Exception ex)
            {
                // Exceptions are passed to the session's exception handler instead of propagating
                // out of the focus event.
                this.HandleException(ex);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Highlight();
        }

        /// <summary>
        /// Does nothing without an address configuration; otherwise it always clears earlier
        /// highlights before drawing the new one.
        /// </summary>
        private void Highlight()
        {
            if (_addressConnectionConfiguration != null)
            {
                if (_viewer != null) _viewer.ClearRegions();
                // A region the user selected manually in the zoom view is left in place.
                if (ZoomView != null && !ZoomView.IsManualSelectedRegion) ZoomView.ClearRegion();
                if (_addressConnectionConfiguration.FillCreateSupplierFromFreeform)
                {
                    // Only a non-empty region on a positive page can be drawn; page numbers start
                    // at 1 here.
                    if (_documentField != null && _documentField.Region != Rectangle.Empty && _documentField.Page > 0)
                    {
                        if (_viewer != null)
                        {
                            var hRegion = new HighlightRegion(_documentField.Region, _documentField.Page);
                            _viewer.DrawRectangle(hRegion);
                        }
                        if (ZoomView != null) ZoomView.ShowRectangle(_documentField.Region, _documentField.Page, false);
                    }
                }
            }
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Only user edits update OriginalText; programmatic text changes set it through
                // SetText instead.
                if (this.Modified) this.OriginalText = this.Text;
                // Blocks leaving only when the entry differs from the last remembered value. E.g.
                // baseline "A", user types "B": validation is cancelled and the baseline becomes
                // "B", so leaving again with "B" passes and clears the error.
                if (_addressConnectionConfiguration != null
                    && _addressConnectionConfiguration.UseFreeformCorrection
                    && !string.IsNullOrEmpty(_lastEnteredText)
                    && _lastEnteredText != this.OriginalText
                    && !string.IsNullOrEmpty(this.OriginalText))
                {
                    // Updating the baseline before cancelling is what lets the second attempt with
                    // the same value succeed.
                    _lastEnteredText = this.OriginalText;
                    var translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                    this._errorProvider.SetError(
                        this,
                        translationService.Translate(
                            Translation.TranslationKeys.Unterschiedliche_Wert_angaben,
                            "Sie haben einen unterschiedlichen Wert eingegeben.")
                        );

                    e.Cancel = true;
                }
                else
                {
                    if (_errorProvider != null) this._errorProvider.SetError(this, null);
                }

                base.OnValidating(e);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Collects the main field first, then each alternative; fields without a region or page
        /// are skipped inside GetRegionAndColorForField.
        /// </summary>
        public ICollection<HighlightRegion> GetRegionsForHighlighting()
        {
            var regionsForHighlighting = new List<HighlightRegion>();

            GetRegionAndColorForField(regionsForHighlighting, _documentField);

            if (_alternatives != null && _alternatives.Count > 0)
            {
                foreach (var documentField in _alternatives)
                {
                    GetRegionAndColorForField(regionsForHighlighting, documentField);
                }
            }

            return regionsForHighlighting;
        }

        /// <summary>
        /// Assigns only on an actual change, avoiding a redundant BackColor assignment on every
        /// text change.
        /// </summary>
        public void SetBackColorByValues()
        {
            Color color = GetBackColor(_documentField, _alternatives);
            if (color != this.BackColor) this.BackColor = color;
        }

        /// <summary>
        /// Starts from the current BackColor and keeps it when no rule applies. DisableColors
        /// forces the system control color; no text anywhere gives White; a match of the main field
        /// or any alternative gives DataBaseResult; otherwise, with a blank database value and a
        /// main field recognized by NINJAOCR, FreeFormResult.
        /// </summary>
        private Color GetBackColor(DocumentField documentField, List<DocumentField> alternatives)
        {
            Color color = this.BackColor;

            if (IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>().DisableColors)
            {
                color = System.Drawing.SystemColors.Control;
            }
            else
            {

                // Alternatives count with any non-empty text, while the main field needs
                // non-whitespace text.
                bool alternativesHaveValues = alternatives != null && alternatives.Any(c => !string.IsNullOrEmpty(c.Text));
                if ((documentField != null && !string.IsNullOrWhiteSpace(documentField.Text)) || alternativesHaveValues)
                {
                    // Main field text without a recognition source only counts here when some
                    // alternative has a value, so a manual-only value keeps the current color.
                    if ((documentField != null && !string.IsNullOrWhiteSpace(documentField.Text) && documentField.RecognitionSource != valreza.CaptureThis.Common.Recognition.RecognitionSource.None) || alternativesHaveValues)
                    {
                        if (this.RecEqualsDatabaseValue(documentField, _textFromDatabase)
                            || (alternativesHaveValues && alternatives.Any(documentField1 => RecEqualsDatabaseValue(documentField1, _textFromDatabase))))
                        {
                            color = ColorsForCompletion.DataBaseResult;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(_textFromDatabase))
                            {
                                if (documentField != null)
                                {
                                    if (documentField.RecognitionSource == valreza.CaptureThis.Common.Recognition.RecognitionSource.NINJAOCR)
                                    {
                                        color = ColorsForCompletion.FreeFormResult;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    color = ColorsForCompletion.White;
                }
            }

            return color;
        }

        /// <summary>
        /// Regions take their color from GetBackColor with no alternatives, which starts from this
        /// control's BackColor, so a field matching no rule inherits the text box's current color.
        /// </summary>
        private void GetRegionAndColorForField(List<HighlightRegion> regionsForHighlighting, DocumentField documentField)
        {
            if (documentField == null) return;

            if (documentField.Region.IsEmpty) return;
            if (documentField.Page <= 0) return;

            var color = GetBackColor(documentField, null);
            var hRegion = new HighlightRegion(documentField.Region, documentField.Page);

            if (IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>().DisableColors)
            {
                // With colors disabled GetBackColor would return the control color, so a dedicated
                // viewer highlight color is used instead.
                color = ColorsForCompletion.Highlight4Viewer;
            }

            hRegion.RegionColor = color;
            this.MustBeVisible(hRegion, documentField);
            // The field name identifies the region, so alternatives that share the main field's
            // name produce regions with equal names.
            hRegion.Name = documentField.FieldName;

            regionsForHighlighting.Add(hRegion);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CharsToCut { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OriginalText { get; set; }

        public string TextFromDatabase
        {
            get
            {
                return _textFromDatabase;
            }
            set
            {
                // Assigning an equal value does nothing, so neither the text nor the color is
                // refreshed.
                if (_textFromDatabase != value)
                {
                    _textFromDatabase = value;
                    this.SetText(value);
                    this.SetBackColorByValues();
                }
            }
        }

        public void SetText(string value)
        {
            // Stored before masking so the full value stays available.
            OriginalText = value;

            if (CharsToCut > 0)
            {
                if (!string.IsNullOrEmpty(value) && value.Length > CharsToCut)
                {
                    // The tail is replaced but the length kept: "DE1234" with CharsToCut 2 shows
                    // "DE12**". Values not longer than CharsToCut are shown unmasked.
                    value = value.Substring(0, value.Length - CharsToCut).PadRight(value.Length, '*');
                }
            }

            this.Text = value;
        }

        /// <summary>
        /// Only recognized values can match; a null field or one without a recognition source
        /// returns false before any comparison.
        /// </summary>
        private bool RecEqualsDatabaseValue(DocumentField documentField, string textFromDatabase)
        {
            if (documentField == null) return false;
            if (documentField.RecognitionSource == RecognitionSource.None) return false;

            string fieldName = documentField.FieldName;
            string textFromRec = documentField.Text;

            bool success = EqualsDatabaseValue(textFromDatabase, textFromRec, fieldName);

            return success;
        }

        /// <summary>
        /// Both sides must be non-blank, otherwise the result is false. They are upper-cased and
        /// stripped of spaces, compared with a comparer chosen by field name that must report
        /// exactly 100, and finally compared by plain equality of the normalized strings if that
        /// failed.
        /// </summary>
        private static bool EqualsDatabaseValue(string textFromDatabase, string textFromRec, string fieldName)
        {
            bool success = false;
            if (!string.IsNullOrWhiteSpace(textFromRec))
            {
                if (!string.IsNullOrWhiteSpace(textFromDatabase))
                {
                    textFromRec = textFromRec.ToUpper().Replace(" ", "");
                    textFromDatabase = textFromDatabase.ToUpper().Replace(" ", "");

                    try
                    {
                        IComparer comparer = null;
                        if (fieldName == "BillCompany")
                        {
                            comparer = new CompanyComparer();

                        }
                        else if (fieldName == "BillStreet")
                        {
                            comparer = new StreetComparer();

                        }
                        else if (fieldName == "BillPhoneNo")
                        {
                            comparer = new PhoneFaxComparer();

                        }
                        else if (fieldName == "BillZipCode")
                        {
                            comparer = new ZipCodeComparer();

                        }
                        else if (fieldName == "BillCity")
                        {
                            comparer = new CityComparer();

                        }
                        else if (fieldName == "BillFaxNo")
                        {
                            comparer = new PhoneFaxComparer();

                        }
                        else if (fieldName.StartsWith("AccountNo") || fieldName.StartsWith("BankCode"))
                        {
                            // Leading zeros are ignored for bank data: "00123" and "123" match
                            // here without the comparer.
                            var equals = textFromRec.TrimStart('0') == textFromDatabase.TrimStart('0');
                            if (equals) return true;

                            comparer = new BankdataComparer();
                        }
                        else if (fieldName.StartsWith("BillIban"))
                        {
                            // IBANs are also stripped of special characters, so the final equality
                            // check uses these reduced forms too.
                            textFromRec = textFromRec.RemoveSpecialCharsAndWhitespaces();
                            textFromDatabase = textFromDatabase.RemoveSpecialCharsAndWhitespaces();
                            comparer = new IbanComparer();
                        }

                        if (comparer != null)
                        {
                            var value = comparer.GetMatchingQuote(textFromDatabase, textFromRec);
                            if (value == 100)
                            {
                                success = true;
                            }
                        }
                        else
                        {
                            // Field names without a comparer are only logged; the plain equality
                            // check below still decides.
                            _log.DebugFormat("Es gibt keinen Vergleich für " + fieldName);
                        }
                    }
                    catch (Exception e)
                    {
                        // A comparer exception is logged and the plain equality fallback still
                        // applies.
                        _log.Error(e);
                    }

                    if (!success)
                    {
                        // Also reached when a comparer reported less than 100, so identical
                        // normalized strings always match.
                        success = textFromRec == textFromDatabase;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Assigns a sort order by exact field name, lowest for SalesTaxNo at -100; names not
        /// listed, including suffixed IBAN or account fields, get 0.
        /// </summary>
        private void MustBeVisible(HighlightRegion highlightRegion, DocumentField field)
        {
            if (field == null) return;
            int visibleOrder = 0;
            switch (field.FieldName)
            {
                case "SalesTaxNo":
                    visibleOrder = -100;
                    break;

                case "TaxNo":
                    visibleOrder = -50;
                    break;
                case "BillIban":
                    visibleOrder = -25;
                    break;

                case "BillCompany":
                    visibleOrder = -20;
                    break;

                case "AccountNo":
                    visibleOrder = -10;
                    break;
                default:
                    break;
            }

            // Only listed fields with a non-empty region are marked as must-be-visible, because
            // the other names keep order 0.
            highlightRegion.MustBeVisible = !field.Region.IsEmpty && visibleOrder < 0;
            highlightRegion.FromFocusedControl = false;
            highlightRegion.VisibleSortOrder = visibleOrder;
        }

        private void HandleException(Exception ex)
        {
            CompletionSession.Instance.ExceptionHandler.HandleException(ex);
        }

        /// <summary>
        /// Clears only the bound field; alternatives, database text and configuration remain, so
        /// later color calculations still use them.
        /// </summary>
        public void Reset()
        {
            this._documentField = null;
        }
    }
}
