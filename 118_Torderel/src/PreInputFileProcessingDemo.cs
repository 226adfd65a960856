/*
 * Demo step that adds five fixed booking fields to a document container that is not an attachment:
 * document type, advisor, client, booking month and booking year. The list of property names and a
 * derived .txt file name are passed to GetPropertiesFromInputFile, which reads neither and returns
 * hard-coded values.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace Torderel
{
    /// <summary>
    /// Setzt Buchungsinformationen mit festen Demowerten
    /// </summary>
    [Programmability("Stapel Informationen setzen (Demo)", 999999)]
    public class PreInputFileProcessingDemo : IPreInputFileProcessing
    {
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            if (isAttatchment) return;
            // Callers must pass a DocumentContainer, because both casts below dereference this
            // result.
            var container = documentContainer as DocumentContainer;

            {
                // The incoming fileName is replaced by a name derived from the original document
                // file name with "txt".
                fileName = ((DocumentContainerBase)container).OriginalDocumentFileName.GetNewFileName("txt");
            }

            var properties = new List<string>();
            properties.Add("TaxBelegArt");
            properties.Add("TaxBerater");
            properties.Add("TaxMandant");
            properties.Add("TaxBuchungsmonat");
            properties.Add("TaxBuchungsjahr");
            var dictionary = GetPropertiesFromInputFile(properties, fileName);


            // Each value becomes a field whose name matches its key.
            foreach (var pair in dictionary)
            {
                ((DocumentContainerBase) container).FieldCollection.Add(pair.Key, new DocumentField
                {
                    FieldName = pair.Key,
                    Text = pair.Value,
                    Page = -1
                });
            }
        }

        /// <summary>
        /// Neither parameter is read; the same five values are returned on every call.
        /// </summary>
        private Dictionary<string, string> GetPropertiesFromInputFile(List<string> properties, string fileName)
        {
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("TaxBelegArt", "Eingangsrechnung");
            dictionary.Add("TaxBerater", "27682");
            dictionary.Add("TaxMandant", "10000");
            dictionary.Add("TaxBuchungsmonat", "06");
            // The month with a leading zero and the two-digit year are forms that
            // AdjustPeriodMonth and AdjustPeriodYear accept and normalize.
            dictionary.Add("TaxBuchungsjahr", "12");


            return dictionary;
        }
    }
}
