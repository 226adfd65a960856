/*
 * Registers an empty post-recognition step for the project, so recognition containers pass through
 * this step unchanged.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace BelbeVio
{
    [Programmability("Projekt spezifisches PostRecognition für BelbeVio (leer)", 999999)]
    public class BelbeVioPostRecognition : IPostRecognition
    {
        #region LOGGING



        private static readonly ILog _log = LogManager.GetLogger(typeof(BelbeVioPostRecognition));
        #endregion

        #region INIT
        /// <summary>
        /// Returns at once without reading or changing the container.
        /// </summary>
        public void Process(
            RecognitionContainer container)
        {
        
        }
        #endregion
    }
}
