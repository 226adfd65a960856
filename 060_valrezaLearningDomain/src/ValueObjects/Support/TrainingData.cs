/*
 * Serializable data model for trained recognition knowledge. TrainingData holds supplier
 * fingerprints and a list of FingerprintTrainingContainer objects. Each container is keyed by a
 * variant fingerprint and holds the trained fields and line items learned for it. Every trained
 * field or line-item column carries FormatContainer pairs of attached format and format.
 * Collections are created empty so they can be filled directly, but every setter accepts a
 * replacement list, including null.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    [Serializable]
    public class TrainingData
    {
        private List<SupplierFingerprint> _supplierFingerprints = new List<SupplierFingerprint>();
        public List<SupplierFingerprint> SupplierFingerprints
        {
            get => _supplierFingerprints;
            set => _supplierFingerprints = value;
        }
        private List<FingerprintTrainingContainer> _trainingContainers = new List<FingerprintTrainingContainer>();
        public List<FingerprintTrainingContainer> FingerprintTrainingContainers
        {
            get => _trainingContainers;
            set => _trainingContainers = value;
        }
    }

    [Serializable]
    public class FingerprintTrainingContainer
    {
        public IFingerprint VariantFingerprint { get; set; }
        /// <summary>
        /// Supplier fingerprints grouped under this container's VariantFingerprint; nothing here
        /// checks that they actually match it.
        /// </summary>
        public List<SupplierFingerprint> SupplierFingerprintsByVariant { get; set; } = new List<SupplierFingerprint>();

        private List<TrainedFieldDataContainer> _trainedFieldDatas = new List<TrainedFieldDataContainer>();
        public List<TrainedFieldDataContainer> TrainedFieldDatas
        {
            get => _trainedFieldDatas;
            set => _trainedFieldDatas = value;
        }
        private List<TrainedLineItemDataContainer> _trainedLineItemDataContainers = new List<TrainedLineItemDataContainer>();
        public List<TrainedLineItemDataContainer> TrainedLineItemDataContainers
        {
            get => _trainedLineItemDataContainers;
            set => _trainedLineItemDataContainers = value;
        }

        /// <summary>
        /// Not initialised, unlike the other collections here, so it stays null until it is set.
        /// </summary>
        public List<FixedValue> FixedValues { get; set; }
    }

    [Serializable]
    public class TrainedFieldDataContainer
    {
        private List<FormatContainer> _formatAttacheds = new List<FormatContainer>();
        public List<FormatContainer> FormatAttacheds
        {
            get => _formatAttacheds;
            set => _formatAttacheds = value;
        }
        public LearningField LearningField { get; set; }
        /// <summary>
        /// Doctypefingerprint
        /// </summary>
        public IFingerprint DoctypeFingerprint { get; set; }
    }

    [Serializable]
    public class TrainedLineItemDataContainer
    {
        /// <summary>
        /// Keyed by an int column id, with each key mapping to that column's format pairs; indexing
        /// a column id that has no entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, List<FormatContainer>> _formatContainersByColumnId = new Dictionary<int, List<FormatContainer>>();
        public Dictionary<int, List<FormatContainer>> FormatContainersByColumnId
        {
            get => _formatContainersByColumnId;
            set => _formatContainersByColumnId = value;
        }
        public TrainedLineItem TrainedLineItem { get; set; }
    }

    [Serializable]
    public class FormatContainer
    {
        /// <summary>
        /// Both halves are optional references; nothing enforces that AttachedFormat and Format are
        /// set together.
        /// </summary>
        public FormatAttached AttachedFormat { get; set; }
        public Format Format { get; set; }
    }
}
