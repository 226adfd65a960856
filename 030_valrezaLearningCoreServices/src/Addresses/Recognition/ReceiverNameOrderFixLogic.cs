/*
 * Reorders the receiver company lines RecCompany to RecCompany4 so that their numbering follows
 * reading order, sorted by page and then by the vertical position of each region. Positions are
 * filled by swapping values between results, and a slot that is missing is created as a new entry
 * in the dictionary. Nothing happens with fewer than two such results, and errors are logged
 * rather than thrown.
 */
namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common.Logging;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    using valreza.CaptureThis.Common.Recognition;

    public class ReceiverNameOrderFixLogic
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverNameOrderFixLogic));

        /// <summary>
        /// Does nothing when the document has no supplier results or those results have no field
        /// dictionary.
        /// </summary>
        public static void FixOrderOfReceiverNames(RecognitionContainer recognitionContainer)
        {
            var supplierResults = recognitionContainer.RecognitionDocument.SupplierResults;

            if (supplierResults?.Fields != null)
                FixOrderOfReceiverNames(supplierResults.Fields);
        }

        public static void FixOrderOfReceiverNames(Dictionary<string, RecognitionResult> recognitionResults)
        {
            try
            {
                // A deferred query, evaluated again on every use, so it always reflects the
                // dictionary's current entries.
                var recognitionResultsWithRecCompany = recognitionResults.Values.Where(x =>
                    x.FieldName == "RecCompany" ||
                    x.FieldName == "RecCompany2" ||
                    x.FieldName == "RecCompany3" ||
                    x.FieldName == "RecCompany4");

                // A single company line is already in order.
                if (recognitionResultsWithRecCompany.Count() > 1)
                {
                    // Example: RecCompany at Y=300 and RecCompany2 at Y=100 on one page sort as
                    // [RecCompany2, RecCompany]; at i=0 they swap values, then the list becomes
                    // [RecCompany, RecCompany2], so i=1 finds its holder in place.
                    var sortedRecognitionResults = recognitionResultsWithRecCompany.OrderBy(x => x.Page).ThenBy(x => x.Region.Y).ToList();

                    for (var i = 0; i < sortedRecognitionResults.Count; i++)
                    {
                        var recognitionResultSorted = sortedRecognitionResults[i];
                        _log.DebugFormat(recognitionResultSorted.ToString());

                        string fieldname;

                        switch (i)
                        {
                            case 0:
                                fieldname = "RecCompany";
                                break;
                            case 1:
                                fieldname = "RecCompany2";
                                break;
                            case 2:
                                fieldname = "RecCompany3";
                                break;
                            case 3:
                                fieldname = "RecCompany4";
                                break;
                            default:
                                // Only four slots exist, so sorted positions after the fourth keep
                                // their current field names.
                                continue;
                        }

                        // The slot's current holder is looked up among the RecCompany results,
                        // including a slot added by an earlier step.
                        var recognitionResultActual = recognitionResultsWithRecCompany.FirstOrDefault(x => x.FieldName == fieldname);

                        if (recognitionResultActual == null)
                        {
                            recognitionResultActual = new RecognitionResult();
                            recognitionResultActual.FieldName = fieldname;
                            recognitionResults.Add(fieldname, recognitionResultActual);
                        }

                        if (recognitionResultActual != null)
                        {
                            // A holder with the same name already sits in its sorted position and
                            // needs no swap.
                            if (recognitionResultActual.FieldName != recognitionResultSorted.FieldName)
                            {
                                RecognitionResult.SwapValues(recognitionResultSorted, recognitionResultActual);

                                // The sorted list follows the contents: the holder now carries this
                                // line, and the line it held takes the holder's place in the order.
                                var actualIndex = sortedRecognitionResults.IndexOf(recognitionResultActual);
                                if (actualIndex >= 0)
                                    sortedRecognitionResults[actualIndex] = recognitionResultSorted;
                                sortedRecognitionResults[i] = recognitionResultActual;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }
    }
}
