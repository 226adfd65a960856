using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.OcrRecognition;
using valreza.OcrRecognition.GdPicture;
using Ninject;

namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// The OCR engines that a profile names for a document file: for a PDF first the text layer
    /// (Quick PDF), then the image OCR of the profile's OCR plug-in (GdPicture or Nuance), and the
    /// profile's own engine (CustomOcrTypeName, loaded through the assembly service). The own engine
    /// runs beside the standard one when the results are merged, else in its place. Engines are
    /// created once per process and kept.
    /// </summary>
    public class OcrRecognitionTaskFactory
    {
        private readonly Dictionary<string, IOcrRecognition> _engines = new Dictionary<string, IOcrRecognition>();
        private readonly object _lock = new object();

        public List<OcrRecognitionTask> GetOcrRecognitionTasks(Profile profile, bool isPdfFile, bool mergeEngineResults)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            var tasks = new List<OcrRecognitionTask>();
            if (isPdfFile)
            {
                tasks.Add(new OcrRecognitionTask(GetEngine("QuickPdf", () => Statics.QuickPdfRecognition), new OcrRecognitionConfig(), true));
            }

            var customOcrTypeName = profile.CustomOcrTypeName;
            var hasCustomEngine = !string.IsNullOrWhiteSpace(customOcrTypeName);
            if (!hasCustomEngine || mergeEngineResults)
            {
                if (profile.GetOcrType() == OcrType.GdPictureOCR)
                    tasks.Add(new OcrRecognitionTask(GetEngine("GdPicture", () => new GdPictureOCRAdapter()), new OcrRecognitionConfig()));
                else
                    tasks.Add(new OcrRecognitionTask(GetEngine("Nuance", () => new NuanceRecognition()), new OcrRecognitionConfig()));
            }

            if (hasCustomEngine)
            {
                var engine = GetEngine(customOcrTypeName, () => AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>().GetInterfaceObject<IOcrRecognition>(customOcrTypeName));
                tasks.Add(new OcrRecognitionTask(engine, new OcrRecognitionConfig()));
            }

            return tasks;
        }

        private IOcrRecognition GetEngine(string name, Func<IOcrRecognition> create)
        {
            lock (_lock)
            {
                if (!_engines.TryGetValue(name, out var engine))
                {
                    engine = create();
                    _engines[name] = engine;
                }
                return engine;
            }
        }
    }
}
