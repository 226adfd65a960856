/*
 * Sets AllSafe on the recognition document and, only when its container is a DocumentContainer,
 * also sets CanProcessDark on that container.
 */
using System;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Workflow.PostProcessing.Example
{
    [Programmability("RecognitionDocument auf AllSafe setzen", 999999)]
    public class AllSafePostProcessing : IPostProcessing
    {
        public void Process(RecognitionDocument document, Profile profile)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            document.AllSafe = true;
            // The as cast gives null for any other container type, so AllSafe is still set but the
            // container flag is left unchanged.
            var docContainer = document.DocumentContainer as DocumentContainer;
            if (docContainer != null) docContainer.CanProcessDark = true;
        }
    }
}
