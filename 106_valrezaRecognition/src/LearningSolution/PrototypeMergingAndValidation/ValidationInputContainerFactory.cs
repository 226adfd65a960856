/*
 * Builds the input container for a validation run from a recognition document. Header data is
 * copied from the document, and a new PrototypeValidator then fills the fields for the given
 * profile and source.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.CI;
using valreza.Validation.Core.Input;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class ValidationInputContainerFactory
    {
        public ValidationInputContainer Create(RecognitionDocument document, Profile profile, bool final, RecognitionSource recognitionSource)
        {
            // Guid.Parse throws when the document's ArchiveId is null or not a GUID, so such
            // documents cannot get a container.
            var validationInput = new ValidationInputContainer()
            {
                DocumentId = Guid.Parse(document.ArchiveId),
                Barcode = document.GetBarcode(),
                CreationDate = document.CreationDate,
                FieldSource = recognitionSource,
                Mode = document.Mode,
                ClientId = document.ClientId
            };

            // A new validator per call keeps its field lists and document separate from other
            // runs.
            var prototypeValidator = new PrototypeValidator();
            // The final flag and the source are passed through unchanged; the fields are added to
            // the container that is returned.
            prototypeValidator.FillFields(profile, document, recognitionSource, validationInput, final);

            return validationInput;
        }
    }
}
