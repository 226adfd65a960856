/*
 * Builds a recognition-rate CSV with line-item rows first, then field rows. Every row gets
 * supplier and DMS info and its document's file name, and the whole list is written to outputFile.
 */
using System.Collections.Generic;

using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;

using valreza.Workflow.Supervisor;

namespace valreza.QualityAssurance.RecognitionRate
{
    public class QA_Exporter
    {
        public void Export(string connectionString, string outputFile)
        {
            List<StatisticRowItem> totalResults = new List<StatisticRowItem>();


            //Qualitative Auswertung der Felder
            LineItemRecRateAnalyzer liAnalyzer = new LineItemRecRateAnalyzer();
            // Only the line-item analyzer receives the connection string; the field analyzer gets
            // an empty string.
            ICollection<StatisticRowItem> liResults = liAnalyzer.Run(RecognitionSource.None, connectionString);
            totalResults.AddRange(liResults);


            FieldRecRateAnalyzerV2 fieldAnalyzer = new FieldRecRateAnalyzerV2();
            ICollection<StatisticRowItem> fieldessults = fieldAnalyzer.Run(string.Empty);
            totalResults.AddRange(fieldessults);

            new FillAdditionalInfoByIds().Execute(totalResults);

            // Caches file names by ArchiveId, so each archive is looked up once however many rows
            // share it.
            var filenameDict = new Dictionary<string, string>();
            var docService = new DocumentsService();
            foreach (var t in totalResults)
            {
                if (!filenameDict.ContainsKey(t.ArchiveId))
                {
                    var filename = docService.GetFileName(t.ArchiveId);
                    filenameDict.Add(t.ArchiveId, filename);
                }

                t.FileName = filenameDict[t.ArchiveId];
            }

            var exporter = new StatisticRowItemCSVExport();
            exporter.Export(totalResults, outputFile);


        }
    }
}
