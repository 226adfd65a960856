/*
 * Fills the AreaCode, AccountingArea and ExternalClientNumber fields from the object row chosen in
 * ObjectNumber. It runs when a document is loaded and when the user leaves the ObjectNumber field.
 * Both paths pass the object's value row to SetAreaCodeByObjectValueRow. That method reads the
 * row's client and "Kreis" data and looks the values up in the fields' value lists through
 * services taken from the kernel. Before saving, the barcode and archive ID are captured into
 * instance fields.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;
using System;

namespace valreza.Quanetro
{
    [Programmability("QUANETRO - Kreis und Buchungskreis setzen", 999999)]
    public class CompletionEvents : CompletionEventBase
    {
        /// <summary>
        /// Static, so every instance of these events writes to the same logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionEvents));
        private string _barcode;
        private string _archiveId;

        public override void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)
        {
            // An unset Barcode field is stored as an empty string rather than null.
            _barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
            _archiveId = DocumentContainer.Header.DocumentId.ToString();
        }

        public override void OnTextChanged(object sender, OnTextChangedEventArgs e)
        {
            base.OnTextChanged(sender, e);
        }

        public override void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e)
        {
            try
            {
                // The pattern match needs the field to exist and to have non-whitespace text, so
                // documents with no external client number are skipped.
                if (e.DocumentContainer.GetFieldByInternalName("ExternalClientNumber") is DocumentField externalClientNumberField
                    && !String.IsNullOrWhiteSpace(externalClientNumberField.Text))
                {
                    // set department (abteilung - which in our case is the accounting area)
                    DocumentField objNoField = e.DocumentContainer.GetFieldByInternalName("ObjectNumber");
                    if (objNoField is not null && !String.IsNullOrWhiteSpace(objNoField.Text))
                    {
                        DocumentField areaCodeField = e.DocumentContainer.GetFieldByInternalName("AccountingArea");
                        // Only a missing or empty AccountingArea is filled, so a value already
                        // present on load is kept.
                        if (areaCodeField is null || areaCodeField.IsEmpty)
                        {
                            // Only a value-list row carries the ClientId and row data the lookup
                            // needs; free text in ObjectNumber is ignored.
                            if (objNoField.InternalValue is IValueRow objNo)
                            {
                                SetAreaCodeByObjectValueRow(objNo);
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the base handler below still runs.
                _log.Error(ex);                
            }
            // Called after the try/catch, so it runs whether or not the lookup failed.
            base.OnDocumentLoaded(sender, e);
        }

        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            try
            {
                // The null-conditional check keeps events that have no field from throwing.
                if (e.Field?.InternalName == "ObjectNumber")
                {
                    // The value being left is used, not the stored field text, so the lookup sees
                    // the row just chosen.
                    if (e.InternalValue is IValueRow valueRow)
                    {
                        SetAreaCodeByObjectValueRow(valueRow);
                    }
                }
                base.OnFieldLeaving(sender, e);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void SetAreaCodeByObjectValueRow(IValueRow valueRow)
        {
            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            Field extClien = fieldService.GetFieldByInternalName("ExternalClientNumber");
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // A ClientId of zero or less logs an error and leaves every field unchanged.
            if (valueRow.ClientId > 0)
            {
                Client client = clientService.Get(valueRow.ClientId);
                SetFieldValue(extClien, client.ExternalNumber);

                // Set Kreis
                string area = valueRow.TryGetRowData<string>("Kreis");
                Field areaCodeField = fieldService.GetFieldByInternalName("AreaCode");
                IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
                IDatabaseSearchCacheList areaCodeList = valueListService.CreateDatabaseSearchCache(areaCodeField.ValueLists, false);
                // The "Kreis" value from the object row is the key, scoped to the object's client.
                ValueRow areaCodeRow = areaCodeList.GetEntryByKey(area, valueRow.ClientId);
                SetFieldValue(areaCodeField.Id, areaCodeRow);

                // WenID nach Preference : ExtClientNo/Kreis/WegenID -> ExtClientNo/Kreis -> ExtClientNo
                Field accountingAreaField = fieldService.GetFieldByInternalName("AccountingArea");
                IDatabaseSearchCacheList accountingAreasList = valueListService.CreateDatabaseSearchCache(accountingAreaField.ValueLists, false);
                // Lookup goes from most specific to least specific key. For example, with external
                // number "100", Kreis "7" and object key "42", it tries "100/7/42", then "100/7",
                // then "100".
                string key = client.ExternalNumber + "/" + area + "/" + valueRow.Key;
                // A null filter is passed to every AccountingArea lookup below.
                DatabaseSearchCacheFilter fil = null;
                ValueRow row = accountingAreasList.GetEntryByKey(key, valueRow.ClientId, fil);
                if (row is null)
                {
                    key = client.ExternalNumber + "/" + area;
                    row = accountingAreasList.GetEntryByKey(key, valueRow.ClientId, fil);
                    if (row is null)
                    {
                        key = client.ExternalNumber;
                        row = accountingAreasList.GetEntryByKey(key, valueRow.ClientId, fil);
                    }
                }
                // If none of the three keys matches, AccountingArea keeps its current value.
                if (row is not null)
                {
                    SetFieldValue(accountingAreaField.Id, row);
                }
            }
            else
            {
                _log.ErrorFormat("Mandant nicht in Objektzeile {0} gesetzt!", valueRow);
            }
        }
    }
}
