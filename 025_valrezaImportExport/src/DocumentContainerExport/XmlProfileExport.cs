/*
 * Serializes Profile objects into an XML tree under one "DataProfiles" root. AddProfile builds a
 * complete "Profile" element in memory and attaches it to the root only at the end. It writes the
 * scalar properties first, then lists, keyed collections and nested settings objects, in the fixed
 * order of the code. GetRootElement returns that same root, which keeps growing with later calls.
 * Most optional collections are left out entirely when null and written as an empty wrapper when
 * empty, so a missing element and an empty one mean different things. Keyed entries are flattened
 * into sibling elements, a Key followed by its Value or Values, with no wrapper per entry, so a
 * reader must pair them by position.
 */
using System.Linq;
using System.Xml.Linq;

using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class XmlProfileExport : XmlConfigExport
    {
        /// <summary>
        /// One root per exporter instance. Each successful AddProfile call appends to it, and
        /// nothing here clears or replaces it.
        /// </summary>
        private XElement rootElement;

        public XmlProfileExport()
        {
            // The root starts empty, so with no AddProfile calls GetRootElement returns an empty
            // DataProfiles element.
            this.rootElement = new XElement("DataProfiles");
        }

        /// <summary>
        /// Members of profile are read without a null check, so profile and its DarkProcessingData
        /// must be non-null. A null scalar property only produces an empty element, because LINQ to
        /// XML ignores null content.
        /// </summary>
        public void AddProfile(Profile profile)
        {
            XElement profileElement = new XElement("Profile");
            // Scalar properties become direct children in this fixed order. LINQ to XML converts
            // simple values to text, so a bool becomes "true" or "false", and a Revision holding 3
            // is written as <Revision>3</Revision>.
            profileElement.Add(
                new XElement("AdditionalContactInformationControl", profile.AdditionalContactInformationControl),
                new XElement("ArchiveLinkAssemblyId", profile.ArchiveLinkAssemblyId),
                new XElement("ChangedBy", profile.ChangedBy),
                new XElement("Comment", profile.Comment),
                new XElement("CompletionControl", profile.CompletionControl),
                new XElement("CompletionCustomInfoControl", profile.CompletionCustomInfoControl),
                new XElement("CompletionLineItemControl", profile.CompletionLineItemControl),
                new XElement("CompletionOnLeaveEvents", profile.CompletionOnLeaveEvents),
                new XElement("CreatedBy", profile.CreatedBy),
                new XElement("CustomOcrTypeName", profile.CustomOcrTypeName),
                new XElement("CustomerId", profile.CustomerId),
                new XElement("DisableSupplierLearningRecognition", profile.DisableSupplierLearningRecognition),
                new XElement("DisplayName", profile.DisplayName),
                new XElement("DocumentsUntilReferenceCheck", profile.DocumentsUntilReferenceCheck),
                new XElement("EnableBayes", profile.EnableBayes),
                new XElement("EnableDmsRecognition", profile.EnableDmsRecognition),
                new XElement("EnableFreeFormRecognition", profile.EnableFreeFormRecognition),
                new XElement("EnableMagnifier", profile.EnableMagnifier),
                new XElement("EnableSupplierLearningRecognition", profile.EnableSupplierLearningRecognition),
                new XElement("GetCompletionDataTypeName", profile.GetCompletionDataTypeName),
                new XElement("GetCompletionImageFileTypeName", profile.GetCompletionImageFileTypeName),
                new XElement("HealthMonitorOnErrorEvent", profile.HealthMonitorOnErrorEvent),
                new XElement("HelpImprove", profile.HelpImprove),
                new XElement("Id", profile.Id),
                new XElement("IgnorePageInOcrTypeName", profile.IgnorePageInOcrTypeName),
                new XElement("IgnorePageInRecognitionTypeName", profile.IgnorePageInRecognitionTypeName),
                new XElement("MultipleOcrSources", profile.MultipleOcrSources),
                new XElement("Name", profile.Name),
                new XElement("NameEqualsArchiveId", profile.NameEqualsArchiveId),
                new XElement("RecognizeSupplierByVariant", profile.RecognizeSupplierByVariant),
                new XElement("ReferenceDocumentsPerRule", profile.ReferenceDocumentsPerRule),
                new XElement("Revision", profile.Revision),
                new XElement("ScriptId", profile.ScriptId),
                new XElement("StoreOcrFiles", profile.StoreOcrFiles),
                new XElement("WorkflowID", profile.WorkflowID),
                new XElement("WorkflowName", profile.WorkflowName));

            // The wrapper is created up front but attached only inside the null check. A null
            // AdminTabControls therefore leaves no AdminTabControls element at all, while an empty
            // list gives an empty one. The list blocks that follow use the same rule.
            XElement adminTabControlElements = new XElement("AdminTabControls");
            if (profile.AdminTabControls != null)
            {
                foreach (var adminTabControl in profile.AdminTabControls)
                {
                    // Each item becomes one child element with the item's value as its text, in
                    // the list's enumeration order. The other list blocks do the same under their
                    // own singular element names.
                    adminTabControlElements.Add(new XElement("AdminTabControl", adminTabControl));
                }

                profileElement.Add(adminTabControlElements);
            }

            XElement completionDocumentLoadingEventElements = new XElement("CompletionDocumentLoadingEvents");
            if (profile.CompletionDocumentLoadingEvents != null)
            {
                foreach (var completionDocumentLoadingEvent in profile.CompletionDocumentLoadingEvents)
                {
                    completionDocumentLoadingEventElements.Add(new XElement("CompletionDocumentLoadingEvent", completionDocumentLoadingEvent));
                }

                profileElement.Add(completionDocumentLoadingEventElements);
            }

            XElement completionDocumentSavingEventElements = new XElement("CompletionDocumentSavingEvents");
            if (profile.CompletionDocumentSavingEvents != null)
            {
                foreach (var completionDocumentSavingEvent in profile.CompletionDocumentSavingEvents)
                {
                    completionDocumentSavingEventElements.Add(new XElement("CompletionDocumentSavingEvent", completionDocumentSavingEvent));
                }

                profileElement.Add(completionDocumentSavingEventElements);
            }

            XElement completionFieldLeavingEventElements = new XElement("CompletionFieldLeavingEvents");
            if (profile.CompletionFieldLeavingEvents != null)
            {
                foreach (var completionFieldLeavingEvent in profile.CompletionFieldLeavingEvents)
                {
                    completionFieldLeavingEventElements.Add(new XElement("CompletionFieldLeavingEvent", completionFieldLeavingEvent));
                }

                profileElement.Add(completionFieldLeavingEventElements);
            }

            XElement completionOnKeyPressEventElements = new XElement("CompletionOnKeyPressEvents");
            if (profile.CompletionOnKeyPressEvents != null)
            {
                foreach (var completionOnKeyPressEvent in profile.CompletionOnKeyPressEvents)
                {
                    completionOnKeyPressEventElements.Add(new XElement("CompletionOnKeyPressEvent", completionOnKeyPressEvent));
                }

                profileElement.Add(completionOnKeyPressEventElements);
            }

            XElement completionPostDocumentLoadingEventElements = new XElement("CompletionPostDocumentLoadingEvents");
            if (profile.CompletionPostDocumentLoadingEvents != null)
            {
                foreach (var completionPostDocumentLoadingEvent in profile.CompletionPostDocumentLoadingEvents)
                {
                    completionPostDocumentLoadingEventElements.Add(new XElement("CompletionPostDocumentLoadingEvent", completionPostDocumentLoadingEvent));
                }

                profileElement.Add(completionPostDocumentLoadingEventElements);
            }

            // The Custom...TypeNames lists follow the same rule as the event lists above: omitted
            // when null, an empty wrapper when empty.
            XElement customJalretorExportTypeNameElements = new XElement("CustomJalretorExportTypeNames");
            if (profile.CustomJalretorExportTypeNames != null)
            {
                foreach (var customJalretorExportTypeName in profile.CustomJalretorExportTypeNames)
                {
                    customJalretorExportTypeNameElements.Add(new XElement("CustomJalretorExportTypeName", customJalretorExportTypeName));
                }

                profileElement.Add(customJalretorExportTypeNameElements);
            }

            XElement customJalretorWorkflowStepLogicTypeNameElements = new XElement("CustomJalretorWorkflowStepLogicTypeNames");
            if (profile.CustomJalretorWorkflowStepLogicTypeNames != null)
            {
                foreach (var customJalretorWorkflowStepLogicTypeName in profile.CustomJalretorWorkflowStepLogicTypeNames)
                {
                    customJalretorWorkflowStepLogicTypeNameElements.Add(new XElement("CustomJalretorWorkflowStepLogicTypeName", customJalretorWorkflowStepLogicTypeName));
                }

                profileElement.Add(customJalretorWorkflowStepLogicTypeNameElements);
            }

            XElement customProcessingLogTypeNameElements = new XElement("CustomProcessingLogTypeNames");
            if (profile.CustomProcessingLogTypeNames != null)
            {
                foreach (var customProcessingLogTypeName in profile.CustomProcessingLogTypeNames)
                {
                    customProcessingLogTypeNameElements.Add(new XElement("CustomProcessingLogTypeName", customProcessingLogTypeName));
                }

                profileElement.Add(customProcessingLogTypeNameElements);
            }

            XElement customSettingsElements = new XElement("CustomSettings");
            if (profile.CustomSettings != null)
            {
                // Sorting by key makes the output independent of the dictionary's enumeration
                // order, so the same settings give the same XML. For example, keys "b" and "a"
                // come out as the pair for "a" first, then the pair for "b".
                foreach (var customSetting in profile.CustomSettings.OrderBy(x => x.Key))
                {
                    // Key and Value are added as flat siblings, so CustomSettings alternates Key,
                    // Value, Key, Value with no per-entry wrapper.
                    customSettingsElements.Add(
                        new XElement("Key", customSetting.Key),
                        new XElement("Value", customSetting.Value));
                }

                profileElement.Add(customSettingsElements);
            }

            XElement doctypeIdentifierElements = new XElement("DoctypeIdentifiers");
            if (profile.DoctypeIdentifiers != null)
            {
                // Each identifier adds a Key element followed by a Values element holding its four
                // fields. The entry's Value is read unchecked, so it must be non-null.
                foreach (var doctypeIdentifier in profile.DoctypeIdentifiers)
                {
                    doctypeIdentifierElements.Add(new XElement("Key", doctypeIdentifier.Key));
                    XElement valuesElement = new XElement("Values");
                    valuesElement.Add(
                        new XElement("FieldColumn", doctypeIdentifier.Value.FieldColumn),
                        new XElement("FieldId", doctypeIdentifier.Value.FieldId),
                        new XElement("NegativePrefix", doctypeIdentifier.Value.NegativePrefix),
                        new XElement("StatisticColumn", doctypeIdentifier.Value.StatisticColumn));
                    doctypeIdentifierElements.Add(valuesElement);
                }

                profileElement.Add(doctypeIdentifierElements);
            }

            XElement exportMainRunTypeNameElements = new XElement("ExportMainRunTypeNames");
            if (profile.ExportMainRunTypeNames != null)
            {
                foreach (var exportMainRunTypeName in profile.ExportMainRunTypeNames)
                {
                    exportMainRunTypeNameElements.Add(new XElement("ExportMainRunTypeName", exportMainRunTypeName));
                }

                profileElement.Add(exportMainRunTypeNameElements);
            }

            XElement healthMonitorSettingElements = new XElement("HealthMonitorSettings");
            if (profile.HealthMonitorSettings != null)
            {
                // Unlike CustomSettings, these pairs are not sorted, so they follow whatever order
                // the source collection enumerates in.
                foreach (var healthMonitorSetting in profile.HealthMonitorSettings)
                {
                    healthMonitorSettingElements.Add(
                        new XElement("Key", healthMonitorSetting.Key),
                        new XElement("Value", healthMonitorSetting.Value));
                }

                profileElement.Add(healthMonitorSettingElements);
            }

            // DoctypeIds lands after HealthMonitorSettings rather than next to DoctypeIdentifiers,
            // because element order in the output is simply the order of these blocks.
            XElement doctypeIdElements = new XElement("DoctypeIds");
            if (profile.DoctypeIds != null)
            {
                foreach (var doctypeId in profile.DoctypeIds)
                {
                    doctypeIdElements.Add(new XElement("DoctypeId", doctypeId));
                }

                profileElement.Add(doctypeIdElements);
            }

            XElement lineItemConfigElements = new XElement("LineItemConfigs");
            if (profile.LineItemConfigs != null)
            {
                // Uses the same Key-then-Values layout as DoctypeIdentifiers, here with the two
                // removal flags. Each entry's Value must be non-null.
                foreach (var lineItemConfig in profile.LineItemConfigs)
                {
                    lineItemConfigElements.Add(new XElement("Key", lineItemConfig.Key));
                    XElement valuesElement = new XElement("Values");
                    valuesElement.Add(
                        new XElement("RemoveBadColumns", lineItemConfig.Value.RemoveBadColumns),
                        new XElement("RemoveBadRows", lineItemConfig.Value.RemoveBadRows));
                    lineItemConfigElements.Add(valuesElement);
                }

                profileElement.Add(lineItemConfigElements);
            }

            // Written only when OcrPlugin is set. Passing the OcrPlugin object itself as content
            // makes LINQ to XML add it by its content rules ahead of the LoadPictureZones and
            // OcrType children. For an ordinary object that content is its string form as text.
            if (profile.OcrPlugin != null)
            {
                XElement ocrPluginSettingElement = new XElement("OcrPlugin", profile.OcrPlugin);
                ocrPluginSettingElement.Add(
                    new XElement("LoadPictureZones", profile.OcrPlugin.LoadPictureZones),
                    new XElement("OcrType", profile.OcrPlugin.OcrType));
                profileElement.Add(ocrPluginSettingElement);
            }

            // From here on, the wrapper is created inside the null check. The result is the same
            // as above: no element when the list is null, and an empty wrapper when it is empty.
            if (profile.PostProcessingTypeNames != null)
            {
                XElement postProcessingTypeNameElements = new XElement("PostProcessingTypeNames");
                foreach (var postProcessingTypeName in profile.PostProcessingTypeNames)
                {
                    postProcessingTypeNameElements.Add(new XElement("PostProcessingTypeName", postProcessingTypeName));
                }

                profileElement.Add(postProcessingTypeNameElements);
            }

            if (profile.PostRecognitionTypeNames != null)
            {
                XElement postRecognitionTypeNameElements = new XElement("PostRecognitionTypeNames");
                foreach (var postRecognitionTypeName in profile.PostRecognitionTypeNames)
                {
                    postRecognitionTypeNameElements.Add(new XElement("PostRecognitionTypeName", postRecognitionTypeName));
                }

                profileElement.Add(postRecognitionTypeNameElements);
            }

            if (profile.PreExportFileConditionTypeNames != null)
            {
                XElement preExportFileConditionTypeNameElements = new XElement("PreExportFileConditionTypeNames");
                foreach (var preExportFileConditionTypeName in profile.PreExportFileConditionTypeNames)
                {
                    preExportFileConditionTypeNameElements.Add(new XElement("PreExportFileConditionTypeName", preExportFileConditionTypeName));
                }

                profileElement.Add(preExportFileConditionTypeNameElements);
            }

            if (profile.PreExportFileTypeNames != null)
            {
                XElement preExportFileTypeNameElements = new XElement("PreExportFileTypeNames");
                foreach (var preExportFileTypeName in profile.PreExportFileTypeNames)
                {
                    preExportFileTypeNameElements.Add(new XElement("PreExportFileTypeName", preExportFileTypeName));
                }

                profileElement.Add(preExportFileTypeNameElements);
            }

            if (profile.PreInputBatchTypeNames != null)
            {
                XElement preInputBatchTypeNameElements = new XElement("PreInputBatchTypeNames");
                foreach (var preInputBatchTypeName in profile.PreInputBatchTypeNames)
                {
                    preInputBatchTypeNameElements.Add(new XElement("PreInputBatchTypeName", preInputBatchTypeName));
                }

                profileElement.Add(preInputBatchTypeNameElements);
            }

            if (profile.PreInputFileTypeNames != null)
            {
                XElement preInputFileTypeNameElements = new XElement("PreInputFileTypeNames");
                foreach (var preInputFileTypeName in profile.PreInputFileTypeNames)
                {
                    preInputFileTypeNameElements.Add(new XElement("PreInputFileTypeName", preInputFileTypeName));
                }

                profileElement.Add(preInputFileTypeNameElements);
            }

            if (profile.SyncMasterDataTypeNames != null)
            {
                XElement syncMasterDataTypeNameElements = new XElement("SyncMasterDataTypeNames");
                foreach (var syncMasterDataTypeName in profile.SyncMasterDataTypeNames)
                {
                    syncMasterDataTypeNameElements.Add(new XElement("SyncMasterDataTypeName", syncMasterDataTypeName));
                }

                profileElement.Add(syncMasterDataTypeNameElements);
            }

            // TrainingTabControls is written like AdminTabControls but much later in the element
            // order.
            if (profile.TrainingTabControls != null)
            {
                XElement trainingTabControlElements = new XElement("TrainingTabControls");
                foreach (var trainingTabControl in profile.TrainingTabControls)
                {
                    trainingTabControlElements.Add(new XElement("TrainingTabControl", trainingTabControl));
                }

                profileElement.Add(trainingTabControlElements);
            }

            // DarkProcessingData is not null-checked, since its members are read directly. A
            // profile without it throws a NullReferenceException here, and because profileElement
            // is not yet attached, the root stays unchanged.
            XElement darkProcessingDataElement = new XElement("DarkProcessingData", profile.DarkProcessingData);
            darkProcessingDataElement.Add(
                new XElement("ClearNonDarkFields", profile.DarkProcessingData.ClearNonDarkFields),
                new XElement("DarkInCompletion", profile.DarkProcessingData.DarkInCompletion),
                new XElement("DarkProcessingEnabled", profile.DarkProcessingData.DarkProcessingEnabled),
                new XElement("Percentage", profile.DarkProcessingData.Percentage),
                new XElement("ReferenceDocumentsPerRule", profile.DarkProcessingData.ReferenceDocumentsPerRule));

            profileElement.Add(darkProcessingDataElement);

            // QsConfig gets no child elements, only the object itself as content. A null QsConfig
            // yields an empty QsConfig element, since null content is ignored.
            XElement qsConfigElement = new XElement("QsConfig", profile.QsConfig);
            profileElement.Add(qsConfigElement);

            // Handled like OcrPlugin: omitted entirely when null, and otherwise the object content
            // is followed by the DoComplete and UseParameterFromFingerprintIfAvailable children.
            if (profile.VectorFingerprintConfig != null)
            {
                XElement vectorFingerprintConfigElement = new XElement("VectorFingerprintConfig", profile.VectorFingerprintConfig);
                vectorFingerprintConfigElement.Add(
                    new XElement("DoComplete", profile.VectorFingerprintConfig.DoComplete),
                    new XElement("UseParameterFromFingerprintIfAvailable", profile.VectorFingerprintConfig.UseParameterFromFingerprintIfAvailable));
                profileElement.Add(vectorFingerprintConfigElement);
            }

            if (profile.WorkflowConfig != null)
            {
                // The WorkflowConfig element is attached whenever WorkflowConfig is set, even when
                // StationSettings is null and it therefore has no StationSettings child.
                XElement workflowConfigElement = new XElement("WorkflowConfig", profile.WorkflowConfig);

                if (profile.WorkflowConfig.StationSettings != null)
                {
                    XElement stationSettingsElement = new XElement("StationSettings", profile.WorkflowConfig.StationSettings);

                    // Each station adds a Key element followed by a ValueSettings element, which
                    // holds that station's settings as flat Key/Value siblings. A station's Value
                    // and its Settings are read without checks, so both must be non-null.
                    foreach (var stationSetting in profile.WorkflowConfig.StationSettings)
                    {
                        stationSettingsElement.Add(new XElement("Key", stationSetting.Key));
                        XElement valueSettingsElement = new XElement("ValueSettings");
                        // Settings pairs keep their source enumeration order and are not sorted
                        // like CustomSettings.
                        foreach (var setting in stationSetting.Value.Settings)
                        {
                            valueSettingsElement.Add(
                                new XElement("Key", setting.Key),
                                new XElement("Value", setting.Value));
                        }

                        stationSettingsElement.Add(valueSettingsElement);
                    }

                    workflowConfigElement.Add(stationSettingsElement);
                }

                profileElement.Add(workflowConfigElement);
            }

            // The finished profile is attached last, so a failure anywhere above leaves the root
            // unchanged. Calling AddProfile twice with the same profile appends two identical
            // Profile elements.
            this.rootElement.Add(profileElement);
        }

        /// <summary>
        /// Returns the live root rather than a copy. Callers see profiles added later, and any
        /// change they make to the returned element alters this exporter's tree.
        /// </summary>
        public XElement GetRootElement()
        {
            return this.rootElement;
        }
    }
}
