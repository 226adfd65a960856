using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace valreza.DocumentTranslation
{
    [Localizable(true)]
    public class RecognitionDocumentToDocumentContainer : IRecognitionDocumentToDocumentContainer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionDocumentToDocumentContainer));

        public DocumentContainer Translate(RecognitionDocument recognitionDocumentAsSource, Profile profile)
        {
            return Translate(null, recognitionDocumentAsSource, profile);
        }

        public DocumentContainer Translate(DocumentContainer documentContainerAsTarget, RecognitionDocument recognitionDocumentAsSource, Profile profile)
        {
            if (recognitionDocumentAsSource == null) throw new ArgumentNullException(nameof(recognitionDocumentAsSource));
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (profile.Id <= 0) throw new ArgumentOutOfRangeException(nameof(profile) + "." + nameof(profile.Id), profile.Id, "Profile Id muss be greater than 0");

            if (documentContainerAsTarget == null)
            {
                if ((documentContainerAsTarget = recognitionDocumentAsSource.DocumentContainer as DocumentContainer) == null)
                {
                    documentContainerAsTarget = new DocumentContainer();
                    if (recognitionDocumentAsSource.DocumentContainer is DocumentContainer source && documentContainerAsTarget != source)
                    {
                        foreach (var pair in source.PropertyCollection)
                        {
                            documentContainerAsTarget.PropertyCollection[pair.Key] = pair.Value.Copy();
                        }
                    }
                }

                if (recognitionDocumentAsSource.DataTables.Any())
                    documentContainerAsTarget.LineItemData.Clear();
            }
            if (documentContainerAsTarget.Header == null)
                documentContainerAsTarget.Header = new DocumentHeader();
            if (documentContainerAsTarget.Header.DocumentId == Guid.Empty)
            {
                documentContainerAsTarget.Header.DocumentId = Guid.Parse(recognitionDocumentAsSource.ArchiveId);
            }
            if (recognitionDocumentAsSource.ClientId > 0)
            {
                documentContainerAsTarget.Header.ClientId = recognitionDocumentAsSource.ClientId;
            }
            documentContainerAsTarget.Header.AssignedProfileName = profile.Name;
            documentContainerAsTarget.Header.AssignedProfileId = profile.Id;

            IFieldService fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var barcodeField = fieldService.GetFieldByInternalName("Barcode");
            if (barcodeField != null)
            {
                var barcodeValue = recognitionDocumentAsSource.GetFinalResult(barcodeField);
                if (barcodeValue != null)
                {
                    documentContainerAsTarget.Barcode = barcodeValue.Text;
                }
            }
            var disableAlternatives = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);

            documentContainerAsTarget.FieldCollection = new Dictionary<string, DocumentField>(recognitionDocumentAsSource.Results.Count);
            foreach (var resultPair in recognitionDocumentAsSource.Results)
            {
                var recognitionResult = resultPair.Value;
                if (!recognitionResult.IsEmpty)
                {
                    var documentField = ConvertTo(recognitionResult, fieldService, disableAlternatives);
                    documentContainerAsTarget.FieldCollection[resultPair.Key] = documentField;
                }
            }

            documentContainerAsTarget.PageCollection = new Dictionary<int, DocumentPage>(recognitionDocumentAsSource.Pages.Count);
            foreach (var pagePair in recognitionDocumentAsSource.Pages)
            {
                var documentPage = new DocumentPage();
                foreach (var resultPair in pagePair.Value.Results)
                {
                    var fieldId = resultPair.Key;
                    if (fieldId <= 0)
                        continue;
                    var field = fieldService.GetField(fieldId);

                    if (!documentPage.FieldCollection.ContainsKey(field.Name))
                        documentPage.FieldCollection.Add(field.Name, new List<DocumentField>(resultPair.Value.Count));

                    foreach (var recognitionResult in resultPair.Value)
                    {
                        var documentField = ConvertTo(recognitionResult, fieldService, disableAlternatives);
                        documentField.RequiredForExport = true;
                        var documentFieldList = documentPage.FieldCollection[field.Name];
                        documentFieldList.Add(documentField);
                    }
                }
                documentContainerAsTarget.PageCollection.Add(pagePair.Key, documentPage);
            }

            if (recognitionDocumentAsSource.DataTables != null)
            {
                foreach (var dataTable in recognitionDocumentAsSource.DataTables)
                {
                    if (dataTable.TableName != null &&
                        dataTable.TableName.StartsWith("ICR_"))
                        continue;

                    documentContainerAsTarget.AddResult(dataTable);
                }
            }
            documentContainerAsTarget.IsStatisticMode = recognitionDocumentAsSource.Mode == ManagerMode.Statistic;
            documentContainerAsTarget.Mode = recognitionDocumentAsSource.Mode;
            documentContainerAsTarget.CanProcessDark = recognitionDocumentAsSource.CanProcessDark;
            documentContainerAsTarget.AllValid = recognitionDocumentAsSource.AllSafe;
            return documentContainerAsTarget;
        }

        public DocumentField ConvertTo(RecognitionResult recognitionResult, IFieldService fieldService, bool disableAlternatives)
        {
            if (recognitionResult == null) throw new ArgumentNullException(nameof(recognitionResult));

            recognitionResult.AdjustResultIfAlternativesExist(disableAlternatives);

            Learning.Domain.Entities.Recognition.Field field = null;
            if (recognitionResult.FieldId > 0)
            {
                field = fieldService.TryGetField(recognitionResult.FieldId);
            }

            if (field == null && !string.IsNullOrWhiteSpace(recognitionResult.FieldName))
            {
                field = fieldService.TryGetField(recognitionResult.FieldName);
            }

            if (field == null)
            {
#if DEBUG
                if (recognitionResult.FieldName != "AllgemeinerText")
                {
                    _log.Error($"Field '{recognitionResult.FieldName}' or id '{recognitionResult.FieldId}' not found!");
                }
#endif
            }

            string internalNameOfField;
            if (recognitionResult.DoctypeId > 0)
                internalNameOfField = "Doctype";
            else
                internalNameOfField = field?.InternalName ?? "";
            var documentField = new DocumentField
            {
                FieldId = field?.Id ?? -1,
                FieldName = recognitionResult.FieldName,
                InternalNameOfField = internalNameOfField,
                DoctypeId = recognitionResult.DoctypeId,
                Text = recognitionResult.Text,
                InternalValue = recognitionResult.InternalValue,
                RecognitionDate = recognitionResult.RecognitionDate,
                RequiredForExport = true,
                Page = recognitionResult.Page,
                Region = recognitionResult.Region,
                RecognitionSource = recognitionResult.RecognitionSource,
                Validity = recognitionResult.Validity,
                SecurityStageType = recognitionResult.SecurityStageType,
                LookupViewResult = recognitionResult.LookupViewResult,
                ClientId = recognitionResult.ClientId,
                SplitDistribution = recognitionResult.SplitDistribution,
                SplitDistributionIndex = recognitionResult.SplitDistributionIndex,
                Alternatives = new List<DocumentField>()
            };
            if (recognitionResult.AlternativeResults != null && recognitionResult.AlternativeResults.Count > 1)
            {
                foreach (RecognitionResult item in recognitionResult.AlternativeResults)
                {
                    if (item == recognitionResult)
                        continue;
                    var alternativeDocumentField = ConvertTo(item, fieldService, disableAlternatives);
                    alternativeDocumentField.RequiredForCompletion = false;
                    alternativeDocumentField.RequiredForExport = false;
                    documentField.Alternatives.Add(alternativeDocumentField); //alternate with specified confidence
                }
            }
            else if (recognitionResult.Alternatives != null && recognitionResult.Alternatives.Count > 1)
            {
                foreach (var alternativeValue in recognitionResult.Alternatives)
                {
                    var alternateValue = new DocumentField
                    {
                        FieldName = recognitionResult.FieldName,
                        FieldId = recognitionResult.FieldId,
                        Text = alternativeValue,
                        RequiredForCompletion = false,
                        RequiredForExport = false,
                        RecognitionSource = recognitionResult.RecognitionSource,
                        RecognitionDate = recognitionResult.RecognitionDate
                    }; //alternate without a confidence
                    documentField.Alternatives.Add(alternateValue);
                }
            }
            if (documentField.Alternatives.Count == 0)
            {
            }
            else if (documentField.Alternatives.Count == 1)
            {
                documentField.Alternatives = new List<DocumentField>();
            }
            else if (documentField.Alternatives.GroupBy(x => x.Text).Count() == 1)
            {
                documentField.Alternatives = new List<DocumentField>();
            }
            else if (documentField.Alternatives.Count > 1)
            {
                if (disableAlternatives)
                {
                    documentField.Alternatives = new List<DocumentField>();
                    return documentField;
                }
                if (!string.IsNullOrWhiteSpace(documentField.Text))
                {
                    _log.WarnFormat("Es sind mehrere Alternativen vorhanden! Der Wert '{0}' wird gelöscht!", documentField.Text);
                }
                documentField.ClearData(true);
            }

            if (recognitionResult.MultipleValues.Any())
            {
                foreach (var multipleValue in recognitionResult.MultipleValues)
                {
                    multipleValue.AlternativeResults.Clear();
                    multipleValue.Alternatives.Clear();
                    var documentFieldSubItem = ConvertTo(multipleValue, fieldService, disableAlternatives);
                    documentFieldSubItem.RequiredForCompletion = false;
                    documentFieldSubItem.RequiredForExport = false;
                    documentField.MultipleValues.Add(documentFieldSubItem);
                }
            }
            documentField.RecognitionDate = recognitionResult.RecognitionDate;

            return documentField;
        }

        public void WriteBackToRecognitionDocument(DocumentContainer documentContainer, RecognitionDocument recognitionDocument)
        {
            if (documentContainer == null || recognitionDocument == null) return;
            foreach (var pair in documentContainer.FieldCollection)
            {
                var documentField = pair.Value;
                var key = pair.Key;

                RecognitionResult recognitionResult;
                if (!recognitionDocument.Results.ContainsKey(key))
                {
                    recognitionResult = new RecognitionResult
                    {
                        RecognitionSource = RecognitionSource.WebCorrection,
                        FieldName = documentField.FieldName,
                        InternalNameOfField = documentField.InternalNameOfField,
                        FieldId = documentField.FieldId
                    };
                    recognitionDocument.Results.Add(key, recognitionResult);
                }

                recognitionResult = recognitionDocument.Results[key];
                if (!string.IsNullOrWhiteSpace(documentField.Text))
                {
                    if (recognitionResult.RecognitionDate < documentField.RecognitionDate)
                    {
                        recognitionResult.Text = documentField.Text;
                        recognitionResult.InternalValue = documentField.InternalValue;
                        recognitionResult.InternalNameOfField = documentField.InternalNameOfField;
                        recognitionResult.RecognitionSource = documentField.RecognitionSource;
                        recognitionResult.Validity = documentField.Validity;
                        recognitionResult.Page = documentField.Page;
                        recognitionResult.Region = documentField.Region;
                        recognitionResult.RecognitionDate = documentField.RecognitionDate;
                    }
                }
            }
            recognitionDocument.CanProcessDark = documentContainer.CanProcessDark;
            recognitionDocument.AllSafe = documentContainer.AllValid;
            recognitionDocument.Mode = documentContainer.Mode;
        }
    }
}
