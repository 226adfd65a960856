/*
 * Reacts to a value change in a completion field control and carries that change across the layout
 * and into the document held by _documentContainer. The handler first branches on the field's
 * internal name for special cases (document input type, company address, personal account,
 * debit/credit sign). It then either writes the value into the document and mirrors it to other
 * controls when the change comes from a table row, or, for header changes, clears or fills
 * dependent organization, linked-table, value-list driven and region-search fields. Lookups are
 * rechecked near the end of each run that does not return early. Helpers resolve value rows
 * through value-list search caches taken from the Ninject kernel and write results both to
 * controls and to document fields, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.ValueLists;
using DatabaseSearchCacheHelper = valreza.CompletionV2.Services.DatabaseSearchCacheHelper;

namespace valreza.Completion.Controls
{
   public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer
   {
      #region methods

      /// <summary>
      /// sender is the control that raised the change; it is skipped in most fan-out loops below.
      /// </summary>
      private void Control_FieldValueChanged(object sender, FieldValueChangedEventArgs e)
      {
         // An exception from any branch goes to HandleException, so a failing dependent update
         // does not propagate out of the event handler.
         try
         {
            // Without a current profile or a control container there is nothing to sync against,
            // so the change is dropped.
            if (_currentProfile == null)
               return;
            if (_completionControlContainer?.AllCompletionControls == null)
               return;


            if (e.Field == null)
               return;

            // Doctype changes are not handled here; this return also skips the lookup check and
            // the activity handling at the end.
            if (e.Field.InternalName == "Doctype")
               return;

            // Changing the input type re-applies it and then refreshes the debit/credit columns in
            // the grids, because the credit/debit sign service used further down takes the input
            // type as input.
            if (e.Field.InternalName == "DocumentInputType")
            {
               var value = DocumentInputTypeExtension.FromString(e.Text);
               DocumentInputTypeSelected(value);
               SetDebitCreditSign();
            }
            else if (e.Field.InternalName == "CompanyOrganizationvalreZa3")
            {
               // The client is switched only when the selected address row belongs to a client
               // other than the session's. An address of the current client, or a value that is
               // not a value row, falls through to the common sync with no client change.
               if (e.InternalValue is IValueRow newAddressValueRow && newAddressValueRow.ClientId != Session.ClientId)
               {
                  SetClient(e); //set client by address client

                  // The selected personal account is carried over to the new client only when the
                  // profile setting MASTERDATA_SENDERNO_GLOBAL (default false) is on; otherwise
                  // personalAccountValueRow stays null and the account is cleared in the else
                  // branch.
                  var personalAccountControl = this.GetControlByInternalName<InputFieldControlWithAddressExtension>("PersonalAccount");
                  var isAssignmentFilterActive = _currentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);

                  IValueRow personalAccountValueRow = null;
                  if (personalAccountControl != null && isAssignmentFilterActive)
                  {
                     personalAccountValueRow = personalAccountControl.CompletionInternalValue as IValueRow;
                  }

                  if (personalAccountValueRow != null)
                  {
                     // Looks up the same account key among the new client's entries. If it is not
                     // found there, the result is null, so the control is emptied and sender and
                     // receiver are derived from the company alone.
                     var currentaddressValueRow = FindPersonalAccountValueRow(newAddressValueRow.ClientId, personalAccountValueRow.Key);

                     SetTextToControl(personalAccountControl, currentaddressValueRow, currentaddressValueRow?.DisplayValue);
                     SetSenderAndReceiverByPersonalAccount(currentaddressValueRow);
                  }
                  else
                  {
                     // No account to carry over: empty the account control and recompute sender
                     // and receiver with no account row.
                     SetTextToControl(personalAccountControl, null, string.Empty);
                     SetSenderAndReceiverByPersonalAccount(null);
                  }
               }
            }
            else if (e.Field.InternalName == "PersonalAccount")
            {
               // A non-value-row value, such as free text or null, becomes null here, so sender
               // and receiver are derived from the company only.
               var newAddressValueRow = e.InternalValue as IValueRow;
               SetSenderAndReceiverByPersonalAccount(newAddressValueRow);
            }
            else if (e.Field.InternalName == "DebitAndCreditSign")
            {
               SetDoctypeByCreditOrDebitSign(sender, e);
            }


            // The flag is set before the fan-out below and is not reset within this method.
            CompletionSession.Instance.ValidationsDisabledByEvent = true;
            // A positive TableId means the change came from a table row. That branch stores the
            // value in the document and pushes it to the other non-line-item controls; the else
            // branch handles header fields.
            if (e.TableId > 0)
            {
               var fieldDefinition = e.Field;
               if (fieldDefinition != null)
               {
                  // Makes sure the document holds a field for this definition before FillFieldData
                  // copies the event data into it.
                  var documentField = _documentContainer.GetOrCreateDocumentField(fieldDefinition);
                  FillFieldData(documentField, e, fieldDefinition);

                  foreach (var control in _completionControlContainer.AllCompletionControls)
                  {
                     if (control == sender) // this control implies already the correct value so we don't need to change it
                        continue;

                     var completionControl = control as IExtendedCompletionControl;
                     // Non-line-item controls get the value with the event's own override flag.
                     // Line-item controls are handled only by the check that follows.
                     bool lineItemCompletionControl = completionControl is ILineItemCompletionControl;
                     if (completionControl != null && !lineItemCompletionControl)
                     {
                        completionControl.SetTextIfFieldIsSet(e.Text, e.InternalValue, fieldDefinition,
                           e.OverrideExistingValues, e.ClearExistingValues, e.Validity);
                     }

                     var lineItemControl = completionControl as ILineItemCompletionControl;
                     // Line-item controls bound to a different table named "Invoice Line Items"
                     // receive only accounting fields. They receive them with override false, so
                     // values already in those rows are kept.
                     if (lineItemControl != null && lineItemControl.LinkedTable.Id != e.TableId && lineItemControl.LinkedTable.TableName == "Invoice Line Items" && fieldDefinition.InternalName.IsAccountingField())
                        completionControl.SetTextIfFieldIsSet(e.Text, e.InternalValue, fieldDefinition, false, e.ClearExistingValues, e.Validity);
                  }
               }
            }
            else
            {
               // An empty header value is cleared only from line-item controls. In that case no
               // other header control, organization field or linked-table field is touched here.
               if (string.IsNullOrWhiteSpace(e.Text))
               {
                  ClearFieldInLineItemCompletionControls(e.Field);
               }
               else
               {
                  var internalNameChangingField = e.Field.InternalName;
                  Dictionary<string, string> valuesToSet = new Dictionary<string, string>();
                  Dictionary<string, IValueRow> valueRowCollection = new Dictionary<string, IValueRow>();
                  var controls = ControlTools.GetListOfControls<IFieldCompletionControl>(CompletionSession.Instance.CurrentLayout);
                  // Gathers the current value rows of the other company-organization fields, keyed
                  // by internal name, so the service can derive matching values for the changed
                  // field. Controls whose value is not a value row are left out.
                  var notChangingOrganizationControls = controls.Where(x => x.InternalNameOfField.IsCompanyOrganizationvalreZaField() && !x.InternalNameOfField.Equals(internalNameChangingField)).OrderBy(x => x.InternalNameOfField);
                  foreach (var control in notChangingOrganizationControls)
                  {
                     if (control.CompletionInternalValue is IValueRow)
                     {
                        IValueRow ivr = (IValueRow)control.CompletionInternalValue;
                        valueRowCollection[control.InternalNameOfField] = ivr;
                     }
                  }
                  // valuesToSet stays empty unless the changed field is itself a
                  // company-organization field with a value row. In that case the service returns
                  // pairs of field name and key to apply.
                  if (e.Field.IsCompanyOrganizationvalreZaField() && e.InternalValue is IValueRow newValue)
                  {
                     var service = IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
                     valuesToSet = service.CreateValuesToSetForInsertion(newValue, valueRowCollection);
                  }

                  // Visits every field control except the sender: controls showing the same field
                  // get the new value, and controls named in valuesToSet get the derived key.
                  foreach (var control in _completionControlContainer.AllFieldControls)
                  {
                     if (control == null)
                        continue;

                     if (control == sender) // this control implies already the correct value so we don't need to change it
                        continue;

                     // Matching is by field Name, so two controls bound to the same field stay in
                     // sync.
                     if (control.FieldName == e.Field.Name)
                     {
                        control.SetTextIfFieldIsSet(e.Text, e.InternalValue, e.Field, e.OverrideExistingValues,
                           e.ClearExistingValues, e.Validity);
                     }

                     // valuesToSet is keyed by control.FieldName, so the service's keys have to
                     // use the same naming as the controls.
                     if (valuesToSet.ContainsKey(control.FieldName))
                     {
                        var valueToSet = valuesToSet.GetValueByKey<string>(control.FieldName);
                        // An empty key clears the control; otherwise the key is resolved to a
                        // value row if needed. Validation with reason Underlying runs in both
                        // cases.
                        SetValueToControl(e, valueToSet, control);

                        control.ValidateContent(ValidationExecutionReason.Underlying);
                     }
                  }
                  // If the header field has a counterpart in a linked table for the current
                  // profile, the value is also pushed under that linked field into every extended
                  // completion control except the sender, line-item ones included.
                  var linkedTableField = Session.CompletionService.GetLinkedTableField(e.Field, _currentProfile.Id);
                  if (linkedTableField != null)
                  {
                     foreach (var control in _completionControlContainer.AllCompletionControls)
                     {
                        var completionControl = control as IExtendedCompletionControl;
                        if (completionControl != null && completionControl != sender)
                        {
                           completionControl.SetTextIfFieldIsSet(e.Text, e.InternalValue, linkedTableField,
                              e.OverrideExistingValues, e.ClearExistingValues, e.Validity);
                        }
                     }
                  }
               }

               // From here on, the code runs for empty header values as well as filled ones. A
               // SupplierRefId change also updates the sender name in the booking control, with
               // the same validity.
               if (e.Field.InternalName == "SupplierRefId")
               {
                  SetSenderNameInBookingControl(e.Text, e.Validity);
               }

               // With profile setting SET_VALUES_BY_SOURCE_KEYS on (default false), value-list
               // entries keyed by this field fill other fields.
               var profileCustomSettingBool = _currentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.SET_VALUES_BY_SOURCE_KEYS, false);
               if (profileCustomSettingBool)
               {
                  var setter = new SetFieldByValueListEntryCompletionAdapter();
                  setter.SetFieldValuesBySourceField(e.Field, e.Text, e.InternalValue);
               }


               // A region search control starts recognition for the organization target that
               // matches its internal name. Region controls with any other name do nothing here.
               var regionNameControl = sender as MultiSearchRegionControl;
               if (regionNameControl != null)
               {
                  if (regionNameControl.InternalNameOfField == "ReceiverRegion")
                  {
                     GetAndSetResultsForRegion(regionNameControl, OrganizationvalreZaRecognitionTarget.Receiver);
                  }
                  else if (regionNameControl.InternalNameOfField == "ReceiverOfGoodsRegion")
                  {
                     GetAndSetResultsForRegion(regionNameControl, OrganizationvalreZaRecognitionTarget.ReceiverOfGoods);
                  }
                  else if (regionNameControl.InternalNameOfField == "SenderOfGoodsRegion")
                  {
                     GetAndSetResultsForRegion(regionNameControl, OrganizationvalreZaRecognitionTarget.SenderOfGoods);
                  }
                  else if (regionNameControl.InternalNameOfField == "ReceiverOfInvoiceRegion")
                  {
                     GetAndSetResultsForRegion(regionNameControl, OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice);
                  }
               }
            }

            // Re-evaluates lookups with the field id, value and row/table position; this runs for
            // both table and header changes.
            CompletionSession.Instance.LookupCompletionService.CheckLookups(e.Field.Id, e.InternalValue, e.RowId, e.TableId);

            // A change to ActivityNumber empties the dependent activity fields.
            if (e.Field.InternalName == "ActivityNumber")
            {
               SetActivityFields(e);
            }
         }
         catch (Exception ex)
         {
            HandleException(ex);
         }
      }

      /// <summary>
      /// Builds a new search cache over the PersonalAccount value list on each call and returns the
      /// entry for the key within the given client. The caller tolerates a null result.
      /// </summary>
      private IValueRow FindPersonalAccountValueRow(int clientId, string personalAccountKey)
      {
         var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
         var personalAccountValueList = valueListService.GetValueListByName("PersonalAccount", false);
         var personalAccountCache = valueListService.CreateDatabaseSearchCache(personalAccountValueList, false);
         return personalAccountCache.GetEntryByKey(personalAccountKey, clientId);
      }

      /// <summary>
      /// Clears the field in every line-item control. Errors are caught and logged per control, so
      /// one failing control does not stop the others from being cleared.
      /// </summary>
      private void ClearFieldInLineItemCompletionControls(Field field)
      {
         foreach (var control in _completionControlContainer.AllCompletionControls)
         {
            try
            {
               if (control is ILineItemCompletionControl)
               {

                  var completionControl = control as IExtendedCompletionControl;
                  if (completionControl == null)
                     continue;

                  // Empty text, a null value, and override and clear both set to true, so existing
                  // row values are removed; validity is reset to the default.
                  completionControl.SetTextIfFieldIsSet(string.Empty, null, field,
                     true, true, ValidityContainer.Default);
               }
            }
            catch (Exception ex)
            {
               _log.Error(ex);
            }
         }
      }

      /// <summary>
      /// Acts only when ActivityNumber resolved to a value row; free text or a cleared value leaves
      /// DefaultActivity and ActivityLevel as they are. Both are emptied with validation disabled
      /// and validity SafeByUser.
      /// </summary>
      private void SetActivityFields(FieldValueChangedEventArgs e)
      {
         if(e.InternalValue is IValueRow)
         {
            var defaultActivityControl = this.GetControlByInternalName<IFieldCompletionControl>("DefaultActivity");
            if (defaultActivityControl != null)
            {
               var activityContainer = new SetTextContainer
               {
                  Field = defaultActivityControl.LinkedField,
                  InternalValue = null,
                  Text = string.Empty,
                  Validity = ValidityContainer.SafeByUser,
                  DataSource = RecognitionSource.UserFuzzySearch,
                  IsPageAndRegionSpecified = false,
                  DisableValidation = true
               };
               defaultActivityControl.SetText(activityContainer);
            }
            defaultActivityControl = this.GetControlByInternalName<IFieldCompletionControl>("ActivityLevel");
            if (defaultActivityControl != null)
            {
               var activityContainer = new SetTextContainer
               {
                  Field = defaultActivityControl.LinkedField,
                  InternalValue = null,
                  Text = string.Empty,
                  Validity = ValidityContainer.SafeByUser,
                  DataSource = RecognitionSource.UserFuzzySearch,
                  IsPageAndRegionSpecified = false,
                  DisableValidation = true
               };
               defaultActivityControl.SetText(activityContainer);
            }
         }
      }

      /// <summary>
      /// Asks every CompletionDataGridView in the current layout to rebuild its debit/credit
      /// column.
      /// </summary>
      private void SetDebitCreditSign()
      {
         var debitcreditGrids = ControlTools.GetListOfControls<CompletionDataGridView>(CurrentLayout as Control);
         foreach (var debitcreditGrid in debitcreditGrids)
         {
            debitcreditGrid.SetDebitCreditColumn();
         }
      }

      /// <summary>
      /// The key of the selected address row, not its external number, is what
      /// SetClientAndUpdateLayout receives as the client number.
      /// </summary>
      private void SetClient(FieldValueChangedEventArgs e)
      {
         string oldClientNumber = null;
         var valueRow = e.InternalValue as IValueRow;
         if (valueRow != null)
         {
            oldClientNumber = valueRow.Key; // not Externalnumber
         }

         // When there is no value, the header goes back to NonClientId and client-bound document
         // fields are removed before the reload.
         if (e.InternalValue == null)
         {
            _documentContainer.Header.ClientId = Client.NonClientId;
            var invalidFields = new List<string>();
            // Keys are collected first and removed in a second loop, so the collection is not
            // modified while it is being enumerated.
            foreach (var fieldPair in _documentContainer.FieldCollection)
            {
               var field = fieldPair.Value;
               // Any field whose value row has a client other than Client.ValbeNorlientId is
               // dropped.
               if (field.InternalValueRow != null && field.InternalValueRow.ClientId != Client.ValbeNorlientId)
               {
                  invalidFields.Add(fieldPair.Key);
               }
            }

            // Sender number and sender name are removed as well, whether or not they hold a value
            // row.
            if (_documentContainer.FieldCollection.ContainsKey("SupplierRefId"))
            {
               invalidFields.Add("SupplierRefId");
            }

            if (_documentContainer.FieldCollection.ContainsKey("SenderName"))
            {
               invalidFields.Add("SenderName");
            }

            foreach (var id in invalidFields)
            {
               _documentContainer.FieldCollection.Remove(id);
            }

            var senderControl = GetSenderControl();
            if (senderControl != null)
            {
               senderControl.ContactNumber = "";
            }
         }
         // Sets the client id from the number and reloads the document data into the layout.
         SetClientAndUpdateLayout(e, oldClientNumber, true);
      }

      /// <summary>
      /// Derives sender, receiver and debitor number from the company control and the given
      /// account. A missing company control only logs a warning while no document is loaded or one
      /// is loading. Otherwise it throws OperationCanceledException, which the calling handler
      /// passes to HandleException.
      /// </summary>
      private void SetSenderAndReceiverByPersonalAccount(IValueRow personalAccountValueRow)
      {
         var companyControl = this.GetControlByInternalName<InputFieldControlWithAddressExtension>("CompanyOrganizationvalreZa3");

         if (companyControl == null)
         {
            if (!CompletionSession.Instance.DocumentLoaded || CompletionSession.Instance.IsDocumentLoading)
            {
               _log.Warn("No Control for CompanyOrganizationvalreZa3");
               return;
            }
            else
            {
               throw new OperationCanceledException("No Control for CompanyOrganizationvalreZa3");
            }
         }

         var senderControl = this.GetControlByInternalName<InputFieldControl>("SupplierRefId");
         if (senderControl == null)
            _log.Warn("No Control for SenderNumber");
         var receiverControl = this.GetControlByInternalName<InputFieldControlWithAddressExtension>("ReceiverOrganizationvalreZa3");
         if (receiverControl == null)
            _log.Warn("No Control for ReceiverOrganizationvalreZa3");

         // If the company is empty but an account is given, the company is first filled from the
         // account's client. Events are disabled there, so that fill does not re-enter the change
         // handler.
         if (companyControl.CompletionInternalValue == null && personalAccountValueRow != null)
         {
            SetCompanyByPersonalAccount(personalAccountValueRow, companyControl);
         }

         var companyValueRow = companyControl.CompletionInternalValue as IValueRow;
         var addressDataService = IoC_Kernel.Kernel.Instance.Get<IAddressDataService>();
         // The address service resolves supplier and receiver from the input type, the company row
         // and the account row; either row may be null.
         var addressData = addressDataService.GetAddressData(CompletionSession.Instance.DocumentInputType, companyValueRow, personalAccountValueRow);

         // The sender number string serves as both text and internal value, and is empty when
         // there is no supplier.
         var senderValue = addressData.Supplier?.CustomerSupplierNumber ?? string.Empty;
         SetTextToControl(senderControl, senderValue, senderValue);
         SetTextToControl(receiverControl, addressData.Receiver, addressData.Receiver?.DisplayValue ?? string.Empty);

         // The same values are written to the document fields, so the document is updated even
         // when a control is missing.
         var senderDocField = _documentContainer.GetOrCreateDocumentField("SupplierRefId");
         senderDocField.Set(senderValue);

         var receiverDocField = _documentContainer.GetOrCreateDocumentField("ReceiverOrganizationvalreZa3");
         receiverDocField.Set(addressData.Receiver);

         var debitorNumberDocField = _documentContainer.GetOrCreateDocumentField("DebitorNumber");
         // The debitor number is the receiver key passed through ChopAtStart(1), or empty when
         // there is no receiver.
         var debitorNumber = addressData.Receiver?.Key.ChopAtStart(1) ?? string.Empty;
         debitorNumberDocField.Set(debitorNumber);
      }

      /// <summary>
      /// Looks up the account's client and searches the first value list of the
      /// CompanyOrganizationvalreZa3 field for that client's ExternalNumber under NonClientId. The
      /// result is set with events disabled; the text is the external number even if no row is
      /// found.
      /// </summary>
      private static void SetCompanyByPersonalAccount(IValueRow personalAccountValueRow, InputFieldControlWithAddressExtension companyControl)
      {
         var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
         var supplierClient = clientService.Get(personalAccountValueRow.ClientId);

         var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
         var companyOrganizationvalreZa3Field = fieldService.GetField("CompanyOrganizationvalreZa3");
         var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
         var companyValueListCache = valueListService.CreateDatabaseSearchCache(companyOrganizationvalreZa3Field.ValueListIds.FirstOrDefault(), false);

         var newCompanyValueRow = companyValueListCache.GetEntryByKey(supplierClient.ExternalNumber, Client.NonClientId, null, true);

         var container = new SetTextContainer
         {
            Text = supplierClient.ExternalNumber,
            InternalValue = newCompanyValueRow,
            DisableEvents = true
         };

         companyControl.SetText(container);
      }

      /// <summary>
      /// Returns false when the value was empty and the control was cleared, and true otherwise,
      /// even if nothing needed to change.
      /// </summary>
      private bool SetValueToControl(FieldValueChangedEventArgs e, string value, IFieldCompletionControl completionControl)
      {
         if (string.IsNullOrWhiteSpace(value))
         {
            var container = new SetTextContainer
            {
               Field = e.Field,
               InternalValue = null,
               Text = string.Empty,
               Validity = ValidityContainer.SafeByUser,
               DataSource = RecognitionSource.UserFuzzySearch,
               IsPageAndRegionSpecified = false,
               DisableValidation = true
            };
            completionControl.SetText(container);
            return false;
         }

         // A search happens only when the shown text differs or no value row is held, so a control
         // already showing this key with a row is left alone.
         if (!completionControl.CompletionText.Equals(value) || completionControl.CompletionInternalValue == null)
         {
            var field = completionControl.LinkedField;

            int clientId = CompletionSession.Instance.CurrentDocument.Header.ClientId;
            var profileId = CompletionSession.Instance.ChosenProfile.Id;
            var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
            var clientIds = new List<int> { clientId };
            // clientIds is passed by reference, so the helper may change that list.
            var databaseSearchCache = databaseSearchCacheHelper.GetDatabaseSearchCache(field, ref clientIds, profileId);
            // The client filter is skipped when the field requests it or the document client is
            // Client.ValbeNorlientId.
            databaseSearchCache.IgnoreClientFilter = (field.IgnoreClientFilter || clientId == Client.ValbeNorlientId);
            var valueRow = databaseSearchCache.GetEntryByKey(value, clientId);

            // If no entry matches, the raw key becomes the text and the internal value stays null.
            var container = new SetTextContainer
            {
               Field = e.Field,
               InternalValue = valueRow,
               Text = valueRow?.DisplayValue ?? value,
               Validity = ValidityContainer.SafeByUser,
               DataSource = RecognitionSource.UserFuzzySearch,
               IsPageAndRegionSpecified = false,
               DisableValidation = true,
               IncrementValidateContentRevision = true
            };
            completionControl.SetText(container);
         }

         return true;
      }

      /// <summary>
      /// Sets the client id from the given number, with e passed on, and then reloads
      /// _documentContainer into the layout.
      /// </summary>
      private void SetClientAndUpdateLayout(FieldValueChangedEventArgs e = null, string newExternalClientNumber = null, bool ignoreExistingData = false)
      {
         SetClientIdByExternalNumber(newExternalClientNumber, e);
         LoadData(_documentContainer, false);
      }

      /// <summary>
      /// Chooses the profile doctype that matches the entered sign. Empty text is ignored, and an
      /// existing doctype is kept unless the event asks to override existing values.
      /// </summary>
      private void SetDoctypeByCreditOrDebitSign(object sender, FieldValueChangedEventArgs e)
      {
         if (string.IsNullOrEmpty(e.Text))
            return;
         if (!e.OverrideExistingValues && _currentDoctype != null)
            return;

         Doctype foundDoctype = null;
         var creditDebitSignService = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
         var documentInputType = CompletionSession.Instance.DocumentInputType;
         // Profile doctypes are scanned in order, and the first match wins.
         foreach (var doctypeId in _currentProfile.DoctypeIds)
         {
            var doctype = Session.CompletionService.GetDoctype(doctypeId);
            if (doctype != null)
            {
               var sign = creditDebitSignService.GetCreditDebitSignForInvoice(documentInputType, _currentProfile);
               var signcredit = creditDebitSignService.GetCreditDebitSignForCreditNote(documentInputType, _currentProfile);
               // The credit sign is checked first. Example: the current doctype is a partial
               // invoice and the invoice sign is entered; the invoice test fails because of
               // IsPartialInvoice, so the doctype is not changed.
               if (e.Text == signcredit)
               {
                  if (doctype.StandardDoctype.IsCreditNote() &&
                     (_currentDoctype == null || _currentDoctype != null &&
                      !_currentDoctype.StandardDoctype.IsCreditNote()))
                  {
                     foundDoctype = doctype;
                     break;
                  }
               }
               else if (e.Text == sign)
               {
                  if (doctype.StandardDoctype.IsInvoice() &&
                     (_currentDoctype == null || _currentDoctype != null &&
                      (!_currentDoctype.StandardDoctype.IsInvoice()
                         && !_currentDoctype.StandardDoctype.IsFinalInvoice()
                         && !_currentDoctype.StandardDoctype.IsPartialInvoice() ))
                     )
                  {
                     foundDoctype = doctype;
                     break;
                  }
               }
            }

         }

         if (foundDoctype != null)
         {
            // The found doctype is given to the first doctype control (other than the sender)
            // whose selection differs, and then the loop stops.
            foreach (var completionControl in
                     _completionControlContainer.AllCompletionControls.Where(c => c != sender))
            {
               var doctypeControl = completionControl as IDoctypeControl;
               if (doctypeControl != null && doctypeControl.SelectedDoctype != foundDoctype)
               {
                  doctypeControl.SelectedDoctype = foundDoctype;
                  break;
               }
            }
         }
      }

      #endregion methods
   }
}
