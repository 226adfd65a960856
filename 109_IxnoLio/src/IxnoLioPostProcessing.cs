/*
 * Registers an IxnoLio post-processing module at priority 999999. Its Process receives a
 * recognition document and its profile, and it changes neither of them.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace IxnoLio
{
    [Programmability(description: "Projekt spezifisches PostProcessing für IxnoLio (leer)", priority: 999999)]
    public class IxnoLioPostProcessing : IPostProcessing, IRecognitionModule
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(IxnoLioPostProcessing));
        /// <summary>
        /// The body is empty, so the document and profile go on to later steps exactly as they
        /// arrived.
        /// </summary>
        public void Process(RecognitionDocument recognitionDocument, Profile profile)
        {
        }
    }
}
