/*
 * Ninject module that, once loaded, makes the kernel resolve the recognition-document converter
 * interface to its concrete implementation.
 */
using Ninject.Activation.Blocks;
using Ninject.Modules;
using valreza.Learning.Core.IServices.Converter;
using valreza.DocumentTranslation;
using valreza.AF.Common;

namespace valreza.Workflow.Core.Stations
{
    public class StationModule : NinjectModule
    {
        public override void Load()
        {
            // Rebind drops any earlier binding for this interface, so this one replaces it rather
            // than adding a second, ambiguous binding.
            Rebind<IRecognitionDocumentToDocumentContainer>().To<RecognitionDocumentToDocumentContainer>();
        }
    }
}
