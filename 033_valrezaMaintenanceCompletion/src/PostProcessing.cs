/*
 * Runs as a post-processing step over a recognition document: it resolves the plate, VIN, mileage
 * and two release fields through the IoC kernel's field service, reads their final recognized
 * results, and builds a database search cache from the release-number field's first value list. A
 * missing field, mileage result or value list ends the step early.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Maintenance.Completion
{
    [Programmability("Ermittlung für Freigabenummer")]
    public class PostProcessing : ProgrammabilityBase, IPostProcessing
    {
        public void Process(RecognitionDocument recognitionDocument, Profile profile)
        {
            if (recognitionDocument == null) return;

            var service = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fKennzeichen = service.GetFieldByInternalName("LicensePlateNo");
            var fchassis = service.GetFieldByInternalName("VIN");
            var fkilometer = service.GetFieldByInternalName("Mileage");
            var fNummer = service.GetField("Freigabenummer");
            var fBetrag = service.GetField("Freigabebetrag");
            // All five fields must resolve; any null lookup stops processing before results are
            // read.
            if (fKennzeichen == null) return;
            if (fchassis == null) return;
            if (fNummer == null) return;
            if (fBetrag == null) return;
            if (fkilometer == null) return;

            var rrKennzeichen = recognitionDocument.GetFinalResult(fKennzeichen);
            var rrKilometer = recognitionDocument.GetFinalResult(fkilometer);
            var rrChassis = recognitionDocument.GetFinalResult(fchassis);
            // Mileage is required, while plate and VIN results may be null here; the plate is
            // checked later.
            if (rrKilometer == null) return;

            var list = fNummer.ValueLists.FirstOrDefault();

            if (list == null)
            {
                return;
            }

            // The cast throws InvalidCastException if the service returns another cache type.
            var cache = (DatabaseSearchCache)valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListService>()
                .CreateDatabaseSearchCache(list, list.ValueListDescription);

            if (rrKennzeichen != null)
            {
                var searchCriteria = new Dictionary<string, string>();
                // Dots are stripped from the mileage text, so 12.345 becomes 12345 as a criterion
                // value.
                searchCriteria.Add("Kilometerstand", rrKilometer.Text.Replace(".", ""));
                searchCriteria.Add("Kennzeichen", rrKennzeichen.Text);
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof (PostProcessing));
    }
}
