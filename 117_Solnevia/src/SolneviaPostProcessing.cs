/*
 * A Solnevia-specific post-processing step, found through its Programmability attribute as an
 * IPostProcessing implementation; Process receives a recognition document and a profile and
 * returns without changing either.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace Solnevia
{
	[Programmability("Projekt spezifisches PostProcessing für Solnevia", 999999)]
	public class SolneviaPostProcessing : IPostProcessing
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof (SolneviaPostProcessing));

		public void Process(RecognitionDocument recognitionDocument, Profile profile)
		{
		}
	}
}
