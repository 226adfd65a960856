/*
 * Abstract base for XML recognition managers built on ServiceBase. It takes a field service, a
 * free-form XML recognizer and a translation service in its constructor and keeps them for
 * subclasses.
 */
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data;
using valreza.CaptureThis.Common;
using valreza.AF.Common;
using valreza.Learning.Domain;
using System.Windows.Forms;
using valreza.Data.MasterData;
using valreza.Learning;
using valreza.Data.ScriptDB;
using valreza.AF.Common.Extensions;
using valreza.Data.Logging;
using valreza.Completion.Converter;
using valreza.Learning.Core.Services;
using valreza.ElectronicDataInterchange;
using valreza.Translation.Service;

namespace valreza.Recognition.XmlRecognition
{
    public abstract class XmlRecognitionManagerBase : ServiceBase
    {
        /// <summary>
        /// private protected limits these to derived classes in the same assembly; readonly means
        /// they are fixed once the constructor has run.
        /// </summary>
        private protected readonly IFieldService _fieldService;
        private protected readonly IXmlFreeformRecognition XmlFreeformRecognition;
        private protected readonly ITranslationService _translationService;
    
    
        public XmlRecognitionManagerBase(IFieldService fieldService, IXmlFreeformRecognition xmlFreeformRecognition,
                                                 ITranslationService translationService)
        {
            // Stored as given, with no null checks, so subclasses receive exactly what the caller
            // injected.
            this._fieldService = fieldService;
            this.XmlFreeformRecognition = xmlFreeformRecognition;
            _translationService = translationService;
        }
    }
}
