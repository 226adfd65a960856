namespace valreza.Completion.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using valreza.AF.Common;
    using valreza.AF.Common.ImageViewer;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.AF.Presentation;
    using valreza.AF.Presentation.Forms;
    using valreza.AF.Presentation.ShortCuts;
    using valreza.AF.Presentation.SplashScreen;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Forms;
    using valreza.CaptureThis.Common.Presentation;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.FormatProvider;
    using valreza.Completion.Converter;
    using valreza.Completion.Layouts.Configured;
    using valreza.Completion.Tax;
    using valreza.Completion.Tax.Forms;
    using valreza.CompletionV2;
    using valreza.CompletionV2.Services;
    using valreza.CompletionV2.WinForm;
    using valreza.CompletionV2.WinForm.Base;
    using valreza.CompletionV2.WinForm.Base.BaseControls;
    using valreza.CompletionV2.WinForm.BaseControls;
    using valreza.CompletionV2.WinForm.Controls;
    using valreza.CompletionV2.WinForm.Layout;
    using valreza.CompletionV2.WinForm.Supplier;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.IServices.Completion;
    using valreza.Learning.Core.IServices.OrganizationLevel;
    using valreza.Learning.Core.IServices.Recognition;
    using valreza.Learning.Domain;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.Addresses;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Doctypes;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.Results;
    using valreza.Learning.Domain.ValueObjects;
    using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.ImageViewer.Thumbnails;
    using valreza.Translation;
    using valreza.Translation.Service;
    using valreza.Workflow.Core;
    using valreza.Workflow.Core.Stations;
    using Ninject;

    public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer
    {
        /// <summary>
        /// Holt das Recognition-Ergebnis für die übergebene RegionControl und speichert sie im RecognitionDocument und den entsprechenden DocumentFields
        /// </summary>
        /// <param name="regionControl">Das RegionControl des jeweiligen Regionbereiches (Absender/Empfänger)</param>
        private void GetAndSetResultsForRegion(MultiSearchRegionControl regionControl, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // An empty region only stops here with a message once InitializationState is Ready; in
            // any other state the code falls through and relies on the empty-results check below
            // to end the call.
            if (regionControl.IsEmpty())
            {
                if (InitializationState == InitializationState.Ready)
                {
                    var text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Keine_Region);

                    MessageBoxAdapter.Show(
                        text,
                        TranslationKeys.Achtung);

                    return;
                }
            }

            var regionsAsRecognitionResults = regionControl.GetRegionsAsRecognitionResults();

            if (!regionsAsRecognitionResults.Any())
            {
                return;
            }

            // The container is built before the try block, so a failure while converting the
            // document is not passed to HandleException here, and the splash screen is not shown
            // yet at that point.
            var recognitionContainerForCurrentDocument = CreateRecognitionContainerForCurrentDocument();
            try
            {
                // The splash screen is opened inside the try block so the finally block always
                // closes it, whether recognition succeeds or throws.
                LoadingSplashScreen.ShowSplashScreen();

                LoadingSplashScreen.SetStatus("Führe Adressdatenerkennung aus einer Region aus");

                var organizationvalreZaRecognitionService = Kernel.Instance.Get<IOrganizationvalreZaRecognitionService>();

                var configFactory = Kernel.Instance.Get<IRecognitionConfigurationFactory>();
                // The configuration is chosen per profile and per target, so a Receiver region and
                // a ReceiverOfGoods region on the same profile can be recognized with different
                // settings.
                var recognitionConfiguration = configFactory.GetConfiguration(
                    recognitionContainerForCurrentDocument.Profile,
                    recognitionTarget);

                // The service works on the container, and the results are read back from the
                // container's RecognitionDocument afterwards rather than from a return value.
                organizationvalreZaRecognitionService.RecognizeAddressDataFields(
                    recognitionContainerForCurrentDocument,
                    recognitionTarget,
                    regionsAsRecognitionResults,
                    recognitionConfiguration);

                var relevantResults = GetRelevantResults(
                    recognitionTarget,
                    recognitionContainerForCurrentDocument);

                // Each relevant result overwrites the value of its document field and control;
                // fields without a result keep their current values.
                foreach (var result in relevantResults)
                {
                    SetRecognitionResultOnDocumentAndControl(result);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(true);
            }
        }

        /// <summary>
        /// Setzt DocumentField und das passende Control.
        /// </summary>
        /// <param name="result">Recognitionergebnis</param>
        private void SetRecognitionResultOnDocumentAndControl(RecognitionResult result)
        {
            var currentDocument = _workstation.CurrentDocument;
            // GetOrCreateDocumentField lets a result reach the document even when the field did
            // not exist on it yet.
            var documentField = currentDocument.GetOrCreateDocumentField(result.InternalNameOfField);

            documentField.InternalValue = result.InternalValue;
            documentField.Text = result.Text;

            // When the layout has no control for the field, only the document field is updated and
            // the user will not see the value until the layout shows it.
            var control = _completionControlContainer.GetByInternalNameOfField(result.InternalNameOfField);
            if (control != null)
            {
                var setTextContainer = new SetTextContainer
                {
                    InternalValue = result.InternalValue,
                    Alternatives = result.Alternatives,
                    Text = result.Text,
                    Validity = result.Validity,
                    DataSource = result.RecognitionSource
                };

                control.SetText(setTextContainer);
            }
        }

        /// <summary>
        /// Takes the last result of each field on every page and keeps only those that belong to
        /// the target's field group. For example, a field with results [A, B] contributes B. Only
        /// Receiver, ReceiverOfGoods, SenderOfGoods and ReceiverOfInvoice have a filter; every
        /// other target gets an empty sequence. The filtered results are a deferred Where query
        /// that is evaluated when the caller iterates it.
        /// </summary>
        private static IEnumerable<RecognitionResult> GetRelevantResults(OrganizationvalreZaRecognitionTarget recognitionTarget, RecognitionContainer recognitionContainer)
        {
            var results = new List<RecognitionResult>();

            // The null-conditional operators and the page filter skip a missing page dictionary
            // and pages without results, so an empty document yields no results instead of an
            // exception.
            var lastResultsOnAllFoundPages = recognitionContainer.RecognitionDocument.Pages
                ?.Values
                ?.Where((RecognitionPage page) => page?.Results != null);

            if (lastResultsOnAllFoundPages != null)
            {
                foreach (var pageResults in lastResultsOnAllFoundPages)
                {
                    // Results maps each field to a sequence of results, and LastOrDefault takes
                    // the newest entry of that sequence.
                    results.AddRange(pageResults.Results.Select(result => result.Value.LastOrDefault()));
                }
            }

            IEnumerable<RecognitionResult> relevantResults;

            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
            {
                relevantResults = results.Where((RecognitionResult r) => InternalNameFieldMapper.IsReceiverDataField(r.InternalNameOfField));
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfGoods)
            {
                relevantResults = results.Where((RecognitionResult r) => InternalNameFieldMapper.IsReceiverOfGoodsDataField(r.InternalNameOfField));
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderOfGoods)
            {
                relevantResults = results.Where((RecognitionResult r) => InternalNameFieldMapper.IsSenderOfGoodsDataField(r.InternalNameOfField));
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice)
            {
                relevantResults = results.Where((RecognitionResult r) => InternalNameFieldMapper.IsReceiverOfInvoiceDataField(r.InternalNameOfField));
            }
            else
            {
                // Any target without a filter, for example a sender target, falls into this case
                // and sets no fields.
                relevantResults = new List<RecognitionResult>();
            }

            return relevantResults;
        }


        /// <summary>
        /// Erstellt einen RecognitionContainer für das aktuelle Dokument, um die Erkennung direkt auf den Ergebnissen des Erfassungsdokumentes durchführen zu können
        /// </summary>
        private static RecognitionContainer CreateRecognitionContainerForCurrentDocument()
        {
            // Builds the input for recognition from the current session document: the lookup
            // completion service runs on the document first, so whatever it changes is already
            // there when the document is converted into a new RecognitionDocument. The profile id
            // and the Extraction mode are set on the converted document, and the chosen profile is
            // attached to the container because the caller reads the profile from it to get the
            // configuration.
            var converter = new RecognitionDocumentConverter();
            var lookupCompletionService = new LookupCompletionService();

            var currentDocument = CompletionSession.Instance.CurrentDocument;
            lookupCompletionService.GetDocumentFieldValueFromCompletion(currentDocument);

            var recognitionDocument = new RecognitionDocument();
            converter.Convert(recognitionDocument, currentDocument);

            recognitionDocument.ProfileId = CompletionSession.Instance.ChosenProfile.Id;
            recognitionDocument.Mode = ManagerMode.Extraction;

            var recognitionContainer = new RecognitionContainer(recognitionDocument)
            {
                Profile = CompletionSession.Instance.ChosenProfile
            };

            return recognitionContainer;
        }


        /// <summary>
        /// Finds the sender's name by external number, client and profile, then writes it into the
        /// posting text column of the accounting tax table and into a SenderName document field.
        /// The name stays an empty string when the number is empty or no sender address is found,
        /// and that empty string is still written to both places.
        /// </summary>
        private void SetSenderNameInBookingControl(string externalNumber, ValidityContainer validityContainer)
        {
            var profile = Session.ChosenProfile;
            var name = "";

            if (!string.IsNullOrEmpty(externalNumber))
            {
                var addressService = Kernel.Instance.Get<IAddressService>();

                var clientId = Session.ClientId;
                var address = addressService.GetByClient(externalNumber, clientId, profile.Id, AddressType.Sender);

                if (address != null)
                {
                    name = address.Name;
                }
            }

            // The setting is read with true as the default, so posting text is filled unless the
            // profile explicitly turns the option off.
            var useSenderNameForPostingText = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT, true);
            if (useSenderNameForPostingText)
            {
                foreach (var completionControl in _completionControlContainer.AllCompletionControls)
                {
                    // Only tax line item controls linked to the table named AccountingTable are
                    // touched; other table controls keep their posting text.
                    if (completionControl is LineItemTaxCompletionControl taxCompletionControl && taxCompletionControl.LinkedTable.TableName == "AccountingTable")
                    {
                        var textfield = taxCompletionControl.LinkedTable.GetColumnByInternalName("PostingText");
                        if (textfield != null)
                        {
                            taxCompletionControl.SetTextIfFieldIsSet(name, name, textfield, true, true, validityContainer);
                        }
                    }
                }
            }

            // Den Absendernamen in einem normalen Feld setzen, wenns den denn geben sollte
            var fieldService = Kernel.Instance.Get<IFieldService>();
            // When a field definition named SenderName exists, the document field is created from
            // it; otherwise the field is created from the name alone.
            var fd = fieldService.GetFieldByInternalName("SenderName");
            DocumentField nameField = null;
            if (fd == null)
            {
                nameField = CompletionSession.Instance.CurrentDocument.GetOrCreateDocumentField("SenderName");
            }
            else
            {
                nameField = CompletionSession.Instance.CurrentDocument.GetOrCreateDocumentField(fd);
            }
            // Set is called even with an empty name, so choosing a sender without a known address
            // replaces a previously set name with an empty value.
            nameField.Set(name);
        }

        /// <summary>
        /// Copies a field-change event into a document field in one of three ways.
        /// ClearExistingValues empties the field. A field that already has both an internal value
        /// and non-blank text is left as it is unless OverrideExistingValues is set. Otherwise the
        /// event's value, text and validity are taken. The field name and id come from
        /// linkedHeaderField in every case, even when the value is kept.
        /// </summary>
        private void FillFieldData(DocumentField documentField, FieldValueChangedEventArgs e, Field linkedHeaderField)
        {
            documentField.FieldName = linkedHeaderField.Name;
            documentField.FieldId = linkedHeaderField.Id;

            if (e.ClearExistingValues)
            {
                documentField.InternalValue = null;
                documentField.Text = string.Empty;
            }
            else if (!e.OverrideExistingValues && documentField.InternalValue != null && !string.IsNullOrWhiteSpace(documentField.Text))
            {
                // übergehen
            }
            else
            {
                documentField.InternalValue = e.InternalValue;
                documentField.Text = e.Text;
                documentField.Validity = e.Validity?.Copy();

                // When the event carries only text, the internal value is derived by parsing the
                // text with the display format configured for the field; without a display setting
                // or format, the internal value stays null.
                if (e.InternalValue == null && !string.IsNullOrEmpty(e.Text))
                {
                    // Emu von completioncontrol set text
                    var ds = Session.CompletionService.GetDoctypeDisplaySettingForField(e.Field.Id);
                    if (ds != null)
                    {
                        var format = ds.DisplayFormat;
                        if (format != null)
                        {
                            object o = format.FormatProvider.Parse(e.Text);

                            // für Einstellungen im Filter
                            documentField.InternalValue = o;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a doctype choice from the doctype control. Nothing happens without a current
        /// profile. The layout content is shown only while a doctype is selected. During
        /// initialization, every resettable control except the doctype control itself is reset and
        /// the method returns before the session doctype is updated. Otherwise the session gets the
        /// new doctype, the layout is rebuilt if NeedToRebuildLayout is true, and lookups are
        /// checked once document loading has finished.
        /// </summary>
        private void doctypeControl_DoctypeSelected(object sender, DoctypeSelectedEventHandlerArgs args)
        {
            try
            {
                if (_currentProfile == null) return;
                var doctypeControl = (IDoctypeControl)sender;
                _currentDoctype = doctypeControl.SelectedDoctype;
                CurrentLayout.ShowContent(_currentDoctype != null);

                if (_initializing)
                {
                    // Kann passieren, das kein Dokumententyp gewählt ist, aber ein Barcode vorhanden ist, der dann den Dokumententyp setzt
                    // und dann wieder aufgerufen wird. Dann sind aber schon daten beim layout eingetragen, die man nicht muss.
                    var cms = ControlTools.GetListOfControls<IResetableControl>(CurrentLayout as Control);

                    foreach (var item in cms)
                    {
                        // Dokumententyp selbst darf nicht gereseted werden. Logik!
                        if (item is IDoctypeControl)
                        {
                            // Nett aber nein Danke. Der Dokumententyp muss stehen bleiben
                        }
                        else
                        {
                            item.Reset();
                        }
                    }
                    return;
                }

                if (NeedToRebuildLayout)
                {
                    // The rebuild runs between SuspendLayout and ResumeLayout so the layout is not
                    // recalculated for every control that InitializeControls adds or changes.
                    CurrentLayout.SuspendLayout();
                    // The session doctype is set before the relevant fields are loaded and before
                    // the controls are created for the doctype.
                    Session.ChosenDoctype = _currentDoctype;
                    CompletionSession.Instance.LoadRelevantFieldsForDoctype();

                    InitializeControls(_currentDoctype);

                    InitializeDoctypeControl();
                    // LoadData runs after the controls for the new doctype exist, so the
                    // document's values go into the rebuilt controls, and HighLightAllRegion then
                    // marks their regions in the viewer.
                    LoadData(_documentContainer, false);
                    HighLightAllRegion();

                    ControlGroupManager.Instance.CheckGroups();

                    CurrentLayout.ResumeLayout();
                    FocusFirstControl();
                }
                else
                {
                    Session.ChosenDoctype = _currentDoctype;
                    CompletionSession.Instance.LoadRelevantFieldsForDoctype();
                }

                // Doctype-dependent text action and debit/credit sign are refreshed in both
                // branches, with or without a rebuild.
                _doctypeTextAction?.OnActionChanged();
                SetDebitCreditSign();
                if (_currentDoctype != null && CompletionSession.Instance.IsDocumentLoadingFinished)
                {
                    // Lookup failures are only logged in this inner block, so they do not reach
                    // HandleException and the doctype change itself still counts as done.
                    try
                    {
                        var fs = Kernel.Instance.Get<IFieldService>();
                        var doctypeField = fs.GetDoctypeField(_currentDoctype.Id);
                        CompletionSession.Instance.LookupCompletionService.CheckLookups(doctypeField.Id, _currentDoctype.Id);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Tells every control on the current layout that can react to doctype changes. A control
        /// that throws is logged, and the controls after it in the list are not notified.
        /// </summary>
        private void Session_DocumentDoctypeChanged(object sender, OnDocumentDoctypeChangedEventArgs args)
        {
            try
            {
                var cms = ControlTools.GetListOfControls<CanReactOnDoctypeChanged>(CurrentLayout as Control);
                foreach (var item in cms)
                {
                    item.OnDoctypeChanged();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// SingleOrDefault returns null when the layout has no such control and throws when it has
        /// more than one; the two getters below behave the same way.
        /// </summary>
        private IDoctypeControl GetDoctypeControl()
        {
            return _completionControlContainer.AllControlBaseControls.OfType<IDoctypeControl>().SingleOrDefault();
        }

        private IDocumentInputTypeControl GetDocumentInputTypeControl()
        {
            return _completionControlContainer.AllControlBaseControls.OfType<IDocumentInputTypeControl>().SingleOrDefault();
        }

        private IClientControl GetClientControl()
        {
            return _completionControlContainer.AllControlBaseControls.OfType<IClientControl>().SingleOrDefault();
        }

        private IContactControl GetSenderControl()
        {
            return GetContactControl(AddressType.Sender);
        }

        private IContactControl GetReceiverControl()
        {
            return GetContactControl(AddressType.Receiver);
        }

        /// <summary>
        /// Returns the first contact control with the requested address type in the container's
        /// order, or null when none matches.
        /// </summary>
        private IContactControl GetContactControl(AddressType addressType)
        {
            foreach (var baseControl in _completionControlContainer.AllControlBaseControls)
            {
                var contactControl = baseControl as IContactControl;
                if (contactControl != null && contactControl.AddressType == addressType)
                {
                    return contactControl;
                }
            }

            return null;
        }

        /// <summary>
        /// Zeigt den Cockpitinhalt im ImageViewer an
        /// </summary>
        public void ShowDocumentFiles()
        {
            try
            {
                // Rebuilds the page mapping on every call. Only pages with an OriginalPage above
                // zero are mapped, each from its collection key to that original page; for
                // example, key 2 with OriginalPage 5 gives a mapping from 2 to 5.
                _mappingContainer = new PageMappingContainer();

                foreach (var pageKeyValuePair in _documentContainer.PageCollection)
                {
                    if (pageKeyValuePair.Value.OriginalPage > 0)
                    {
                        _mappingContainer.PageMappings.Add(new PageMapping
                        {
                            MapTo = pageKeyValuePair.Value.OriginalPage,
                            Page = pageKeyValuePair.Key
                        });
                    }
                }

                var sw = new Stopwatch();
                sw.Start();

                Session.Viewer.LoadDocument(_viewerFileData);

                sw.Stop();
            }
            catch (Exception ex)
            {
                // Errors while building the mapping or loading the viewer are only logged, so
                // callers do not learn that the viewer stayed empty.
                _log.Error(ex);
            }
        }

        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
        }


        private void ContactControlChooseSender(object sender, ContactChoosenEventArgs e)
        {
            try
            {
                // Contact choices made before the container is initialized are ignored, so the
                // sender name is not written during loading.
                if (!_initialized) return;

                // The direct cast requires the sender to be a ContactControl; any other sender
                // throws, and the exception is passed to HandleException.
                var cc = (ContactControl)sender;
                // Only the sender contact fills the posting text and the SenderName field;
                // choosing a receiver does nothing here.
                if (cc.AddressType == AddressType.Sender)
                {
                    SetSenderNameInBookingControl(cc.ContactNumber, cc.Validity);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Alle Regionen, die Sichtbar sind und eine Wert enthalten, im Imageviewer markieren
        /// </summary>
        public void HighLightAllRegion()
        {
            // Collects the value region of every visible CompletionTextbox that has one, coloured
            // with the Safe colour when its validity state is Safe and with the Wrong colour for
            // any other state. The viewer is called only when at least one region was found, so
            // earlier highlights are not replaced by an empty list.
            var regions = new List<HighlightRegion>();

            foreach (var c in _completionControlContainer.AllCompletionControls)
            {
                if (c is CompletionTextbox t)
                {
                    if (t.Visible && t.ValueRegion != Rectangle.Empty)
                    {
                        regions.Add(t.Validity.State == ValidityState.Safe
                            ? new HighlightRegion(
                                "",
                                t.ValueRegion,
                                ColorsForCompletion.Safe,
                                t.ValuePage)
                            : new HighlightRegion(
                                "",
                                t.ValueRegion,
                                ColorsForCompletion.Wrong,
                                t.ValuePage));
                    }
                }
            }

            if (regions.Count > 0)
                Session.Viewer.DrawRectangle(regions);
        }

        /// <summary>
        /// Gibt true zurück, wenn Dokument geladen wurde.
        /// </summary>
        public bool DocumentLoaded => _workstation?.CurrentDocument != null;

        /// <summary>
        /// Sende Dokument nur, wenn eins geladen ist.
        /// </summary>
        public bool SendDocumentIfLoaded()
        {
            // Without a loaded document this returns false and sends nothing; otherwise the result
            // of SendDocument is returned unchanged.
            if (!DocumentLoaded) return false;

            return SendDocument();
        }
    }
}
