/*
 * Provides an IPostRecognition implementation whose Process call returns at once, leaving the
 * passed recognition container as it was.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Quanetro
{
    [Programmability("QUANETRO - PostRecognition (Veraltet)", 999999)]
    public class PostRecognition : ProgrammabilityBase, IPostRecognition
    {
        public void Process(RecognitionContainer container) { }
    }
}
