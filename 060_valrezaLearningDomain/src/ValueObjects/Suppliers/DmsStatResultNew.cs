/*
 * Carries the figures of one DMS statistic over a query window: file counts, recognition and
 * supplier percentages, QA progress, and the production quota with its difference. It also holds
 * the DmsFingerprint the figures belong to and the window's start and end dates. Nothing is
 * computed here, so callers fill every property themselves. WriteDataTo copies only the numeric
 * figures into another instance, so the target keeps its own Dms, dates and RecognizedFileCount.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Suppliers
{
    public class DmsStatResultNew
    {
        private double qAProgress;
        private double productionQuota;
        private int fileCount;
        private double supplierPercent;
        private double recognitionPercent;
        private DmsFingerprint dms;
        private double productionQuotaDifference;

        private DateTime startDate;
        private DateTime endDateAtQuery;

        /// <summary>
        /// Backed by startDate, not by a field with a matching name; together with EndDateAtQuery
        /// it bounds the query the figures came from.
        /// </summary>
        public DateTime StartDateAtQuery
        {
            get { return startDate; }
            set { startDate = value; }
        }
        
        public DateTime EndDateAtQuery
        {
            get { return endDateAtQuery; }
            set { endDateAtQuery = value; }
        }
        
        /// <summary>
        /// Zahl der Dokumente aus dem Archiv, die im aktuellen DMS nach Ende der Abfrage erkannt sind.
        /// </summary>
        public int RecognizedFileCount { get; set; }
        public double ProductionQuotaDifference
        {
            get { return productionQuotaDifference; }
            set { productionQuotaDifference = value; }
        }

        public DmsFingerprint Dms
        {
            get { return dms; }
            set { dms = value; }
        }
        /// <summary>
        /// Erkennungsquote der Dokument der letzten 30 Tage mit eindeutig zugeordnetem DMS und Documenttype
        /// </summary>
        public double RecognitionPercent
        {
            get { return recognitionPercent; }
            set { recognitionPercent = value; }
        }
        public double SupplierPercent
        {
            get { return supplierPercent; }
            set { supplierPercent = value; }
        }
        /// <summary>
        /// Qualitativer Fortschritt der eindeutigen Zuordnung entsprechend der Definitionen in der CylaRix.Xls.
        /// </summary>
        public double QAProgress
        {
            get { return qAProgress; }
            set { qAProgress = value; }
        }
        /// <summary>
        /// Anzahl Dokumente des Archiv-DMS der letzten 30 Tage mit eindeutigzugeordnetem DMS und Documenttype
        /// </summary>
        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }
        /// <summary>
        /// Vom Kunden vereinbarte Dokumente, die pro Tag erkannt werden sollen. Die Quote für einen Monat wird entsprechend auf Basis der Anzahl der Arbeitstage umgerechnet.
        /// </summary>
        public double ProductionQuota
        {
            get { return productionQuota; }
            set { productionQuota = value; }
        }

        /// <summary>
        /// Copies six figures straight into the target's private fields, bypassing its setters.
        /// Dms, StartDateAtQuery, EndDateAtQuery and RecognizedFileCount are not copied, so a
        /// caller that needs them on the target must set them separately. A null writeTo throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        public void WriteDataTo(DmsStatResultNew writeTo)
        {
            writeTo.fileCount = fileCount;
            writeTo.productionQuota = productionQuota;
            writeTo.productionQuotaDifference = productionQuotaDifference;
            writeTo.qAProgress = qAProgress;
            writeTo.recognitionPercent = recognitionPercent;
            writeTo.supplierPercent = supplierPercent;
        }
    }
}
