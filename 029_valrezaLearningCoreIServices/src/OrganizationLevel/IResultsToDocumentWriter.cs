using System.Diagnostics;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Writes recognition results, company value list entries and timing data into the document
    /// held by the container the factory created it with.
    /// </summary>
    public interface IResultsToDocumentWriter
    {
        /// <summary>
        /// Writes the matched result to the document
        /// </summary>
        /// <param name="matchResultList">Result list</param>
        /// <param name="recognitionTarget">target</param>
        void Write(OrganizationvalreZaMatchResultList matchResultList, OrganizationvalreZaRecognitionTarget recognitionTarget);

        /// <summary>
        /// Write all organizational level fields of matched company value list entry to document
        /// </summary>
        void WriteReceiverOrganizationvalreZasFromCompany();

        /// <summary>
        /// Writes the sender from company value list entry to document
        /// </summary>
        void WriteSenderFromCompany();

        /// <summary>
        /// Writes organizational level field values from the company value list entry into document
        /// </summary>
        void WriteCompanyOrganizationvalreZas(OrganizationvalreZaRecognitionTarget recognitionOeSourceTarget);

        /// <summary>
        /// Writes classification items into the document for the given recognition target.
        /// </summary>
        void Write(ClassificationItemList classificationItems, OrganizationvalreZaRecognitionTarget recognitionTarget);

        /// <summary>
        /// Writes the elapsed time measured by the given stopwatch into the document.
        /// </summary>
        void Write(Stopwatch stopwatch);
    }
}
