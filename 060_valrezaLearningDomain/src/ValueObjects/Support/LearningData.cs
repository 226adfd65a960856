/*
 * Serializable containers that carry training input. SenderTrainingData ties a sender Supplier to
 * its documents, its group child suppliers and its TrainingData. Each DocumentData bundles a File,
 * the Document, its DocumentContainer, cache fields and recognition results. The lists start
 * empty, so items can be added without null checks unless a setter has replaced a list with null.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Workflow.Core;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    [Serializable]
    public class SenderTrainingData
    {
        public Supplier Sender { get; set; }
        public List<DocumentData> Documents { get; set; } = new List<DocumentData>();
        public List<Supplier> GroupChildren { get; set; } = new List<Supplier>();
        public TrainingData TrainingData { get; set; }
    }

    [Serializable]
    public class DocumentData
    {
        public File File { get; set; }
        public Document Document { get; set; }
        public DocumentContainer DocumentContainer { get; set;}
        public List<CacheField> CacheFields { get; set; } = new List<CacheField>();
        public List<valreza.CaptureThis.Common.Recognition.RecognitionResult> RecognitionFieldResults { get; set; } = new List<valreza.CaptureThis.Common.Recognition.RecognitionResult>();
    }
}
