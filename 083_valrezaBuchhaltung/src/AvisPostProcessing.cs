/*
 * Post-processing hook that runs after recognition: it hands the recognized document to the base
 * class through Initialize and checks whether it is a payment or direct-debit advice, but the
 * branch for those types has an empty body.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Buchhaltung
{
    [Programmability("Zahlungsavisüberprüfung nach der Erkennung und Prüfung auf automatischen Export", 999999)]
    public class AvisPostProcessing : ProgrammabilityBase, IPostProcessing
    {
        public void Process(RecognitionDocument recognitionDocument, Profile profile)
        {
            Initialize(recognitionDocument);
            if (DoctypeHelper.IsOfDoctype(recognitionDocument, new[] { "Zahlungsavis", "Lastschriftavis" }))
            {

            }
        }
    }
}
