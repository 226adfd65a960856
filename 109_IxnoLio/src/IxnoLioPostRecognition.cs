/*
 * Registers an IxnoLio post-recognition module at priority 999999, the same priority as the
 * post-processing module. It implements only IPostRecognition. Its Process takes the recognition
 * container and does nothing with it.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.CaptureThis.Common.Recognition;

namespace IxnoLio
{
    [Programmability(description: "Projekt spezifisches PostRecognition für IxnoLio (Veraltet)(leer)", priority: 999999)]
    public class IxnoLioPostRecognition : IPostRecognition
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(IxnoLioPostRecognition));
        /// <summary>
        /// The body is empty, so whatever recognition put into the container reaches later stages
        /// with no change from this module.
        /// </summary>
        public void Process(RecognitionContainer container)
        {
        }
    }
}
